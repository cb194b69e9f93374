/*
 * Holds a fax number split into country code, area code and number, plus an optional display name.
 * ToString builds a readable "+CC (AREA) NUMBER" form, wrapped as "Name <...>" when a display name
 * is set. ToNumber concatenates the raw parts. Parse splits the readable form back into the parts,
 * using the positions of '<', '+', '(' and spaces.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.Entities
{
	using System;
	using System.Linq;
	using System.Text;

	using Braranex.SDK;

	public class FaxAddress
	{
		private string _CountryCode;

		public string DisplayName { get; set; }

        /// <summary>
        /// Country code, stored without the '+' sign
        /// </summary>
        public string CountryCode { get { return this._CountryCode; }
                                    set
                                    {
                                        // The '+' is stripped on every assignment, so "+39" is
                                        // stored as "39"; a null or empty value is stored
                                        // unchanged.
                                        if (!value.IsEmpty())
                                            value = value.Replace("+", "", true);
                                        this._CountryCode = value;
                                    }
                                  }

		public string AreaCode { get; set; }
		public string FaxNumber { get; set; }

        public FaxAddress(){}

        public FaxAddress(string displayName, string countryCode, string areaCode, string faxNumber)
        {
            this.DisplayName = displayName;
            this.CountryCode = countryCode;
            this.AreaCode = areaCode;
            this.FaxNumber = faxNumber;
        }

        public FaxAddress(string countryCode, string areaCode, string faxNumber)
        {
            this.CountryCode = countryCode;
            this.AreaCode = areaCode;
            this.FaxNumber = faxNumber;
        }

        public FaxAddress(string countryCode, string faxNumber)
        {
            this.CountryCode = countryCode;
            this.FaxNumber = faxNumber;
        }

		/// <summary>
		/// With CountryCode "39", AreaCode "(02)" and FaxNumber "123-45.67", this yields "+39 (02)
		/// 1234567". Each part is added only when it is non-empty, and a separating space is added
		/// only when something precedes it.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new StringBuilder();
			if (!this.CountryCode.IsEmpty())
				sb.AppendFormat("+{0}", this.CountryCode.Replace("+", string.Empty));
			if (!this.AreaCode.IsEmpty())
			{
				if (sb.Length > 0)
					sb.Append(" ");
                sb.AppendFormat("({0})", this.AreaCode.ReplaceAll(new string[] { "(", ")", " " }, string.Empty, true));
			}
			if (!this.FaxNumber.IsEmpty())
			{
				if (sb.Length > 0)
					sb.Append(" ");
                sb.AppendFormat("{0}", this.FaxNumber.ReplaceAll(new String[] { " ", ".", "-" }, string.Empty, true));
            }

			if (this.DisplayName.IsEmpty())
				return sb.ToString();
			else
				return string.Format("{0} <{1}>", this.DisplayName, sb.ToString());
		}

		/// <summary>
		/// Concatenates the stored parts with no '+' or separators, and string.Format renders null
		/// parts as empty. "39", "02" and "1234567" give "39021234567", but an area code stored as
		/// "(02)" keeps its parentheses here.
		/// </summary>
		public string ToNumber()
		{
			return string.Format("{0}{1}{2}", this.CountryCode, this.AreaCode, this.FaxNumber);
		}

		/// <summary>
		/// Returns null for empty input. When there is a '&lt;', the text before it becomes the
		/// display name and the text inside the brackets becomes the number.
		/// </summary>
		public static FaxAddress Parse(string value)
		{
			if (value.IsEmpty())
				return null;
			try
			{
				string numberValue = string.Empty, displayValue = string.Empty;
				FaxAddress obj = new FaxAddress();

				int numberStart = value.IndexOf("<");
				if (numberStart < 0)
				{
					numberValue = value;
					displayValue = string.Empty;
				}
				else
				{
					int numberEnd = value.IndexOf(">");

					displayValue = value.MiddlePart(0, numberStart - 1).Trim();
					numberValue = value.MiddlePart(numberStart + 1, numberEnd - 1).Trim();
				}

				if (!displayValue.IsEmpty())
					obj.DisplayName = displayValue;

				// A country code is taken only when a space follows it. In "+39 (02) 1234567", the
				// first space is at index 3, so Substring(1, 2) gives "39". For "+391234567" the
				// country code is set to empty.
				if (numberValue.StartsWith("+"))
				{
					int indx = numberValue.IndexOf(' ');
					obj.CountryCode = indx >= 0 ? numberValue.Substring(1, numberValue.IndexOf(' ') - 1) : string.Empty;
				}
				if (numberValue.Contains("("))
				{
					int stIndx, endIndx;
					stIndx = numberValue.IndexOf('(');
					endIndx = numberValue.IndexOf(')', stIndx);
					if (stIndx >= 0 && endIndx >= 0)
						obj.AreaCode = numberValue.MiddlePart(stIndx + 1, endIndx - 1);
				}

				// The fax number is whatever follows the last space. In "+39 (02) 1234567" (16
				// characters) the last space is at index 8, so Substring(9, 7) gives "1234567".
				// With no space, the whole number text is used, including any '+'.
				int lastSpace = numberValue.LastIndexOf(' ');
				obj.FaxNumber = lastSpace >= 0 ? numberValue.Substring(lastSpace + 1, numberValue.Length - lastSpace - 1) : numberValue;
				return obj;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	}
}
