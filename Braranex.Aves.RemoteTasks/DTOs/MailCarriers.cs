namespace Braranex.Aves.RemoteTasks.DTOs
{
	/// <summary>
	/// Possibili valori del campo Carrier della ClientTaskAttachment DTO.
	/// Per le email i valori realistici da passare sono: Auto / DigitalDox
	/// </summary>
	public enum MailCarriers
	{
		/// <summary>
		/// Auto is 0, so it is the value of an unset field.
		/// </summary>
		Auto = 0,
		DigitalDox = 10, //Workaraund "Kill" per sostituire Outlook
	}
}
