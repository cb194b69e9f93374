using System.ServiceModel;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    /// <summary>
    /// Message contract, as the streamed result it asks for: a file of a client task.
    /// </summary>
    [MessageContract()]
    public class DownloadClientTaskAttachmentDTO : IAuthenticatedRequestDTO
    {
        [MessageHeader(MustUnderstand = true)]
        public string AuthorizationToken { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string TaskID { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string FileName { get; set; }

        public DownloadClientTaskAttachmentDTO() { }
    }
}
