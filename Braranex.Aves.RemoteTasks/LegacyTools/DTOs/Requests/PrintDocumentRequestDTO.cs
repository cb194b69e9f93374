/*
 * Carries a print request as a WCF data contract: the flags describing its origin and the path of
 * the file to print.
 */
namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests
{
    using System.Runtime.Serialization;

	[DataContract]
	public class PrintDocumentRequestDTO : IRequestDTO
	{
		#region Public properties
		[DataMember]
		public bool RequestComesFromAbal { get; set; }

		[DataMember]
		public bool ExecOnTerminalServerClient { get; set; }

		[DataMember]
		public string InputFilePath { get; set; }
		#endregion
	}
}
