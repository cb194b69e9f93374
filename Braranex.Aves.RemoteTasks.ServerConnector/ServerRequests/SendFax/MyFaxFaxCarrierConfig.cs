/*
 * Fax carrier settings that pair recipient mail addressing (a prefix and a domain name) and an
 * optional sender address with SMTP connection details. Validate requires only the SMTP host, so
 * prefix, domain and sender may stay unset and are emitted as null values.
 * ToModuleOperationParameters produces nine name/value pairs in a fixed order for the task
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK;
using Braranex.Aves.RemoteTasks.ServerConnector.Entities;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendFax
{
    public class MyFaxFaxCarrierConfig : IFaxCarrierConfig
    {
        #region IRequestConfig Members

        public Boolean Validate(out String errorMessage)
        {
            errorMessage = String.Empty;

            if (this.SmtpServerHost.IsEmpty())
            {
                errorMessage = "SmtpServerHost property cannot be null or empty";
                return false;
            }

            return true;
        }

        #endregion

        #region IRequestConfig Members

        public TaskModuleOperationParameter[] ToModuleOperationParameters()
        {
            // Order is mailPrefix, mailDomainName, sender, then the six SMTP settings. Numbers and
            // booleans become text, e.g. port 465 as "465" and EnableSSL as "True".
            return new List<TaskModuleOperationParameter>()
            { 
                new TaskModuleOperationParameter("mailPrefix", this.RecipientMailPrefix),
                new TaskModuleOperationParameter("mailDomainName", this.RecipientDomainName),
                new TaskModuleOperationParameter("sender", this.Sender == null ? null : this.Sender.ToString()),
                new TaskModuleOperationParameter("smtpServerHost", this.SmtpServerHost),
                new TaskModuleOperationParameter("smtpServerTcpPort", this.SmtpServerTcpPort.ToString()),
                new TaskModuleOperationParameter("enableSSL", this.EnableSSL.ToString()),
                new TaskModuleOperationParameter("useDefaultCredentials", this.UseDefaultCredentials.ToString()),
                new TaskModuleOperationParameter("userName", this.UserName),
                new TaskModuleOperationParameter("userPassword", this.UserPassword),
            }.ToArray();
        }

        #endregion

        public EMailAddress Sender
        {
            get;
            set;
        }

        public String RecipientMailPrefix
        {
            get;
            set;
        }

        public String RecipientDomainName
        {
            get;
            set;
        }


        public String SmtpServerHost
        {
            get;
            set;
        }

        /// <summary>
        /// Auto-property with no default, so an unset port is sent as "0".
        /// </summary>
        public Int32 SmtpServerTcpPort
        {
            get;
            set;
        }

        public Boolean EnableSSL
        {
            get;
            set;
        }

        public Boolean UseDefaultCredentials
        {
            get;
            set;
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
    }
}
