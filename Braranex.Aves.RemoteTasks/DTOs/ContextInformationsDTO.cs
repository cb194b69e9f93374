using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs
{
    /// <summary>
    /// The machine, user and program a request is sent from.
    /// </summary>
    [DataContract]
    public class ContextInformationsDTO
    {
        [DataMember]
        public string FullMachineName { get; set; }
        [DataMember]
        public string FullUsername { get; set; }
        [DataMember]
        public string AvesVersion { get; set; }
        [DataMember]
        public bool AvesIsOnTerminalServer { get; set; }

        public ContextInformationsDTO() { }
    }
}
