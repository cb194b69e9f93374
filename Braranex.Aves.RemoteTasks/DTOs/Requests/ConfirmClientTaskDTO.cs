using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    /// <summary>
    /// Closes a begun client task once its attachments are uploaded.
    /// </summary>
    [DataContract]
    public class ConfirmClientTaskDTO : IAuthenticatedRequestDTO
    {
        [DataMember]
        public string AuthorizationToken { get; set; }
        [DataMember]
        public string TaskID { get; set; }

        public ConfirmClientTaskDTO() { }
    }
}
