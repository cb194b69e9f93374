/*
 * Reply data contract pairing a result header with a client task's module, operation, serialized
 * inputs and attachment list.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    /// <summary>
    /// A client task: the module operation to run, its serialized configuration and parameters, and its attachments to download.
    /// </summary>
    [DataContract]
    public class GetClientTaskResultDTO
    {
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        [DataMember]
        public string TaskID { get; set; }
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
        [DataMember]
        public TaskModuleAttachmentInfoDTO[] Attachments { get; set; }

        /// <summary>
        /// Both constructors set Header, so it is never null on a new object and readers can check
        /// the result code directly.
        /// </summary>
        public GetClientTaskResultDTO()
        {
            this.Header = new ResultHeaderDTO();
        }

        /// <summary>
        /// The reply carries only a code and message; every task member, Attachments included,
        /// stays null.
        /// </summary>
        public GetClientTaskResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO(resultCode, message);
        }
    }
}
