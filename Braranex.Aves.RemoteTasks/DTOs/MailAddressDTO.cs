/*
 * Data contract pairing a mail address with a display name, both plain strings, unchecked here.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs
{
    [DataContract]
    public class MailAddressDTO
    {
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string DisplayName { get; set; }

        public MailAddressDTO() { }
    }
}
