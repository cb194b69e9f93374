/*
 * Legacy help desk navigation request that carries only the origin flag and the terminal server
 * flag, both false by default.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests
{
    [DataContract()]
    public class HelpDeskNavigationRequestDTO : IRequestDTO 
    {
        [DataMember()]
        public bool RequestComesFromAbal { get; set; }
        [DataMember]
        public bool ExecOnTerminalServerClient { get; set; }

        public HelpDeskNavigationRequestDTO() { }
    }
}
