/*
 * Reply to a streamed server upload whose message body holds only the result header, first in
 * order.
 */
using System.ServiceModel;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    /// <summary>
    /// Message contract answering a streamed server task attachment upload.
    /// </summary>
    [MessageContract()]
    public class UploadServerTaskAttachmentResultDTO
    {
        [MessageBodyMember(Order = 1)]
        public ResultHeaderDTO Header { get; set; }

        /// <summary>
        /// Header is filled here too, so a reply built without a code still has a header object to
        /// read.
        /// </summary>
        public UploadServerTaskAttachmentResultDTO()
        {
            this.Header = new ResultHeaderDTO();
        }

        public UploadServerTaskAttachmentResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO(resultCode, message);
        }
    }
}
