using System;
using System.IO;
using System.ServiceModel;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    /// <summary>
    /// Message contract: the file of a begun server task streamed in the body, what names it in
    /// the headers. Dispose closes the stream.
    /// </summary>
    [MessageContract()]
    public class UploadServerTaskAttachmentDTO : IAuthenticatedRequestDTO, IDisposable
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

        public UploadServerTaskAttachmentDTO() { }

        public void Dispose()
        {
            if (this.FileStream != null)
            {
                this.FileStream.Dispose();
                this.FileStream = null;
            }
        }
    }
}
