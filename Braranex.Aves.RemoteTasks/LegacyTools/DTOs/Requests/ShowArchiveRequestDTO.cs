/*
 * Legacy request to show an archive. It locates the archive with the same base path, subfolder,
 * archive name and version fields as DeleteArchiveRequestDTO, and adds the two origin flags.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests
{
    [DataContract()]
    public class ShowArchiveRequestDTO : IRequestDTO 
    {
        [DataMember()]
        public bool RequestComesFromAbal { get; set; }
        [DataMember]
        public bool ExecOnTerminalServerClient { get; set; }

        [DataMember]
        public string BaseArchiviationPath { get; set; }
        [DataMember]
        public string SubFolderName { get; set; }
        [DataMember]
        public string ArchiveName { get; set; }
        [DataMember]
        public string AvesVersion { get; set; }

        public ShowArchiveRequestDTO() { }
    }
}
