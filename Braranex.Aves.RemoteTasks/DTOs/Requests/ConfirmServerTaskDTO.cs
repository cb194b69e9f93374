using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    /// <summary>
    /// Closes a begun server task once its attachments are uploaded.
    /// </summary>
    [DataContract]
    public class ConfirmServerTaskDTO : IAuthenticatedRequestDTO
    {
        [DataMember]
        public string AuthorizationToken { get; set; }
        [DataMember]
        public string TaskID { get; set; }

        public ConfirmServerTaskDTO() { }
    }
}
