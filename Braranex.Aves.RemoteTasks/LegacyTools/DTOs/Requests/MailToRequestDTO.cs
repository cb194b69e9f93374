/*
 * Legacy mail request with recipient, CC and BCC address lists, subject and body, plus the two
 * flags shared by the legacy requests. The constructor creates no lists, so each is null until it
 * is set or deserialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests
{
    [DataContract()]
    public class MailToRequestDTO : IRequestDTO 
    {
        [DataMember]
        public bool ExecOnTerminalServerClient { get; set; }
        [DataMember()]
        public bool RequestComesFromAbal { get; set; }
        [DataMember()]
        public List<string> RecipientsAddresses { get; set; }
        [DataMember]
        public List<string> CCRecipientsAddresses { get; set; }
        [DataMember]
        public List<string> BCCRecipientsAddresses { get; set; }
        [DataMember()]
        public string Subject { get; set; }
        [DataMember()]
        public string Body { get; set; }

        public MailToRequestDTO() { }
    }
}
