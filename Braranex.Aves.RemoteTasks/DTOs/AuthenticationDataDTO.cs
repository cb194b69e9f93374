/*
 * Holds the username and password pair that the token acquisition request carries; both values are
 * stored exactly as given, so any encryption has to happen before they are set.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs
{
    [DataContract]
    public class AuthenticationDataDTO
    {
        [DataMember]
        public string EncryptedUsername { get; set; }

        [DataMember]
        public string EncryptedPassword { get; set; }

        public AuthenticationDataDTO(){ }

        public AuthenticationDataDTO(string encryptedUsername, string encryptedPassword) 
        {
            this.EncryptedUsername = encryptedUsername;
            this.EncryptedPassword = encryptedPassword;
        }
    }
}
