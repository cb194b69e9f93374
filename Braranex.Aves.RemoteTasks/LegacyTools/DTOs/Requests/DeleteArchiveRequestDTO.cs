/*
 * Legacy tool request to delete an archive, located by base path, subfolder and archive name, with
 * the Aves version and flags saying whether the request came from Abal and whether to run on the
 * terminal server client.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests
{
    [DataContract()]
    public class DeleteArchiveRequestDTO : IRequestDTO 
    {
        [DataMember()]
        public string AvesVersion { get; set; }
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

        public DeleteArchiveRequestDTO() { }
    }
}
