namespace Braranex.Aves.RemoteTasks.DTOs
{
    using System.Xml.Serialization;

	/// <summary>
	/// Possibili valori del campo Carrier della ClientTaskAttachment DTO.
	/// Per le stampe i valori realistici da passare sono: Auto
	/// </summary>
	public enum PrintCarriers
	{
		/// <summary>
		/// Only Auto exists; 0 is also the value of an unset field.
		/// </summary>
		Auto = 0,
	}
}
