/*
 * Models a fax destination as country code, area code and local number with an optional display
 * name, and converts between those parts and text. ToString writes a normalized form such as "Name
 * <+39 (02) 123456>", ToNumber writes a bare digit string, and Parse reads text in the ToString
 * layout back into the parts, using angle brackets, parentheses and spaces as separators. The
 * CountryCode setter removes plus signs from any non-empty value assigned through it.
 */
using System;

using System.Text;

using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.TasksModules.Entities
{
    public class FaxAddress
    {
        private string _CountryCode;
        public string DisplayName { get; set; }
        
        public string CountryCode
        {
            get { return _CountryCode; }
            set
            {
                if (!value.IsEmpty()) value = value.Replace("+", "", true);
                _CountryCode = value;
            }
        }
        
        public string AreaCode { get; set; }
        public string FaxNumber { get; set; }

        public FaxAddress()
        { }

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

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Each part is written only when non-empty, and a space goes in only after a part
            // already written, so missing parts leave no stray separators.
            if (!this.CountryCode.IsEmpty()) sb.AppendFormat("+{0}", this.CountryCode.Replace("+", string.Empty));

            if (!this.AreaCode.IsEmpty())
            {
                if (sb.Length > 0) sb.Append(" ");
                sb.AppendFormat("({0})", this.AreaCode.ReplaceAll(new string[] { "(", ")", " " }, string.Empty, true));
            }

            if (!this.FaxNumber.IsEmpty())
            {
                if (sb.Length > 0) sb.Append(" ");
                sb.AppendFormat("{0}", this.FaxNumber.ReplaceAll(new string[] { " ", ".", "-" }, string.Empty, true));
            }

            if (this.DisplayName.IsEmpty()) return sb.ToString();
            return string.Format("{0} <{1}>", this.DisplayName, sb.ToString());
        }

        public string ToNumber()
        {
            // There are no separators and no plus sign: country "39", area "02" and number
            // "123456" give "3902123456", and a null part adds nothing.
            return string.Format("{0}{1}{2}", this.CountryCode, this.AreaCode, this.FaxNumber);
        }

        public static FaxAddress Parse(string value)
        {
            if (value.IsEmpty()) return null;

            try
            {
                string displayName = string.Empty;
                string faxNumber = value;

                FaxAddress ret = new FaxAddress();

                // Without '<' the whole value is the number; with it, the text before '<' is the
                // display name and the text between '<' and '>' is the number.
                int prefix1 = value.IndexOf(@"<");
                if (prefix1 == -1)
                {
                    faxNumber = value;
                    displayName = string.Empty;
                }
                else
                {
                    int postfix = value.IndexOf(">");
                    displayName = value.MiddlePart(0, prefix1 - 1).Trim();
                    faxNumber = value.MiddlePart(prefix1 + 1, postfix - 1).Trim();
                }

                ret.DisplayName = displayName;

                // Cerco il prefisso internazionale
                if (faxNumber.StartsWith("+"))
                {
                    // The country code is the text between the leading '+' and the first space; a
                    // '+' with no space gives an empty code, and no '+' leaves the code unset.
                    int prefix = faxNumber.IndexOf(' ');
                    ret.CountryCode = prefix >= 0 ? faxNumber.Substring(1, faxNumber.IndexOf(' ') - 1) : string.Empty;
                }

                // Cerco il prefisso locale
                if (faxNumber.Contains(@"("))
                {
                    // The area code is the text between the first '(' and the next ')'.
                    int prefix1Locale = faxNumber.IndexOf('(');
                    int prefix2Locale = faxNumber.IndexOf(')', prefix1Locale);

                    if (prefix1Locale >= 0 && prefix2Locale >= 0)
                    {
                        ret.AreaCode = faxNumber.MiddlePart(prefix1Locale + 1, prefix2Locale - 1);
                    }
                }

                // Riservo agli ultimi degit dal numero: finisco dopo gli eventuali prefissi
                int numberPrefix = faxNumber.LastIndexOf(' ');
                // Only the text after the last space is kept as the number, so "+39 (02) 123456"
                // gives country "39", area "02" and number "123456", while a number that contains
                // its own spaces keeps just its final group.
                ret.FaxNumber = numberPrefix >= 0 ? faxNumber.Substring(numberPrefix + 1, faxNumber.Length - numberPrefix - 1) : faxNumber;

                return ret;
            }
            catch (Exception ex) { throw ex; }
        }

    }
}
