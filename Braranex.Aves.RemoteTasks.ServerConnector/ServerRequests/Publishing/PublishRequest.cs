using System;
using System.IO;
using System.Linq;
using Braranex.SDK;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.Publishing
{
    /// <summary>
    /// Defines a request for a document publishing task.
    /// </summary>
    public class PublishRequest : IServerRequest
    {
        #region Define Properties
        /// <summary>
        /// Gets or sets the current-set attachment file to send.
        /// </summary>
        public string AttachmentFilePath { get; set; }

        /// <summary>
        /// Gets or sets the publishing configuration to use for this request.
        /// </summary>
        public IPublishConfig Config { get; set; }

        /// <summary>
        /// Gets or sets the source Aves Operation identifier. It is used to inform server about the request origin and correctly handling reception progress and end notification.
        /// </summary>
        public string SourceAppOperationID { get; set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of <see cref="PublishRequest"/> .
        /// </summary>
        /// <param name="config"></param>
        /// <param name="sourceAppOperationID"></param>
        public PublishRequest(IPublishConfig config, string sourceAppOperationID)
        {
            this.Config = config;
            this.SourceAppOperationID = sourceAppOperationID;
        }

        /// <summary>
        /// Compiles a (<see cref="ServerTaskRequest"/>) from given request instance.
        /// </summary>
        /// <returns></returns>
        public ServerTaskRequest ToTask()
        {
            string errorMessage;
            if (!this.Validate(out errorMessage))
                throw new RequestValidationException(errorMessage);

            // Every publish request uses the same server operation; only the configuration values
            // differ.
            var operationId = TasksModulesReferences.Server.BasicModule.PublishOperation;
            var task = new ServerTaskRequest(operationId);

            // Unlike the fax request, this sets configuration values one by one instead of calling
            // ToModuleOperationParameters, so the key names here must be kept in step with
            // CustomPublishConfig.
            if (this.Config is CustomPublishConfig)
            {
                var castedConfig = (CustomPublishConfig)this.Config;
                
                task.Configuration.SetValue("destinationDirectoryPath", castedConfig.DestinationDirectoryPath);
                // The server expects these exact upper-case strings; a GroupingModes value not
                // listed here leaves groupingMode unset.
                switch (castedConfig.GroupingMode)
                {
                    case GroupingModes.NotGrouped:
                        task.Configuration.SetValue("groupingMode", "NOT_GROUPED");
                        break;
                    case GroupingModes.PerMonth:
                        task.Configuration.SetValue("groupingMode", "PER_MONTH");
                        break;
                    case GroupingModes.PerYear:
                        task.Configuration.SetValue("groupingMode", "PER_YEAR");
                        break;
                }
            }
            else throw new ArgumentException("Unsupported configuration type");

            // The operation identifier and attachment are added only after the configuration type
            // has been accepted.
            task.Parameters.SetValue("sourceAppOperationID", this.SourceAppOperationID);
            task.Attachments.Add(this.AttachmentFilePath);

            return task;
        }

        /// <summary>
        /// Validates object's fields values.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Validate(out string errorMessage)
        {
            errorMessage = String.Empty;

            // Config mustn't be null.
            if (this.Config == null)
            {
                errorMessage = "Config property cannot be null";
                return false;
            }

            // The config's own check runs first, so its message takes precedence over the checks
            // below.
            if (!this.Config.Validate(out errorMessage))
                return false;

            // The type check repeats the one in ToTask, so an unsupported config fails validation
            // before ToTask reaches its ArgumentException.
            if (this.Config is CustomPublishConfig)
            {
                var castedConfig = (CustomPublishConfig)this.Config;

                // This is the only place the destination path is required;
                // CustomPublishConfig.Validate itself accepts any value.
                if (StringExtensions.IsEmpty(castedConfig.DestinationDirectoryPath))
                {
                    errorMessage = "Configuration property 'DestinationDirectoryPath'cannot be null or empty";
                    return false;
                }
            }
                
            else
            {
                errorMessage = "Unsupported configuration type";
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
