/*
 * Holds a serializable display name and address pair, built either directly or by parsing text of
 * the form "Name <address>", and converts it to a System.Net.Mail.MailAddress or back to that text
 * form.
 */
using System;
using System.Linq;

using System.Net.Mail;

using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.TasksModules.Entities
{
    [Serializable]
    public class EMailAddress
    {
        private string _DisplayName;
        private string _Address;

        public string DisplayName { get { return _DisplayName; } }
        public string Address { get { return _Address; } }

        /// <summary>
        /// Used by Parse, which fills the private fields itself.
        /// </summary>
        protected EMailAddress() { }

        public EMailAddress(string name, string address)
        {
            _DisplayName = name;
            _Address = address;
        }
        
        public Boolean Validate()
        {
            // Only an empty address fails; the address format is not checked here, so
            // ToMailAddress can still throw on malformed text.
            if (Address.IsEmpty()) { return false; }

            return true;
        }

        public MailAddress ToMailAddress()
        {
            return new MailAddress(this.Address, this.DisplayName);
        }

        public override string ToString()
        {
            if (DisplayName.IsEmpty()) return string.Format("{0}", Address.Trim());

            return string.Format("{0} <{1}>", DisplayName.Trim(), Address.Trim());
        }

        public static EMailAddress Parse(string value)
        {
            if (value.IsEmpty()) return null;


            EMailAddress ret = new EMailAddress();

            if (value.Contains('<') && value.Trim().EndsWith(">"))
            {
                string displayName = value.Substring(0, value.IndexOf("<"));
                
                ret._DisplayName = displayName.Trim();
                ret._Address = value.Substring(value.IndexOf("<") + 1, value.Length - displayName.Length - 1).TrimEnd().TrimEnd(">", StringComparison.CurrentCultureIgnoreCase).Trim() ;
            }
            else
            {
                ret._Address = value;
            }

            return ret;
        }
    }    
}
