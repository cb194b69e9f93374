/*
 * Message contract that sends a file's name and size as SOAP headers marked MustUnderstand, so a
 * receiver that cannot process them faults.
 */
using System.ServiceModel;

namespace Braranex.Aves.RemoteTasks.DTOs
{
    [MessageContract()]
    public class StreamedTaskModuleAttachmentInfoDTO
    {
        [MessageHeader(MustUnderstand = true)] 
        public string FileName { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public long FileSize { get; set; }

        public StreamedTaskModuleAttachmentInfoDTO() { }

    }
}
