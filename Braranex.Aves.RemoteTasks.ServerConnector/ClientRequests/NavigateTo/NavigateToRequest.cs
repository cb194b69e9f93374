/*
 * Builds a client task for the basic module's navigate operation, carrying one path as its only
 * parameter. An empty path is rejected both at construction and in Validate.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.NavigateTo
{
	using System;

	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
	using Braranex.Aves.RemoteTasks.TasksModules;

	using Braranex.SDK;

	public class NavigateToRequest : IAppenderClientRequest
	{
		public string PathToNavigate { get; set; }

		/// <summary>
		/// PathToNavigate has a public setter, so Validate repeats this check before ToTask builds
		/// the task.
		/// </summary>
		public NavigateToRequest(string pathToNavigate)
		{
			if (pathToNavigate.IsEmpty())
				throw new ArgumentException("PathToNavigate parameter cannot be null or empty");
			this.PathToNavigate = pathToNavigate;
		}

		public ClientTaskRequest ToTask()
		{
			string errorMessage;
			if (!this.Validate(out errorMessage))
				throw new RequestValidationException(errorMessage);

			ModuleOperationIdentificationInfo item_operation = TasksModulesReferences.Client.BasicModule.NavigateToOperation;
			ClientTaskRequest newTask = new ClientTaskRequest(item_operation);

			newTask.Parameters.SetValue("pathToNavigate", this.PathToNavigate.NotNull());
			return newTask;
		}

		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (this.PathToNavigate.IsEmpty())
			{
				errorMessage = "PathToNavigate cannot be null or empty";
				return false;
			}

			return true;
		}
	}
}
