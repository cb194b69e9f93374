/*
 * Request data contract asking for one task module by name and compact version, with the
 * authorization token for the call.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    [DataContract]
    public class GetClientTaskModuleDTO : IAuthenticatedRequestDTO
    {
        [DataMember]
        public string AuthorizationToken { get; set; }
        [DataMember]
        public string ModuleName { get; set; }
        [DataMember]
        public TaskModuleCompactVersionDTO ModuleVersion { get; set; }

        public GetClientTaskModuleDTO() { }
    }
}
