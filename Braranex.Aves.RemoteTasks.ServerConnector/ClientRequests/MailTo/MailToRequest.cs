/*
 * Builds a client task for the basic module's mail-to operation. ToTask validates that at least
 * one To recipient exists. It then writes each recipient list as one ';'-separated string, and the
 * HTML-encoded subject and body.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.MailTo
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
	using Braranex.Aves.RemoteTasks.TasksModules;

	using Braranex.SDK;

	public class MailToRequest : IAppenderClientRequest
	{
		public List<string> ToRecipients { get; set; }
		public List<string> CcRecipients { get; set; }
		public List<string> BccRecipients { get; set; }
		public string Subject { get; set; }
		public string Body { get; set; }

		/// <summary>
		/// At least one recipient is required. Null subject or body go through NotNull here. Cc and
		/// Bcc are not set, so they stay null until assigned.
		/// </summary>
		public MailToRequest(string[] recipients, string subject, string body)
		{
			if (recipients == null || recipients.Length == 0)
				throw new ArgumentException("Recipients are mandatory");
			this.ToRecipients = new List<string>(recipients);
			this.Subject = subject.NotNull();
			this.Body = body.NotNull();
		}

		public ClientTaskRequest ToTask()
		{
			string errorMessage;
			if (!this.Validate(out errorMessage))
				throw new RequestValidationException(errorMessage);

			ModuleOperationIdentificationInfo item_operation = TasksModulesReferences.Client.BasicModule.MailToOperation;
			ClientTaskRequest newTask = new ClientTaskRequest(item_operation);

			newTask.Parameters.SetValue("to", string.Join(";", this.ToRecipients));
			// A null Cc or Bcc list is replaced by an empty one, so the "cc" and "bcc" keys get an
			// empty string rather than failing.
			newTask.Parameters.SetValue("cc", string.Join(";", this.CcRecipients.NotNull<List<string>>(new List<string>())));
			newTask.Parameters.SetValue("bcc", string.Join(";", this.BccRecipients.NotNull<List<string>>(new List<string>())));
			// HtmlEncode turns "A & B" into "A &amp; B", so the stored subject and body differ
			// from the raw text whenever they contain markup characters.
			newTask.Parameters.SetValue("subject", System.Web.HttpUtility.HtmlEncode(this.Subject.NotNull()));
			newTask.Parameters.SetValue("body", System.Web.HttpUtility.HtmlEncode(this.Body.NotNull()));
			return newTask;
		}

		/// <summary>
		/// ToRecipients is settable after construction, so the non-empty rule is checked again
		/// here.
		/// </summary>
		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;

			if (this.ToRecipients == null || this.ToRecipients.Count == 0)
			{
				errorMessage = "To recipient cannot be null or empty";
				return false;
			}

			return true;
		}
	}
}
