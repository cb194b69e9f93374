/*
 * Plain SMTP carrier settings for send-mail requests. Defaults are port 25, default credentials
 * on, and an attachment size limit of Int32.MaxValue. Validate requires only the host.
 * ToModuleOperationParameters turns all seven settings into text pairs, using the invariant
 * culture for the numbers so that values such as 2147483647 carry no culture-specific formatting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail
{
    public class SmtpMailCarrierConfig : IMailCarrierConfig
    {
        #region IRequestConfig Members

        public Boolean Validate(out String errorMessage)
        {
            errorMessage = String.Empty;

            if(this.SmtpServerHost.IsEmpty())
            {
                errorMessage = "SmtpServerHost property cannot be null or empty";
                return false;
            }

            return true;
        }

        #endregion

        #region IRequestConfig Members

        /// <summary>
        /// Order is host, port, SSL, default-credentials flag, user name, password, then the size
        /// limit. A config with only the host set yields port "25", useDefaultCredentials "True"
        /// and size "2147483647".
        /// </summary>
        public TaskModuleOperationParameter[] ToModuleOperationParameters()
        {
            return new List<TaskModuleOperationParameter>()
            { 
                new TaskModuleOperationParameter("smtpServerHost", this.SmtpServerHost),
                new TaskModuleOperationParameter("smtpServerTcpPort", this.SmtpServerTcpPort.ToString(CultureInfo.InvariantCulture)),
                new TaskModuleOperationParameter("enableSSL", this.EnableSSL.ToString()),
                new TaskModuleOperationParameter("useDefaultCredentials", this.UseDefaultCredentials.ToString(CultureInfo.InvariantCulture)),
                new TaskModuleOperationParameter("userName", this.UserName),
                new TaskModuleOperationParameter("userPassword", this.UserPassword),
                new TaskModuleOperationParameter("maxUncompressedAttachmentSize", this.MaxUncompressedAttachmentSize.ToString(CultureInfo.InvariantCulture))
            }.ToArray();
        }

        public String SmtpServerHost
        {
            get;
            set;
        }

		/// <summary>
		/// A backing field keeps the default of 25 in effect until a caller sets a value, unlike
		/// the auto-properties, which start at null or false.
		/// </summary>
		private Int32 _smtpServerTcpPort = 25;
		public Int32 SmtpServerTcpPort
		{
			get { return _smtpServerTcpPort; }
			set { _smtpServerTcpPort = value; }
		}

        public Boolean EnableSSL
        {
            get;
            set;
        }

		private Boolean _useDefaultCredentials = true;
		public Boolean UseDefaultCredentials
		{
			get { return _useDefaultCredentials; }
			set { _useDefaultCredentials = value; }
		}

        public String UserName
        {
            get;
            set;
        }

        public String UserPassword
        {
            get;
            set;
        }

		/// <summary>
		/// Int32.MaxValue is the default limit. The value is sent as text and not range-checked, so
		/// zero or negative values also pass Validate.
		/// </summary>
		private Int32 _maxUncompressedAttachmentSize = Int32.MaxValue;
		public Int32 MaxUncompressedAttachmentSize
		{
			get { return _maxUncompressedAttachmentSize; }
			set { _maxUncompressedAttachmentSize = value; }
		}

        #endregion
    }
}
