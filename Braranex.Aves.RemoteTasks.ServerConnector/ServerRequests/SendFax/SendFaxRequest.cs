using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Braranex.SDK;
using Braranex.Aves.RemoteTasks.ServerConnector.Entities;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendFax
{
    /// <summary>
    /// Defines a request to send a fax
    /// </summary>
    public class SendFaxRequest : IServerRequest
    {
        /// <summary>
        /// The list is created once and exposed only through a getter, so callers add recipients to
        /// it in place and it is never null unless replaced by a subclass.
        /// </summary>
        private List<FaxAddress> _Recipients = new List<FaxAddress>();

        /// <summary>
        /// Initialize a new instance 
        /// </summary>
        /// <param name="carrierConfig"></param>
        /// <param name="sourceAppOperationID"></param>
        public SendFaxRequest(IFaxCarrierConfig carrierConfig, string sourceAppOperationID)
        {
            // The carrier config is not checked here; a null or unsupported config is only caught
            // when ToTask runs.
            this.CarrierConfig = carrierConfig;
            this.SourceAppOperationID = sourceAppOperationID;
        }

        public List<FaxAddress> Recipients { get { return this._Recipients; } }

        /// <summary>
        /// Gets or sets the current-set attachment file to send.
        /// </summary>
        public string AttachmentFilePath { get; set; }

        /// <summary>
        /// Gets or sets the configuration of the fax carrier to use for this request (e.g Digital-Dox settings...).
        /// </summary>
        public IFaxCarrierConfig CarrierConfig { get; set; }

        /// <summary>
        /// Gets or sets the source Aves Operation identifier. It is used to inform server about the request origin and correctly handling reception progress and end notification.
        /// </summary>
        public string SourceAppOperationID { get; set; }

        /// <summary>
        /// Compiles a (<see cref="ServerTaskRequest"/>) from given request instance.
        /// </summary>
        /// <returns></returns>
        public ServerTaskRequest ToTask()
        {
            // Validation runs before any task is built, so an invalid request throws
            // RequestValidationException and never yields a partial task.
            string errorMessage;
            if (!this.Validate(out errorMessage))
                throw new RequestValidationException(errorMessage);

            ServerTaskRequest requestTask;

            // The concrete config type alone selects the server operation; a new carrier type must
            // get its own branch or it falls through to the final exception.
            if (this.CarrierConfig is DigitalDoxFaxCarrierConfig)
            {
                var taskOp = TasksModulesReferences.Server.AvesToServiceModule.SendDoxFaxOperation;

                requestTask = new ServerTaskRequest(taskOp);
                // Carrier settings go into the task configuration, while recipients and the
                // operation identifier go into the task parameters.
                requestTask.Configuration.SetValuesRange(this.CarrierConfig.ToModuleOperationParameters());
                requestTask.Attachments.Add(this.AttachmentFilePath);

                // An empty recipient list still sets "to", to an empty string.
                if (this.Recipients != null)
                {
                    List<string> strAddrs = new List<string>();
                    foreach (var recipient in this.Recipients)
                        strAddrs.Add(recipient.ToString());

                    // Recipients are joined with commas and no spaces, e.g. two addresses become
                    // "a,b".
                    requestTask.Parameters.SetValue("to", String.Join(",", strAddrs.ToArray()));
                }

                // The server uses this identifier to route progress and end notifications back to
                // the originating operation.
                requestTask.Parameters.SetValue("sourceAppOperationID", this.SourceAppOperationID);
            }

            else if (this.CarrierConfig is KpnqFaxCarrierConfig)
            {
                var taskOp = TasksModulesReferences.Server.AvesToServiceModule.SendKpnqFaxOperation;

                requestTask = new ServerTaskRequest(taskOp);
                requestTask.Configuration.SetValuesRange(this.CarrierConfig.ToModuleOperationParameters());
                requestTask.Attachments.Add(this.AttachmentFilePath);

                if (this.Recipients != null)
                {
                    List<string> strAddrs = new List<string>();
                    foreach (var recipient in this.Recipients)
                        strAddrs.Add(recipient.ToString());

                    requestTask.Parameters.SetValue("to", String.Join(",", strAddrs.ToArray()));
                }

                requestTask.Parameters.SetValue("sourceAppOperationID", this.SourceAppOperationID);
            }

            else if (this.CarrierConfig is MyFaxFaxCarrierConfig)
            {
                var taskOp = TasksModulesReferences.Server.MyFaxModule.SendFaxOperation;

                requestTask = new ServerTaskRequest(taskOp);
                requestTask.Configuration.SetValuesRange(this.CarrierConfig.ToModuleOperationParameters());
                requestTask.Attachments.Add(this.AttachmentFilePath);

                if (this.Recipients != null)
                {
                    List<string> strAddrs = new List<string>();
                    foreach (var recipient in this.Recipients)
                        strAddrs.Add(recipient.CountryCode.TrimStart('+') + recipient.AreaCode.ToString() + recipient.FaxNumber);

                    requestTask.Parameters.SetValue("to", String.Join(",", strAddrs.ToArray()));
                }

                requestTask.Parameters.SetValue("sourceAppOperationID", this.SourceAppOperationID);
            }

            else
                throw new Exception("Requested fax send carrier is not available");

            return requestTask;
        }
        /// <summary>
        /// Validates object's fields values.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Validate(out string errorMessage)
        {
            // The message stays empty when every check passes.
            errorMessage = String.Empty;

            // Carrier Config mustn't be null.
            if (this.CarrierConfig == null)
            {
                errorMessage = "Config property cannot be null";
                return false;
            }

            // Carrier Config validation.
            if (!this.CarrierConfig.Validate(out errorMessage))
                return false;

            // Source Aves operation ID is mandatory
            if (this.SourceAppOperationID == null)
            {
                errorMessage = "SourceAppOperationID property cannot be empty";
                return false;
            }

            // Attachment file path must not be empty and must contains an existing file.
            if (StringExtensions.IsEmpty(this.AttachmentFilePath) || !File.Exists(this.AttachmentFilePath))
            {
                errorMessage = "AttachmentFilePath property cannot be empty and must contains a valid file path";
                return false;
            }

            return true;
        }
    }
}
