/*
 * Carries a file transfer request whose only serialized field tells whether it comes from Abal.
 */
namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests
{
    using System.Runtime.Serialization;

	[DataContract]
	public class TransferFileRequestDTO : IRequestDTO
	{
		#region Public properties
		[DataMember]
		public bool RequestComesFromAbal { get; set; }
		#endregion
	}
}
