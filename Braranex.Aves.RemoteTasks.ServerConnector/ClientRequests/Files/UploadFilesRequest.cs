/*
 * Builds a client task for the basic module's upload operation, describing a file-selection dialog
 * and a server destination path. ToTask validates first, then fills in Filters if it is null. It
 * then writes four string parameters; only the destination path is required.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.Files
{
	using System.Collections.Generic;
	using System.Linq;

	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
	using Braranex.Aves.RemoteTasks.TasksModules;

	using Braranex.SDK;

	public class UploadFilesRequest : IAppenderClientRequest
	{
		public string FileSectionDialogTitle { get; set; }
		public string ServerDestinationPath { get; set; }
		public bool AllowMultiselection { get; set; }
		public IList<string> Filters { get; set; }

		public UploadFilesRequest(string fileSectionDialogTitle, string serverDestinationPath, bool allowMultiselection)
		{
			this.FileSectionDialogTitle = fileSectionDialogTitle;
			this.ServerDestinationPath = serverDestinationPath;
			this.AllowMultiselection = allowMultiselection;
		}

		public ClientTaskRequest ToTask()
		{
			string errorMessage;
			if (!this.Validate(out errorMessage))
				throw new RequestValidationException(errorMessage);

			// This replaces a null Filters on the instance itself, so after ToTask the property is
			// an empty list rather than null, and the joined filter string below is "".
			if (this.Filters == null)
				this.Filters = new List<string>();

			ModuleOperationIdentificationInfo item_operation = TasksModulesReferences.Client.BasicModule.UploadFilesOperation;
			ClientTaskRequest newTask = new ClientTaskRequest(item_operation);

			newTask.Parameters.SetValue("fileSectionDialogTitle", this.FileSectionDialogTitle.NotNull());
			newTask.Parameters.SetValue("serverDestinationPath", this.ServerDestinationPath);
			// The flag is sent as text: true becomes "True".
			newTask.Parameters.SetValue("allowMultiselection", this.AllowMultiselection.ToString());
			// Filters are joined with '|': ["*.pdf", "*.txt"] becomes "*.pdf|*.txt". The key is
			// the singular "filter".
			newTask.Parameters.SetValue("filter", string.Join("|", this.Filters));

			return newTask;
		}

		/// <summary>
		/// The title and the filters are optional; only an empty ServerDestinationPath fails.
		/// </summary>
		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (this.ServerDestinationPath.IsEmpty())
			{
				errorMessage = "The parameter 'ServerDestinationPath' cannot be null or empty";
				return false;
			}

			return true;
		}
	}
}
