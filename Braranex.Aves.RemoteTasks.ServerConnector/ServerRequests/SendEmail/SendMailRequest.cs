/*
 * Base for e-mail send requests, gathering sender, three recipient lists, subject, body, HTML
 * flag, attachment paths, a carrier config and a source operation ID. Building the
 * ServerTaskRequest is left to derived classes through the abstract ToTask. The list properties
 * are read-only references to lists created with the instance, so callers add to them rather than
 * replace them. Validate covers only the carrier config and the source operation ID.
 */
using System;
using System.Collections.Generic;

using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.Aves.RemoteTasks.ServerConnector.Entities;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail
{
    public abstract class SendMailRequest : IServerRequest
    {
        /// <summary>
        /// Neither argument is checked here; a null carrier config is reported later by Validate.
        /// </summary>
        public SendMailRequest(IMailCarrierConfig carrierConfig, String sourceAppOperationID)
        {
            this.CarrierConfig = carrierConfig;
            this.SourceAppOperationID = sourceAppOperationID;
        }

        public String SourceAppOperationID
        {
            get;
            set;
        }


        public EMailAddress Sender
        {
            get;
            set;
        }

        /// <summary>
        /// Each recipient list is created once per request and exposed without a setter, so it is
        /// never null.
        /// </summary>
        private List<EMailAddress> _Recipients = new List<EMailAddress>();
        public List<EMailAddress> Recipients
        {
            get { return _Recipients; }
        }

        private List<EMailAddress> _CCRecipients = new List<EMailAddress>();
        public List<EMailAddress> CCRecipients
        {
            get { return _CCRecipients; }
        }

        private List<EMailAddress> _BCCRecipients = new List<EMailAddress>();
        public List<EMailAddress> BCCRecipients
        {
            get { return _BCCRecipients; }
        }

        public String Subject
        {
            get;
            set;
        }

        public String Body
        {
            get;
            set;
        }

        public Boolean IsBodyHtml
        {
            get;
            set;
        }

        private List<String> _AttachmentsFilesPath = new List<string>();
        public List<String> AttachmentsFilesPath
        {
            get { return _AttachmentsFilesPath; }
        }

        public IMailCarrierConfig CarrierConfig
        {
            get;
            set;
        }

        #region IServerRequest Members

        public abstract ServerTaskRequest ToTask();

        /// <summary>
        /// Checks stop at the first failure: a missing carrier config, then the carrier's own
        /// Validate message passed through, then a null SourceAppOperationID. An empty-string ID
        /// passes, because only null is tested.
        /// </summary>
        public Boolean Validate(out String errorMessage)
        {
            errorMessage = String.Empty;

            if(this.CarrierConfig == null)
            {
                errorMessage = "Config property cannot be null";
                return false;
            }
            if(!this.CarrierConfig.Validate(out errorMessage))
            {
                return false;
            }
            if (this.SourceAppOperationID == null)
            {
                errorMessage = "SourceAppOperationID property cannot be empty";
                return false;
            }

            return true;
        }

        #endregion
    }
}
