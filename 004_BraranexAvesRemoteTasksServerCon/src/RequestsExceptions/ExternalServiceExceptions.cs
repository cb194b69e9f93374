namespace Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions
{
	using System;

    using Braranex.Aves.RemoteTasks.DTOs;

	/// <summary>
	/// Both constructors use fixed messages. Only UnknownExternalException also has a constructor
	/// that wraps the cause as the inner exception.
	/// </summary>
	public class TaskModuleNotAvailableException : ServiceRequestFailedException
	{
		public TaskModuleNotAvailableException() : base("The requested task module cannot be found") { }
	}

	public class UnknownExternalException : ServiceRequestFailedException
	{
		public UnknownExternalException() : base("Unexpected error during the execution of external operations") { }
		public UnknownExternalException(Exception innerException) : base("Unexpected error during the execution of external operations", innerException) { }
	}
}
