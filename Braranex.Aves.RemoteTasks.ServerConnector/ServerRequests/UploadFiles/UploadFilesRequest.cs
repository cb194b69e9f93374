/*
 * Builds a server task for the basic module's upload operation. The destination path goes in as a
 * parameter and the listed files as attachments. The constructor takes only the operation ID, so
 * DestinationPath and AttachmentFilesPaths must be assigned before ToTask is called.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.UploadFiles
{
	using System.Collections.Generic;

	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
	using Braranex.Aves.RemoteTasks.TasksModules;

	using Braranex.SDK;

	public class UploadFilesRequest : IServerRequest
	{
		public string DestinationPath { get; set; }
		public string[] AttachmentFilesPaths { get; set; }

		public string SourceAppOperationID { get; set; }

		public UploadFilesRequest(string sourceAppOperationID)
		{
			this.SourceAppOperationID = sourceAppOperationID;
		}

		public ServerTaskRequest ToTask()
		{
			string errorMessage;
			if (!this.Validate(out errorMessage))
				throw new RequestValidationException(errorMessage);

			ModuleOperationIdentificationInfo item_operation = TasksModulesReferences.Server.BasicModule.UploadFilesOperation;
			ServerTaskRequest newTask = new ServerTaskRequest(item_operation);

			// Validate does not check DestinationPath, so a null or empty value is written here as
			// is.
			newTask.Parameters.SetValue("destinationPath", this.DestinationPath);

			newTask.Attachments.AddRange(this.AttachmentFilesPaths);
			return newTask;
		}

		/// <summary>
		/// A null array fails, but an empty array passes because the loop never runs, so a task
		/// with no attachments can be built.
		/// </summary>
		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (this.AttachmentFilesPaths == null)
			{
				errorMessage = "AttachmentFilesPaths property cannot be null";
				return false;
			}

			foreach (string fp in this.AttachmentFilesPaths)
			{
				// The check stops at the first empty or missing path and reports the same message
				// whichever entry failed.
				if (fp.IsEmpty() || !System.IO.File.Exists(fp))
				{
					errorMessage = "At least one attachments files paths is invalid or not existent";
					return false;
				}
			}

			return true;
		}
	}
}
