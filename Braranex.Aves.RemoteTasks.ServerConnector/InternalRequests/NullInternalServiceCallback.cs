/*
 * Implements IInternalRequestsServiceCallback with an empty handler, so any status-change
 * notification passed to it is discarded.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector.InternalRequests
{
	using Braranex.Aves.RemoteTasks.DTOs;
	using Braranex.Aves.RemoteTasks.DTOs.Results;

	using Braranex.Aves.RemoteTasks.WCF.Contracts;

	public class NullInternalServiceCallback : IInternalRequestsServiceCallback
	{
		#region IInternalRequestsServiceCallback Members

		public void OnTaskExecutionStatusChanged(OnTaskExecutionStatusChangedDTO response)
		{
			
		}

		#endregion
	}
}
