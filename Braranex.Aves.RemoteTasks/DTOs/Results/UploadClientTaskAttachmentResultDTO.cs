/*
 * Reply to a streamed upload whose message body holds only the result header, first in order.
 */
using System.ServiceModel;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    /// <summary>
    /// Message contract answering a streamed client task attachment upload.
    /// </summary>
    [MessageContract()]
    public class UploadClientTaskAttachmentResultDTO
    {
        [MessageBodyMember(Order = 1)]
        public ResultHeaderDTO Header { get; set; }

        /// <summary>
        /// Header is filled here too, so a reply built without a code still has a header object to
        /// read.
        /// </summary>
        public UploadClientTaskAttachmentResultDTO()
        {
            this.Header = new ResultHeaderDTO();
        }

        public UploadClientTaskAttachmentResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO(resultCode, message);
        }
    }
}
