/*
 * Mail carrier settings that combine a publish directory with SMTP connection details. Validate
 * checks them, and ToModuleOperationParameters flattens them into seven name/value pairs for a
 * send-mail task. Only the publish directory and the SMTP host are required. Port, SSL,
 * credentials flag, user name and password pass through as set, and unset values arrive as 0,
 * False or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail
{
    public class DigitalDoxMailCarrierConfig : IMailCarrierConfig
    {
        #region IRequestConfig Members

        /// <summary>
        /// Stops at the first missing value, so when both are empty the publish directory message
        /// is the one reported.
        /// </summary>
        public Boolean Validate(out String errorMessage)
        {
            errorMessage = String.Empty;

            if(this.PublishDirectory.IsEmpty())
            {
                errorMessage = "PublishDirectory property cannot be null or empty";
                return false;
            }

            if(this.SmtpServerHost.IsEmpty())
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
            // Numbers and booleans become text through ToString, so a port of 587 is sent as "587"
            // and EnableSSL as "True" or "False". The string settings, the password included, are
            // passed as they are.
            return new List<TaskModuleOperationParameter>()
            { 
                new TaskModuleOperationParameter("publishDirPath", this.PublishDirectory),
                new TaskModuleOperationParameter("smtpServerHost", this.SmtpServerHost),
                new TaskModuleOperationParameter("smtpServerTcpPort", this.SmtpServerTcpPort.ToString()),
                new TaskModuleOperationParameter("enableSSL", this.EnableSSL.ToString()),
                new TaskModuleOperationParameter("useDefaultCredentials", this.UseDefaultCredentials.ToString()),
                new TaskModuleOperationParameter("userName", this.UserName),
                new TaskModuleOperationParameter("userPassword", this.UserPassword),
            }.ToArray();
        }

        #endregion

        public String PublishDirectory
        {
            get;
            set;
        }

        public String SmtpServerHost
        {
            get;
            set;
        }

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
