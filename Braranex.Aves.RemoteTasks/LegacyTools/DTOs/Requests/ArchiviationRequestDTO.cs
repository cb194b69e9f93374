/*
 * Carries an archiving request as a WCF data contract; every property is a DataMember, so all of
 * them are serialized, including both FilePathToArchive and TextFileContentToArchive, and the
 * request's target location is split into base path, subfolder and archive name.
 */
namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests
{
    using System.Runtime.Serialization;

	[DataContract]
	public class ArchiviationRequestDTO : IRequestDTO
    {         
		#region Public properties
		[DataMember]
		public string AvesVersion { get; set; }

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
		public string FilePathToArchive { get; set; }

		[DataMember]
		public string TextFileContentToArchive { get; set; }
		#endregion
	}
}
