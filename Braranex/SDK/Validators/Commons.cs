using System;
using System.Text.RegularExpressions;


namespace Braranex.SDK.Validators
{
	public static class Commons
	{
		/// <summary>
		/// Verifica se un indirizzo email è valido
		/// </summary>
		/// <param name="value">Indirizzo da verificare</param>
		/// <returns>True se l'indirizzo email è valido</returns>
		public static Boolean IsValidEmailAddress(string value)
		{
			// Null or empty input gives false. The pattern is anchored, so the whole text must be
			// an address.
			return (value.IsEmpty()) ? false :
				Regex.IsMatch(value, @"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$", RegexOptions.IgnoreCase);
		}
	}
}
