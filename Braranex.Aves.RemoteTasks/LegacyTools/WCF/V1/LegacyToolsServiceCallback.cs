/*
 * Receives the duplex callback telling that Aves has processed a request and forwards the result
 * to the handler given at construction, wrapped in OnAvesHaveProcessedRequestArgs.
 */
namespace Braranex.Aves.RemoteTasks.LegacyTools.WCF.V1
{
	using System;
	using System.ServiceModel;
	using Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Results;
	using Braranex.Aves.RemoteTasks.LegacyTools.WCF.V1.Contracts;

	/// <summary>
	/// With UseSynchronizationContext false, WCF runs the callback on its own thread, so the
	/// handler must marshal to a UI thread itself.
	/// </summary>
	[CallbackBehavior(UseSynchronizationContext = false)]
    public class LegacyToolsServiceCallback : ILegacyToolsServiceCallback
	{
		/// <summary>
		/// Public field, so the handler can be replaced or cleared after construction.
		/// </summary>
		public EventHandler<OnAvesHaveProcessedRequestArgs> _OnAvesHaveProcessedRequestHandler;

		public LegacyToolsServiceCallback(EventHandler<OnAvesHaveProcessedRequestArgs> onAvesHaveProcessedRequestHandler)
		{
			_OnAvesHaveProcessedRequestHandler = onAvesHaveProcessedRequestHandler;
		}

		public void OnAvesHaveProcessedRequest(OnAvesHaveProcessedRequestResultDTO response)
		{
			if (this._OnAvesHaveProcessedRequestHandler != null)
			{
				// The sender is always passed as null.
				this._OnAvesHaveProcessedRequestHandler(null, new OnAvesHaveProcessedRequestArgs(response));
			}
		}

		#region Events arguments
		public class OnAvesHaveProcessedRequestArgs : EventArgs
		{
			#region Private members
			private OnAvesHaveProcessedRequestResultDTO _Result;
			#endregion

			#region Public Properties
			public OnAvesHaveProcessedRequestResultDTO Result
			{
				get { return _Result; }
			}
			#endregion

			#region Constructor
			public OnAvesHaveProcessedRequestArgs(OnAvesHaveProcessedRequestResultDTO result)
			{
				this._Result = result;
			}
			#endregion
		}
		#endregion
	}
}
