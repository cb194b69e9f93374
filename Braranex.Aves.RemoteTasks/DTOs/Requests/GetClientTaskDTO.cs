/*
 * Request data contract asking for one client task by its ID, with an authorization token.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    [DataContract]
    public class GetClientTaskDTO : IAuthenticatedRequestDTO
    {
        [DataMember]
        public string AuthorizationToken { get; set; }
        [DataMember]
        public string TaskID { get; set; }

        public GetClientTaskDTO() { }
    }
}
