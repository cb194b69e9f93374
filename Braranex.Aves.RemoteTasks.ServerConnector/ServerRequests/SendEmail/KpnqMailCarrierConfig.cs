/*
 * Carrier settings for e-mail that pair a publish directory with SMTP host, port, SSL flag and
 * credentials. Validate demands only the publish directory and the host.
 * ToModuleOperationParameters emits all seven settings as text pairs in a fixed order for the
 * send-mail task's configuration. Settings left unset go out as their defaults: 0 for the port,
 * False for the flags, null for strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail
{
    public class KpnqMailCarrierConfig : IMailCarrierConfig
    {
        #region IRequestConfig Members

        /// <summary>
        /// The publish directory is checked before the host, and only the first empty one is
        /// reported through errorMessage.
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
            // Entry order is publishDirPath, smtpServerHost, smtpServerTcpPort, enableSSL,
            // useDefaultCredentials, userName, userPassword. For example, port 25 with SSL off
            // yields "25" and "False".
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
