/*
 * Request that gives back an authorization token; the constructor parameter named
 * authenticationToken fills AuthorizationToken.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    [DataContract]
    public class ReleaseAuthorizationTokenDTO
    {

        [DataMember]
        public string AuthorizationToken { get; set; }

        public ReleaseAuthorizationTokenDTO() { }

        public ReleaseAuthorizationTokenDTO(string authenticationToken)
        {
            this.AuthorizationToken = authenticationToken;
        }

    }
}
