/*
 * Pairs the credentials with the caller context in one request body for acquiring an authorization
 * token. Nothing is checked here: the constructor stores both references as given, so either may
 * be null.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    // Request della richiesta per l'acquisizione del token di authenticazione
    [DataContract]
    public class AcquireAuthorizationTokenDTO
    {

        [DataMember]
        public AuthenticationDataDTO AuthenticationData { get; set; }
        
        [DataMember]
        public AuthenticationContextDTO Context { get; set; }

        public AcquireAuthorizationTokenDTO() { }

        public AcquireAuthorizationTokenDTO(AuthenticationDataDTO authenticationData, AuthenticationContextDTO context)
        {
            this.AuthenticationData = authenticationData;
            this.Context = context;
        }

    }
}
