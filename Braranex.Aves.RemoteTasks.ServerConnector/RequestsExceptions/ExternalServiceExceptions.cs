/*
 * Defines five exception types that derive from ServiceRequestFailedException, each passing a
 * fixed message to the base constructor.
 */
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
		/// <summary>
		/// Uses the same fixed message as the parameterless constructor and also hands the given
		/// exception to the base constructor, so the original cause travels with it.
		/// </summary>
		public UnknownExternalException(Exception innerException) : base("Unexpected error during the execution of external operations", innerException) { }
	}

	public class UnknownServiceRequestException : ServiceRequestFailedException
	{
		/// <summary>
		/// One type covers both a missing result and an unexpected one, so the message cannot tell
		/// them apart.
		/// </summary>
		public UnknownServiceRequestException() : base("The service gave no result or an unexpected one") { }
	}

	public class InvalidAuthenticationTokenException : ServiceRequestFailedException
	{
		public InvalidAuthenticationTokenException() : base("The authentication token is not valid") { }
	}

	public class InvalidCredentialsException : ServiceRequestFailedException
	{
		/// <summary>
		/// The message does not say whether the username or the password was wrong.
		/// </summary>
		public InvalidCredentialsException() : base("The username or the password is not valid") { }
	}
}
