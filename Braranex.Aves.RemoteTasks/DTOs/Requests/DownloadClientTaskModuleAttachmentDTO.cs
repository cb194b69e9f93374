using System.ServiceModel;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    /// <summary>
    /// Message contract, as the streamed result it asks for: a file of a task module.
    /// </summary>
    [MessageContract()]
    public class DownloadClientTaskModuleAttachmentDTO : IAuthenticatedRequestDTO
    {
        [MessageHeader(MustUnderstand = true)]
        public string AuthorizationToken { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string ModuleName { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public TaskModuleCompactVersionDTO ModuleVersion { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string FileName { get; set; }

        public DownloadClientTaskModuleAttachmentDTO() { }
    }
}
