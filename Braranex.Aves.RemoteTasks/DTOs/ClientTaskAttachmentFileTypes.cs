namespace Braranex.Aves.RemoteTasks.DTOs
{
	using System.Runtime.Serialization;
	using System.Xml.Serialization;

	/// <summary>
	/// Possibili valori del campo TaskType della ClientTask DTO.
	/// Per gli attachment i valori realistici da passare sono: AvesClientActionScript / PDF.
	/// </summary>
	public enum ClientTaskAttachmentFileTypes
	{
		/// <summary>
		/// Value 2 is unused; stored numbers must stay fixed because they are persisted in both the
		/// data contract and XML forms.
		/// </summary>
		[EnumMember]
		[XmlEnum("unknown")]
		Unknown = 0,
		[EnumMember]
		[XmlEnum("pdf")]
		PDF = 1,		
		[EnumMember]
		[XmlEnum("avesClientActionScript")]
		AvesClientActionScript = 3,
	}
}
