/*
 * Requests the client settings; the authorization token is its only data member.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    [DataContract]
    public class GetsClientSettingsDTO : IAuthenticatedRequestDTO
    {
        [DataMember]
        public string AuthorizationToken { get; set; }

        public GetsClientSettingsDTO() { }
    }
}
