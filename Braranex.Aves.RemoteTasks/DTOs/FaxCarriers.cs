namespace Braranex.Aves.RemoteTasks.DTOs
{
	/// <summary>
	/// Possibili valori del campo Carrier della ClientTaskAttachment DTO.
	/// Per i Fax i valori realistici da passare sono: Auto / MyFax / DigitalDox
	/// </summary>
	public enum FaxCarriers
	{
		/// <summary>
		/// The numbers are spaced by ten, so new carriers can be placed between existing ones.
		/// </summary>
		Auto = 0,
		DigitalDox = 10, //Workaraund "Kill" per sostituire FaxDoc
		MyFax = 20,
	}
}
