/*
 * Legacy request naming one path to navigate to, along with the origin and terminal server flags
 * shared by the other legacy requests.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests
{
    [DataContract()]
    public class NavigateToRequestDTO : IRequestDTO 
    {
        [DataMember()]
        public bool RequestComesFromAbal { get; set; }
        [DataMember]
        public bool ExecOnTerminalServerClient { get; set; }
        [DataMember]
        public string PathToNavigate { get;set; }
        public NavigateToRequestDTO() { }
    }
}
