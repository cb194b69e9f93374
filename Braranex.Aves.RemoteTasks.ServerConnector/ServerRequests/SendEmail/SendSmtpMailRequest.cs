/*
 * Builds a server task for the basic module's SendMail operation from a request with an
 * SmtpMailCarrierConfig, adding priority and notification options to the message fields. ToTask
 * calls Validate and throws RequestValidationException on failure. It then writes the operation
 * ID, attachment paths, carrier configuration values, message fields, sender, flags, priority and
 * recipient lists into the task. Validate checks the carrier config, the source operation ID and
 * the sender in that order and stops at the first failure.
 */
using System.Collections.Generic;
using System.Linq;
using Braranex.Aves.RemoteTasks.ServerConnector.Entities;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.SDK;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail
{
	public class SendSmtpMailRequest 
		: SendMailRequest
	{
		/// <summary>
		/// Creates a new SendMailRequest
		/// </summary>
		public SendSmtpMailRequest (SmtpMailCarrierConfig carrierConfig, string sourceAppOperationID )
			:base(carrierConfig,sourceAppOperationID)
		{}
		
		/// <summary>
		/// ToTask maps this to LOW, NORMAL or HIGH, and any other value is sent as NORMAL.
		/// </summary>
		public MailPriorities Priority { get; set; }
		public bool RequestDeliveryNotification { get; set; }
		public bool RequestReadingNotification { get; set; }
		
		/// <summary>Returns a TaskRequest instance for this request</summary>
		public override ServerTaskRequest ToTask()
		{
			string errorMessage;
			if( ! this.Validate (out errorMessage) )
				throw new RequestValidationException (errorMessage);
			
			ServerTaskRequest task = new ServerTaskRequest( TasksModulesReferences.Server.BasicModule.SendMailOperation );
			task.Parameters.SetValue ("sourceAppOperationID", SourceAppOperationID);
			task.Attachments.AddRange( this.AttachmentsFilesPath );
			task.Configuration.SetValuesRange (this.CarrierConfig.ToModuleOperationParameters());
			task.Parameters.SetValue("subject",this.Subject);
			task.Parameters.SetValue("isBodyHtml",this.IsBodyHtml);
			task.Parameters.SetValue("body",this.Body);
			
			task.Parameters.SetValue("sender", this.Sender.ToString());
			// These booleans are sent as their ToString text, so true becomes "True"; isBodyHtml
			// above is passed as a bool value instead.
			task.Parameters.SetValue("requestDeliveryNotification",this.RequestDeliveryNotification.ToString() );
			task.Parameters.SetValue("requestReadingNotification",this.RequestReadingNotification.ToString() );
			switch( Priority )
			{
				case MailPriorities.Low :
					task.Parameters.SetValue("priority","LOW"); break;
				case MailPriorities.Normal :
					task.Parameters.SetValue("priority","NORMAL"); break;
				case MailPriorities.High :
					task.Parameters.SetValue("priority","HIGH"); break;
				// Covers enum values outside the three named members, such as a cast integer, so
				// the priority parameter is always set.
				default :
					task.Parameters.SetValue("priority","NORMAL"); break;
			}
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
			
			// bcc follows the same rule as to and cc: it is left unset when the list is null and
			// set to an empty string for an empty list.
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
			
			// Only null is rejected; an empty ID passes.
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
