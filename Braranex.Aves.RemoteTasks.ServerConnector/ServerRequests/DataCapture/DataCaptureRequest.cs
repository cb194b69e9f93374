/*
 * Builds a server task for the data-capture module. The capture key goes in as a parameter and the
 * XML file as an attachment. Nothing is checked at construction. Validate, which ToTask calls
 * first, requires a non-empty key, a non-empty path and an existing file, in that order.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.DataCapture
{
	using System.IO;

	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
	using Braranex.Aves.RemoteTasks.TasksModules;

    using Braranex.SDK;

	public class DataCaptureRequest : IServerRequest
	{
        /// <summary>
        /// Identification key for the additional data of a single service
        /// </summary>
		public string CaptureKey { get; set; }

        /// <summary>
        /// Xml file for the entity to capture
        /// </summary>
		public string FilePath { get; set; }

		/// <summary>
		/// Both values are stored unchecked; errors surface only when ToTask calls Validate.
		/// </summary>
		public DataCaptureRequest(string captureKey, string filePath)
		{
			this.CaptureKey = captureKey;
			this.FilePath = filePath;
		}

		public ServerTaskRequest ToTask()
		{
			string errorMessage;
			if (!this.Validate(out errorMessage))
				throw new RequestValidationException(errorMessage);

			ModuleOperationIdentificationInfo item_operation = TasksModulesReferences.Server.DataCaptureModule.DataCaptureOperation;
			ServerTaskRequest newTask = new ServerTaskRequest(item_operation);

			newTask.Parameters.SetValue("capturekey", this.CaptureKey);
            // The file goes in as an attachment, not as a parameter, and only its path is added
            // here.
            newTask.Attachments.Add(this.FilePath);
			return newTask;
		}

		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (this.CaptureKey.IsEmpty())
			{
				errorMessage = "CaptureKey property cannot be empty";
				return false;
			}

			if (this.FilePath.IsEmpty())
			{
				errorMessage = "FilePath property cannot be empty";
				return false;
			}
            // Existence is checked when ToTask runs, so the file must still be present at that
            // moment.
            if (!File.Exists(this.FilePath))
            {
                errorMessage = "file path is invalid or not existent";
                return false;
            }

			return true;
		}
	}
}
