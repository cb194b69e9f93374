/*
 * Represents an e-mail address with an optional display name. It can be parsed from the "Name
 * <address>" form, formatted back to it, and converted to System.Net.Mail.MailAddress or to a
 * MailAddressDTO.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.Entities
{
	using System;
	using System.Linq;

	using System.Net.Mail;

	using Braranex.SDK;
	using Braranex.Aves.RemoteTasks.DTOs;

	public class EMailAddress
	{
		private string _DisplayName;
		private string _Address;

		public string DisplayName { get { return this._DisplayName; } }
		public string Address { get { return this._Address; } }

		/// <summary>
		/// Parse uses this parameterless constructor, then fills the private fields directly.
		/// </summary>
		protected EMailAddress() { }

		public EMailAddress(string name, string address)
		{
			this._DisplayName = name;
			this._Address = address;
		}

		public bool Validate()
		{
			if (this.Address.IsEmpty())
				return false;
			return true;
		}

		/// <summary>
		/// Validate checks only that the address is non-empty. The MailAddress constructor still
		/// throws FormatException for text that is not a valid address.
		/// </summary>
		public MailAddress ToMailAddress()
		{
			return new MailAddress(this.Address, this.DisplayName);
		}

		public override string ToString()
		{
			if (this.DisplayName.IsEmpty())
				return string.Format("{0}", this.Address.Trim());
			else
				return string.Format("{0} <{1}>", this.DisplayName.Trim(), this.Address.Trim());
		}

		public static EMailAddress Parse(string value)
		{
			if (value.IsEmpty())
				return null;
			EMailAddress obj = new EMailAddress();
			// Both tests are needed: text such as "a<b" without a closing '>' falls to the else
			// branch and becomes the whole address, untrimmed.
			if (value.Contains<char>('<') && value.Trim().EndsWith(">"))
			{
				// [DisplayName] <[Address]> case
				string displayName = value.Substring(0, value.IndexOf("<"));
				obj._DisplayName = displayName.Trim();
				// The length is value.Length minus the display part minus 1, which runs to the end
				// of the string. Trailing blanks, then the trailing '>', are trimmed off.
				obj._Address = value.Substring(value.IndexOf("<") + 1, value.Length - displayName.Length - 1).TrimEnd().TrimEnd(">", StringComparison.CurrentCultureIgnoreCase).Trim();
			}
			else
			{
				obj._Address = value;
			}
			return obj;
		}

		public MailAddressDTO CreateDTO()
		{
			return new MailAddressDTO { Address = this._Address, DisplayName = this._DisplayName };
		}
	}
}
