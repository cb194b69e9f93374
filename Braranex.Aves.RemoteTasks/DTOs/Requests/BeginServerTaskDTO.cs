using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    /// <summary>
    /// Opens a server task: the module operation to run, with its serialized configuration and
    /// parameters. Its attachments are uploaded next, then it is confirmed.
    /// </summary>
    [DataContract]
    public class BeginServerTaskDTO : IAuthenticatedRequestDTO
    {
        [DataMember]
        public string AuthorizationToken { get; set; }
        [DataMember]
        public string ModuleName { get; set; }
        [DataMember]
        public TaskModuleCompactVersionDTO ModuleVersion { get; set; }
        [DataMember]
        public string OperationName { get; set; }
        [DataMember]
        public string ConfigurationSerialized { get; set; }
        [DataMember]
        public string ParametersSerialized { get; set; }

        public BeginServerTaskDTO() { }
    }
}
