namespace Braranex.Aves.RemoteTasks.DTOs
{
	using System.Runtime.Serialization;
	using System.Xml.Serialization;

	/// <summary>
	/// Possibili valori del campo TaskType della ClientTask DTO.
	/// Per gli attachment i valori realistici da passare sono: Print / Show / Custom
	/// </summary>
	public enum ClientTaskTypes
	{
		/// <summary>
		/// The XML names such as "print" are what serialized tasks contain; renaming them breaks
		/// reading existing data.
		/// </summary>
		[EnumMember]
		[XmlEnum("print")]		
		PrintAttachment = 10,
		[EnumMember]
		[XmlEnum("show")]
		ShowAttachment = 20,
		[EnumMember]
		[XmlEnum("custom")]
		Custom = 30,
	}
}
