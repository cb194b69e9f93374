/*
 * Builds a server task for the Kpnq mail operation from a request carrying a
 * KpnqMailCarrierConfig. Validate runs its checks in a fixed order and returns the first failure's
 * message. ToTask turns that failure into a RequestValidationException before creating anything.
 * On success the task gets the operation ID, attachment paths, the carrier's configuration values,
 * the subject, body and HTML flag, the sender and comma-separated to, cc and bcc lists.
 */
using System.Collections.Generic;
using System.Linq;
using Braranex.Aves.RemoteTasks.ServerConnector.Entities;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.SDK;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail
{
	public class SendKpnqMailRequest 
		: SendMailRequest
	{
		/// <summary>
		/// Creates a new SendMailRequest
		/// </summary>
		public SendKpnqMailRequest (KpnqMailCarrierConfig carrierConfig, string sourceAppOperationID )
			:base(carrierConfig,sourceAppOperationID)
		{}

		/// <summary>Returns a TaskRequest instance for this request</summary>
		public override ServerTaskRequest ToTask()
		{
			string errorMessage;
			if( ! this.Validate (out errorMessage) )
				throw new RequestValidationException (errorMessage);
			
			ServerTaskRequest task = new ServerTaskRequest( TasksModulesReferences.Server.AvesToServiceModule.SendKpnqMailOperation );
			task.Parameters.SetValue ("sourceAppOperationID", SourceAppOperationID);
			task.Attachments.AddRange( this.AttachmentsFilesPath );
			// The carrier settings go into Configuration, a separate collection from the message
			// fields written to Parameters.
			task.Configuration.SetValuesRange (this.CarrierConfig.ToModuleOperationParameters());
			task.Parameters.SetValue("subject",this.Subject);
			task.Parameters.SetValue("isBodyHtml",this.IsBodyHtml);
			task.Parameters.SetValue("body",this.Body);
			
			task.Parameters.SetValue("sender", this.Sender.ToString());
			if( this.Recipients != null )
			{
				List<string> items = new List<string>();
				foreach( EMailAddress address in this.Recipients )
					items.Add( address.ToString() );
				task.Parameters.SetValue("to", string.Join(",",items.ToArray()));
			}
			
			// cc follows the same rule as to: it is skipped when the list is null and set to an
			// empty string when the list has no entries.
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
			
			// A null config is reported before its own Validate is called, since that call would
			// dereference null; a failing config check leaves its own message in errorMessage.
			if( this.CarrierConfig == null )
			{
				errorMessage = "Config property cannot be null";
				return false;
			}
			else
			if( ! this.CarrierConfig.Validate( out errorMessage ) )
				return false;
			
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
