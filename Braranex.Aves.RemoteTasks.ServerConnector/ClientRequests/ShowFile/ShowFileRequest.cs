/*
 * Builds a client task that asks the client's basic module to show one or more files. The
 * constructor checks that at least one path is given and that each names an existing file, and
 * copies the excluded extensions into its own list. ToTask runs the same path checks again through
 * Validate, because both properties stay settable after construction. It then packs the extensions
 * into one pipe-joined parameter and adds the paths as task attachments.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Braranex.SDK;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.ShowFile
{
	//##############################################################################################################

	public class ShowFileRequest: IAppenderClientRequest
	{
		#region Properties ***************************************************************************************

		/// <summary>
		/// Only the paths go into the task, as attachments; the file contents are not read here.
		/// </summary>
		public string[] AttachmentsFilesPaths { get; set; }

		/// <summary>
		/// Sent as one parameter joined with "|", so {"tmp","log"} becomes "tmp|log" and an empty
		/// list becomes an empty string.
		/// </summary>
		public IList<string> ExcludedExtensions { get; set; }

		#endregion ***********************************************************************************************

		#region Constructors *************************************************************************************

		public ShowFileRequest(string[] attachmentsFilesPaths, string[] excludedExtensions)
		{
			// Rejecting a null or empty array first keeps the loop below from running on null.
			if (attachmentsFilesPaths == null || attachmentsFilesPaths.Length == 0)
			{ throw new ArgumentException("At least one file must be specified"); }

			foreach (var filePath in attachmentsFilesPaths)
			{
				// File.Exists returns false for a directory, so a folder path is rejected like a
				// missing file.
				if (filePath.IsEmpty() || !File.Exists(filePath))
				{
					throw new ArgumentException("AttachmentsFilesPaths parameter must contain valid files paths");
				}
			}

			this.AttachmentsFilesPaths = attachmentsFilesPaths;
			// The List constructor copies the items, so later changes to the caller's array do not
			// reach this request.
			this.ExcludedExtensions = new List<string>(excludedExtensions.NotNull(new string[0]));
		}

		#endregion ***********************************************************************************************

		#region Methods ******************************************************************************************

		public ClientTaskRequest ToTask()
		{
			string errorMessage;
			// Validate throws ArgumentException when a path check fails, so a caller can get that
			// exception from ToTask.
			if(!Validate(out errorMessage))
			{
				throw new RequestValidationException(errorMessage);
			}

			ModuleOperationIdentificationInfo operationId = TasksModules.TasksModulesReferences.Client.BasicModule.ShowOperation;

			ClientTaskRequest task =  new ClientTaskRequest(operationId);

			task.Parameters.SetValue("excludedExtensions", string.Join("|", this.ExcludedExtensions));
			task.Attachments.AddRange(this.AttachmentsFilesPaths);

			return task;
		}

		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (AttachmentsFilesPaths == null || AttachmentsFilesPaths.Length == 0)
			{ throw new ArgumentException("At least one file must be specified"); }

			foreach (var filePath in AttachmentsFilesPaths)
			{
				if (filePath.IsEmpty() || !File.Exists(filePath))
				{
					throw new ArgumentException("AttachmentsFilesPaths parameter must contain valid files paths");
				}
			}

			return true;
		}

		#endregion ***********************************************************************************************
	}

	//##############################################################################################################
}
