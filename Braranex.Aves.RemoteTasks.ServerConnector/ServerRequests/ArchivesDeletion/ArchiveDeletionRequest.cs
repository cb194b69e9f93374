/*
 * Builds a server task for the basic module's archive-deletion operation, carrying one archive
 * file path as its only parameter. Both constructors store the path through InitializeClass.
 * ToTask throws RequestValidationException when the path is empty.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.ArchivesDeletion
{
	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
	using Braranex.Aves.RemoteTasks.TasksModules;

	using Braranex.SDK;

	public class ArchiveDeletionRequest : IServerRequest
	{
		public string ArchiveFilePath { get; set; }

		/// <summary>
		/// Builds the full path from the base directory, subfolder and archive name with
		/// CombineWinPath before storing it.
		/// </summary>
		public ArchiveDeletionRequest(string baseArchiviationDirectoryPath, string archiviationSubPath, string archiveName)
		{
			string archiveFilePath = SDK.CommonsUtils.PathsUtils.CombineWinPath(baseArchiviationDirectoryPath, archiviationSubPath, archiveName);
			InitializeClass(archiveFilePath);
		}

        public ArchiveDeletionRequest(string archiveFilePath)
		{
			InitializeClass(archiveFilePath);
		}

		private void InitializeClass(string archiveFilePath)
		{
			this.ArchiveFilePath = archiveFilePath;
		}

		public ServerTaskRequest ToTask()
		{
			string errorMessage;
			if (!this.Validate(out errorMessage))
				throw new RequestValidationException(errorMessage);

			ModuleOperationIdentificationInfo item_operation = TasksModulesReferences.Server.BasicModule.ArchiveDeletionOperation;
			ServerTaskRequest newTask = new ServerTaskRequest(item_operation);

			newTask.Parameters.SetValue("archiveFilePath", this.ArchiveFilePath);
			return newTask;
		}

		/// <summary>
		/// Only emptiness is checked. Unlike DataCaptureRequest, the file is not required to exist
		/// on this machine.
		/// </summary>
		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (this.ArchiveFilePath.IsEmpty())
			{
				errorMessage = "Archive file path cannot be empty";
				return false;
			}

			return true;
		}
	}
}
