/*
 * Builds a client task for the basic module's news navigation operation, carrying one URL as its
 * only parameter.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.NewsNavigation
{
	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
	using Braranex.Aves.RemoteTasks.TasksModules;

	using Braranex.SDK;

    /// <summary>
    /// Requests the automatic opening of the latest news web site
    /// </summary>
	public class NewsNavigationRequest : IAppenderClientRequest
	{
		/// <summary>
		/// Gets or sets the destination url
		/// </summary>
        public string NewsUrl { get; set; }

        /// <summary>
        /// The URL is stored unchecked. Validate always returns true, so ToTask never throws
        /// RequestValidationException, even for a null URL; that URL is passed through NotNull.
        /// </summary>
        public NewsNavigationRequest(string url)
		{
            this.NewsUrl = url;
		}

		public ClientTaskRequest ToTask()
		{
			string errorMessage;
			if (!this.Validate(out errorMessage))
				throw new RequestValidationException(errorMessage);

            ModuleOperationIdentificationInfo item_operation = TasksModulesReferences.Client.BasicModule.NewsNavigationToOperation;
			ClientTaskRequest newTask = new ClientTaskRequest(item_operation);

            newTask.Parameters.SetValue("url", this.NewsUrl.NotNull());
			return newTask;
		}

		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;
			return true;
		}
	}
}
