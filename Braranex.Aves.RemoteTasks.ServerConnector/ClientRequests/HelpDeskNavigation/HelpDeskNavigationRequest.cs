namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.HelpDeskNavigation
{
	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
	using Braranex.Aves.RemoteTasks.TasksModules;

	using Braranex.SDK;

    /// <summary>
    /// Requests the automatic opening of the external HelpDesk web site
    /// </summary>
	public class HelpDeskNavigationRequest : IAppenderClientRequest
	{
		/// <summary>
		/// Gets or sets the destination url
		/// </summary>
        public string HelpDeskUrl { get; set; }

		/// <summary>
		/// Gets or Sets UserName
		/// </summary>
        public string UserName { get; set; }

		/// <summary>
		/// Gets or Sets Password
		/// </summary>
        public string Password { get; set; }

        /// <summary>
        /// No argument is checked. Null values become non-null when the task is built.
        /// </summary>
        public HelpDeskNavigationRequest(string url, string userName, string password)
		{
            this.HelpDeskUrl = url;
            this.UserName = userName;
            this.Password = password;
		}

		public ClientTaskRequest ToTask()
		{
			string errorMessage;
			if (!this.Validate(out errorMessage))
				throw new RequestValidationException(errorMessage);

            ModuleOperationIdentificationInfo item_operation = TasksModulesReferences.Client.BasicModule.HelpDeskNavigationToOperation;
			ClientTaskRequest newTask = new ClientTaskRequest(item_operation);

            newTask.Parameters.SetValue("url", this.HelpDeskUrl.NotNull());
            newTask.Parameters.SetValue("username", this.UserName.NotNull());
            // The password goes into the task parameters as it was given.
            newTask.Parameters.SetValue("password", this.Password.NotNull());
			return newTask;
		}

		/// <summary>
		/// Always succeeds, so ToTask never throws for this request.
		/// </summary>
		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;
			return true;
		}
	}
}
