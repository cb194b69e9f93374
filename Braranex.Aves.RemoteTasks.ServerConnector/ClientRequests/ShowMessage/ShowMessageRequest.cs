/*
 * Builds a client task that asks the client's basic module to show a message with a title, a type
 * and a delay. Callers create it through GetNew, then may set Delay. ToTask validates the message
 * and the delay, maps the type enum to an upper-case text code and sets each value as a task
 * parameter.
 */
using Braranex.SDK;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.ShowMessage
{
	//##############################################################################################################

	public class ShowMessageRequest: IAppenderClientRequest
	{
		#region Properties ***************************************************************************************

		public string Title { get; set; }

		public string Message { get; set; }

		/// <summary>
		/// The constructor does not set this, so it stays 0 unless assigned; Validate rejects
		/// negative values.
		/// </summary>
		public int Delay { get; set; }

		public MessageTypes MessageType { get; set; }

		#endregion ***********************************************************************************************

		#region Constructors *************************************************************************************

		/// <summary>
		/// The constructor is private, so this is the only way to create an instance from outside
		/// the class.
		/// </summary>
		public static ShowMessageRequest GetNew(string title, string message, MessageTypes messageType)
		{
			return new ShowMessageRequest(title, message, messageType);
		}

		private ShowMessageRequest(string title, string message, MessageTypes messageType)
		{
			this.Title = title;
			this.Message = message;
			this.MessageType = messageType;
		}

		#endregion ***********************************************************************************************

		#region Methods ******************************************************************************************

		public ClientTaskRequest ToTask()
		{
			string errorMessage;
			if (!Validate(out errorMessage))
			{
				throw new RequestValidationException(errorMessage);
			}

			ModuleOperationIdentificationInfo operationId = TasksModules.TasksModulesReferences.Client.BasicModule.ShowMessageOperation;

			ClientTaskRequest task =  new ClientTaskRequest(operationId);

			string messageType;
			// Any enum value with no case here, such as (MessageTypes)99, falls to the default and
			// is sent as "INFO".
			switch(this.MessageType)
			{
				case MessageTypes.Error: messageType="ERROR"; break;
				case MessageTypes.Alert: messageType="ALERT"; break;
				case MessageTypes.Info: messageType="INFO"; break;
				case MessageTypes.Question: messageType="QUESTION"; break;
				default: messageType="INFO"; break;
			}

			task.Parameters.SetValue("type", messageType);
			task.Parameters.SetValue("title", this.Title);
			task.Parameters.SetValue("message", this.Message);
			// Unlike the type, the delay is passed as an int and not converted to text.
			task.Parameters.SetValue("delay", this.Delay);

			return task;
		}

		/// <summary>
		/// Only Message and Delay are checked; Title may be null or empty.
		/// </summary>
		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (this.Message.IsEmpty())
			{
				errorMessage = "Message property cannot be null or empty";
				return false;
			}
			if (this.Delay < 0)
			{
				// Example: Delay = -1 fails here, while Delay = 0 passes.
				errorMessage = "Delay property cannot be minor than 0";
				return false;
			}

			return true;
		}

		#endregion ***********************************************************************************************
	}

	//##############################################################################################################
}
