using System;
using System.IO;
using System.ServiceModel;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    /// <summary>
    /// Message contract: a task module's file streamed in the body, the header and what names it in the headers.
    /// Dispose closes the stream.
    /// </summary>
    [MessageContract()]
    public class DownloadTaskModuleAttachmentResultDTO : IDisposable
    {
        [MessageHeader(MustUnderstand = true)]
        public ResultHeaderDTO Header { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string FileName { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public long FileLength { get; set; }
        [MessageBodyMember(Order = 1)]
        public Stream FileStream { get; set; }

        public DownloadTaskModuleAttachmentResultDTO()
        {
            this.Header = new ResultHeaderDTO();
        }

        public DownloadTaskModuleAttachmentResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO(resultCode, message);
            this.FileStream = Stream.Null;
        }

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
