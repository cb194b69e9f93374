/*
 * Specializes ServiceRequestFailedException with a fixed message for unexpected internal failures;
 * the second constructor also hands the causing exception to the base.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions
{
	using System;

	public class UnknownInternalException : ServiceRequestFailedException
	{
		public UnknownInternalException() : base("Unexpected error during the execution of internal operations") { }
		public UnknownInternalException(Exception innerException) : base("Unexpected error during the execution of internal operations", innerException) { }
	}
}
