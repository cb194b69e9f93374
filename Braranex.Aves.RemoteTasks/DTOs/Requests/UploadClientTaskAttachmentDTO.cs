using System.IO;
using System.ServiceModel;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    /// <summary>
    /// Message contract: the file of a begun client task streamed in the body, what names it in
    /// the headers.
    /// </summary>
    [MessageContract()]
    public class UploadClientTaskAttachmentDTO : IAuthenticatedRequestDTO
    {
        [MessageHeader(MustUnderstand = true)]
        public string AuthorizationToken { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string TaskID { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string FileName { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public long FileLength { get; set; }
        [MessageBodyMember(Order = 1)]
        public Stream FileStream { get; set; }

        public UploadClientTaskAttachmentDTO() { }
    }
}
