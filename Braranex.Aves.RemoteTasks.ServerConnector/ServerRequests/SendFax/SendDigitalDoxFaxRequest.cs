/*
 * Turns a DigitalDox fax order into a ServerTaskRequest for the operation SEND_DOX_FAX. ToTask
 * first runs the virtual Validate, which checks the account fields here and then defers to the
 * inherited fax checks; any failure becomes a RequestValidationException. On success, the account
 * values go into the task's Configuration, while the recipients and the source operation ID go
 * into its Parameters. The inherited attachment paths are added to Attachments.
 */
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendFax
{
    public class SendDigitalDoxFaxRequest : SendFaxRequest
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the user name of DigitalDox account.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password of DigitalDox account.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the url WebService address.
        /// </summary>
        public string UrlWebServiceAddress { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SendDigitalDoxFaxRequest"/> class.
        /// </summary>
        /// <param name="sourceAppOperationID">The source app operation ID.</param>
        public SendDigitalDoxFaxRequest(string sourceAppOperationID)
            : base(sourceAppOperationID)
        { }
        #endregion


        /// <summary>
        /// Throws RequestValidationException with the first failing message, so no task is ever
        /// built from a request that fails validation.
        /// </summary>
        public override ServerTaskRequest ToTask()
        {
            #region Validation

            string message;
            if (!Validate(out message))
            {
                throw new RequestValidationException(message);
            }

            #endregion

            var task = new ServerTaskRequest(new ModuleOperationIdentificationInfo("AvesToService",
                                                                                   0,
                                                                                   0,
                                                                                   "SEND_DOX_FAX"
                                                                                   ));

            // The credentials and the endpoint are placed in Configuration rather than Parameters,
            // under the keys userName, password and urlWebServiceAddress.
            task.Configuration.SetValue("userName", UserName);
            task.Configuration.SetValue("password", Password);
            task.Configuration.SetValue("urlWebServiceAddress", UrlWebServiceAddress);

            task.Attachments.AddRange(AttachmentsFilesPath);

            // When Recipients is null, the to parameter is never set. An empty but non-null
            // collection still sets it, to an empty string.
            if (Recipients != null)
            {
                var to = new System.Collections.Generic.List<string>();

                foreach (var address in Recipients)
                {
                    to.Add(address.ToString());
                }

                // The ToString output of each recipient is joined with commas; for example,
                // recipients a and b give the value a,b.
                task.Parameters.SetValue("to", string.Join(",", to.ToArray()));
            }

            task.Parameters.SetValue("sourceAppOperationID", SourceAppOperationID);

            return task;
        }

        /// <summary>
        /// Validates all the required properties are filled. 
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public override bool Validate(out string errorMessage)
        {
            errorMessage = string.Empty;

            // The checks run in a fixed order (address, user name, password) and return at the
            // first failure, so only one message is reported even when several fields are missing.
            if (UrlWebServiceAddress.IsEmpty())
            {
                errorMessage = "WebService address property cannot be null or empty";
                return false;
            }

            if (UserName.IsEmpty())
            {
                errorMessage = "UserName property cannot be null or empty";
                return false;
            }

            if (Password.IsEmpty())
            {
                errorMessage = "Password property cannot be null or empty";
                return false;
            }

            // Reached only when all three account fields are filled; the inherited checks then
            // decide both the result and the final message.
            return base.Validate(out errorMessage);
        }

    }
}
