/*
 * Turns an archiving description into a client task for the basic module's archive operation.
 * ToTask runs Validate first and throws RequestValidationException with its message on failure. It
 * then copies the config's parameters into the task's Configuration and the four request fields
 * into Parameters under fixed string keys. The constructor rejects only a null config; empty paths
 * or names are caught later, when ToTask validates.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.Archiviation
{
	using System;


	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
	using Braranex.Aves.RemoteTasks.TasksModules;

    using Braranex.SDK;

	public class ArchiviationRequest : IAppenderClientRequest
	{
        /// <summary>
        /// Configuration of the archiviation operation when executed on server, where available. <br />
        /// The configuration can be specified you can specifying custom parameters provided by the current Task Module. <br />
        /// The Configuration property cannot be null and must be valid.
        /// </summary>
        public IArchiviationConfig Config { get; set; }
		public string ArchiviationDirectoryPath { get; set; }

		public bool ArchiveDirectlyFromClient { get; set; }
		public string ArchiveName { get; set; }
		public bool UseSafeArchiviationLoader { get; set; }

		/// <summary>
		/// ArchiveDirectlyFromClient is not a constructor argument, so it stays false unless set
		/// afterwards.
		/// </summary>
		public ArchiviationRequest(IArchiviationConfig config, string archiviationDirectoryPath, string archiveName, bool useSafeArchiviationLoader)
		{
			if (config == null)
				throw new ArgumentException("Config parameter cannot be empty");
			this.Config = config;

			this.ArchiviationDirectoryPath = archiviationDirectoryPath;
			this.ArchiveName = archiveName;
			this.UseSafeArchiviationLoader = useSafeArchiviationLoader;
		}

		public ClientTaskRequest ToTask()
		{
			string errorMessage;
			if (!this.Validate(out errorMessage))
				throw new RequestValidationException(errorMessage);

			ModuleOperationIdentificationInfo item_operation = TasksModulesReferences.Client.BasicModule.ArchiveOperation;
			ClientTaskRequest newTask = new ClientTaskRequest(item_operation);
			// Add configuration parameters
			newTask.Configuration.SetValuesRange(this.Config.ToModuleOperationParameters());

			// The keys are string literals, so renaming one changes the parameter name the task
			// carries.
			newTask.Parameters.SetValue("archiviationDirectoryPath", this.ArchiviationDirectoryPath);
			newTask.Parameters.SetValue("archiveName", this.ArchiveName);
			// The two boolean values are stored as bool, not converted to strings as the client
			// UploadFilesRequest does.
			newTask.Parameters.SetValue("archiveDirectlyFromClient", this.ArchiveDirectlyFromClient);
			newTask.Parameters.SetValue("useSafeArchiviationLoader", this.UseSafeArchiviationLoader);
			return newTask;
		}

		/// <summary>
		/// The checks run in order and stop at the first failure, whose message is returned. The
		/// null check must come before Config.Validate, or that call would throw.
		/// </summary>
		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (this.Config == null)
			{
				errorMessage = "Config property cannot be null";
				return false;
			}

			// Whatever message the config's own Validate produces is passed straight through as
			// errorMessage.
			if (!this.Config.Validate(out errorMessage))
				return false;

			if (this.ArchiveName.IsEmpty())
			{
				errorMessage = "ArchiveName property cannot be null or empty";
				return false;
			}

			if (this.ArchiviationDirectoryPath.IsEmpty())
			{
				errorMessage = "ArchiviationDirectoryPath property cannot be null or empty";
				return false;
			}

			if (this.ArchiveName.IsEmpty())
			{
				errorMessage = "FileNameWithoutExtension property cannot be null or empty";
				return false;
			}

			return true;
		}
	}
}
