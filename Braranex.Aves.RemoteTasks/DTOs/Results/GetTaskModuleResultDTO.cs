/*
 * Reply data contract pairing a result header with a module's name, version and the files it
 * needs.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    /// <summary>
    /// A task module: its version and the files to download to run it.
    /// </summary>
    [DataContract]
    public class GetTaskModuleResultDTO
    {
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        [DataMember]
        public string ModuleName { get; set; }
        [DataMember]
        public TaskModuleCompactVersionDTO ModuleVersion { get; set; }
        [DataMember]
        public TaskModuleAttachmentInfoDTO[] Files { get; set; }

        /// <summary>
        /// Header is set by both constructors, so it is never null; ModuleName, ModuleVersion and
        /// Files start null.
        /// </summary>
        public GetTaskModuleResultDTO()
        {
            this.Header = new ResultHeaderDTO();
        }

        public GetTaskModuleResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO(resultCode, message);
        }
    }
}
