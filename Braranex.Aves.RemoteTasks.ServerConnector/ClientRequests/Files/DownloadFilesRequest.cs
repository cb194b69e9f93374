/*
 * Builds a client task for the basic module's download operation, sending existing local files as
 * task attachments together with a dialog title. The file checks run both when the object is built
 * and again inside Validate, which ToTask calls first. Both throw ArgumentException instead of
 * returning false, so ToTask surfaces an ArgumentException rather than a
 * RequestValidationException.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.Files
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
	using Braranex.Aves.RemoteTasks.TasksModules;

	using Braranex.SDK;

	public class DownloadFilesRequest : IAppenderClientRequest
	{
		public string DialogTitle { get; set; }
		public string[] AttachmentsFilesPaths { get; set; }

		/// <summary>
		/// Each path must be non-empty and exist on disk now. A file deleted before ToTask is
		/// called is caught again by Validate.
		/// </summary>
		public DownloadFilesRequest(string dialogTitle, string[] attachmentsFilesPaths)
		{
			if (attachmentsFilesPaths == null || attachmentsFilesPaths.Length == 0)
				throw new ArgumentException("At least one file must be specified");
			foreach (string filepath in attachmentsFilesPaths)
			{
				if (filepath.IsEmpty() || !File.Exists(filepath))
					throw new ArgumentException("AttachmentsFilesPaths parameter must contain valid files paths");
			}
			
			this.DialogTitle = dialogTitle;
			this.AttachmentsFilesPaths = attachmentsFilesPaths;
		}

		public ClientTaskRequest ToTask()
		{
			string errorMessage;
			if (!this.Validate(out errorMessage))
				throw new RequestValidationException(errorMessage);

			ModuleOperationIdentificationInfo item_operation = TasksModulesReferences.Client.BasicModule.DownloadFilesOperation;
			ClientTaskRequest newTask = new ClientTaskRequest(item_operation);

			newTask.Parameters.SetValue("dialogTitle", this.DialogTitle.NotNull());

			// The files travel as attachments, not as parameters, so only their paths are added
			// here.
			newTask.Attachments.AddRange(this.AttachmentsFilesPaths);
			return newTask;
		}

		/// <summary>
		/// It never returns false: it either returns true or throws ArgumentException. The
		/// errorMessage stays empty in both cases.
		/// </summary>
		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (this.AttachmentsFilesPaths == null || this.AttachmentsFilesPaths.Length == 0)
				throw new ArgumentException("At least one file must be specified");
			foreach (string filepath in this.AttachmentsFilesPaths)
			{
				if (filepath.IsEmpty() || !File.Exists(filepath))
					throw new ArgumentException("AttachmentsFilesPaths parameter must contain valid files paths");
			}

			return true;
		}
	}
}
