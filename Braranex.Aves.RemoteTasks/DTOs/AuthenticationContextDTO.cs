/*
 * Carries, as a WCF data contract, who and where a caller is: user, machine, calling application
 * and its version, and two customer identifiers. AcquireAuthorizationTokenDTO sends it as its
 * Context, next to the credentials.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs
{
    [DataContract]
    public class AuthenticationContextDTO
    {
        [DataMember]
        public string FullUserName { get; set; }
        [DataMember]
        public string FullMachineName { get; set; }
        [DataMember]
        public string ApplicationName { get; set; }
        [DataMember]
        public string ApplicationVersion { get; set; }
        [DataMember]
        public string PrimaryCustomerIdentifier { get; set; }
        [DataMember]
        public string SecondaryCustomerIdentifier { get; set; }

        public AuthenticationContextDTO() { }

        /// <summary>
        /// Arguments map by position, not by name: sourceApplication fills ApplicationName,
        /// sourceApplicationVersion fills ApplicationVersion, and customerMainIdentifier and
        /// customerSecondaryIdentifier fill the primary and secondary identifiers.
        /// </summary>
        public AuthenticationContextDTO(string fullUserName, string fullMachineName, string sourceApplication, string sourceApplicationVersion, string customerMainIdentifier, string customerSecondaryIdentifier)
        {
            this.FullUserName = fullUserName;
            this.FullMachineName = fullMachineName;
            this.ApplicationName = sourceApplication;
            this.ApplicationVersion = sourceApplicationVersion;
            this.PrimaryCustomerIdentifier = customerMainIdentifier;
            this.SecondaryCustomerIdentifier = customerSecondaryIdentifier;
        }
    }
}
