/*
 * Carries a request to email an archive as a WCF data contract, naming the archive by base path,
 * subfolder and name; Recipients is a list that may hold any number of addresses, and the
 * DataMember attribute does not guard it against null.
 */
namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

	[DataContract]
	public class SendArchiveViaEmailRequestDTO : IRequestDTO
    {         
		#region Public properties
		[DataMember]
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

		[DataMember]
		public List<string> Recipients { get; set; }

		[DataMember]
		public string Subject { get; set; }
		#endregion
	}
}
