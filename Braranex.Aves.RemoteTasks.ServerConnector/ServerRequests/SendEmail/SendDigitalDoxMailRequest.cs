/*
 * Builds a server task that asks the DigitalDox mail operation to send a message, using a
 * DigitalDox carrier configuration. ToTask first runs Validate and throws
 * RequestValidationException with its message on failure. So a task is only produced when the
 * carrier config passes its own check and SourceAppOperationID and Sender are not null. The task
 * then carries the operation ID, the carrier's configuration values, attachment paths, the message
 * fields and comma-joined recipient lists as named parameters.
 */
using System.Collections.Generic;
using System.Linq;
using Braranex.Aves.RemoteTasks.ServerConnector.Entities;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.SDK;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail
{
	public class SendDigitalDoxMailRequest 
		: SendMailRequest
	{
		/// <summary>
		/// Creates a new SendMailRequest
		/// </summary>
		public SendDigitalDoxMailRequest (DigitalDoxMailCarrierConfig carrierConfig, string sourceAppOperationID )
			:base(carrierConfig,sourceAppOperationID)
		{}

		/// <summary>Returns a TaskRequest instance for this request</summary>
		public override ServerTaskRequest ToTask()
		{
			string errorMessage;
			if( ! this.Validate (out errorMessage) )
				throw new RequestValidationException (errorMessage);
			
			ServerTaskRequest task = new ServerTaskRequest( TasksModulesReferences.Server.AvesToServiceModule.SendDoxMailOperation );
			task.Parameters.SetValue ("sourceAppOperationID", SourceAppOperationID);
			task.Configuration.SetValuesRange (this.CarrierConfig.ToModuleOperationParameters());
			task.Attachments.AddRange( this.AttachmentsFilesPath );
			
			task.Parameters.SetValue("subject",this.Subject);
			task.Parameters.SetValue("isBodyHtml",this.IsBodyHtml);
			task.Parameters.SetValue("body",this.Body);
			
			// Sender cannot be null here because Validate rejected a null Sender before the task
			// was created.
			task.Parameters.SetValue("sender", this.Sender.ToString());
			// A null list leaves the "to" parameter unset, while an empty list sets it to an empty
			// string; two addresses become "first,second", built from each address's ToString.
			if( this.Recipients != null )
			{
				List<string> items = new List<string>();
				foreach( EMailAddress address in this.Recipients )
					items.Add( address.ToString() );
				task.Parameters.SetValue("to", string.Join(",",items.ToArray()));
			}
			
			if( this.CCRecipients != null )
			{
				List<string> items = new List<string>();
				foreach( EMailAddress address in this.CCRecipients )
					items.Add( address.ToString() );
				task.Parameters.SetValue("cc", string.Join(",",items.ToArray()));
			}
			
			if( this.BCCRecipients != null )
			{
				List<string> items = new List<string>();
				foreach( EMailAddress address in this.BCCRecipients )
					items.Add( address.ToString() );
				task.Parameters.SetValue("bcc", string.Join(",",items.ToArray()));
			}
			
			return task;
		}

		/// <summary>Validates the current request's data</summary>
		public bool Validate( out string errorMessage )
		{
			errorMessage = string.Empty;
			
			if( this.CarrierConfig == null )
			{
				errorMessage = "Config property cannot be null";
				return false;
			}
			else
			if( ! this.CarrierConfig.Validate( out errorMessage ) )
				return false;
			
			// Only null is rejected; an empty string passes this check.
			if( this.SourceAppOperationID == null )
			{
				errorMessage = "SourceAppOperationID property cannot be empty";
				return false;
			}
			
			if( this.Sender == null )
			{
				errorMessage = "Sender property cannot be null";
				return false;
			}
				
			return true;
		}
	}
}
