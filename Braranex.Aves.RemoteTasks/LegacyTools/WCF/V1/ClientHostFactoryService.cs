namespace Braranex.Aves.RemoteTasks.LegacyTools.WCF.V1
{
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.ServiceModel.Description;
    using BraraNexSDK = Braranex.SDK.Net.WCF;
    using Braranex.SDK.CommonsUtils;
	using Braranex.Aves.RemoteTasks.LegacyTools.WCF.V1.Contracts;

    /// <summary>
    /// Keeps every channel factory it creates so that Dispose can abort them all; clients it
    /// returns stop working after Dispose.
    /// </summary>
    public class ClientHostFactoryService : IDisposable
	{
		#region Private members.
		private List<ChannelFactory<ILegacyToolsService>> channelFactories = new List<ChannelFactory<ILegacyToolsService>>();
		#endregion
		#region Public methods

		/// <summary>
        /// Crea un endpoint per le richieste dell'appicazione ArtAbal ad ARMA.
        /// Il processo di ARMA che si connette al canale cosi' creato è ART ma va
        /// istanziato come nel seguente esempio:
		/// <example>
		///	// Create the instance used by all the services
        ///	InstanceContext context = new InstanceContext(new LegacyToolsService(this));
		/// ILegacyToolsService legacyService = clientFactory.CreateLegacyToolsClient(context, _ParentProcessInfo);
		///	</example>
		/// </summary>		
		/// <param name="context"></param>
		/// <param name="parentProcessInfo"></param>
		/// <returns></returns>
		public ILegacyToolsService CreateLegacyToolsClient(InstanceContext context, LegacyToolParentProcessInfo parentProcessInfo)
		{
			// ArgumentException rather than ArgumentNullException is thrown here, so callers that
			// catch by type must expect it.
			if (parentProcessInfo == null)
			{
				throw new ArgumentException("The parameter 'parentProcessInfo' cannot be null");
			}
			if (!parentProcessInfo.ProcessIsAvailable)
			{
				throw new ArgumentException("The specified process must be available");
			}

			ILegacyToolsService ret = null;

			try
			{
				// 1.  Crea il canale Service Contract
				string serviceEndPointName = Constants.LEGACY_TOOLS_SERVICE_V1_ENDPOINT_PREFIX + parentProcessInfo.AvesConnectionID;

				// Named Pipe
				Binding binding = BraraNexSDK.BindingFactory.GetNamedPipeBinding(false);
                string serviceUri = PathsUtils.CombineUrl(Constants.LEGACY_TOOLS_SERVICE_V1_URI_PREFIX, parentProcessInfo.AvesConnectionID, Constants.LEGACY_TOOLS_SERVICE_V1_URI_SUFFIX);
                DuplexChannelFactory<ILegacyToolsService> channelFactory;
                ret = CreateDuplexHostClient<ILegacyToolsService>(serviceUri, serviceEndPointName, binding, context, out channelFactory);
                // The factory is stored only after the channel has been created, so a failed
                // creation leaves nothing to abort.
                this.channelFactories.Add(channelFactory);
			}
			catch (Exception)
			{
				ret = null;
			}

			return ret;
		}
		#endregion

		#region Private methods
		private static T CreateDuplexHostClient<T>(
			string serviceUri, 
			string endPointName, 
			Binding binding, 
			InstanceContext ctx,
			out DuplexChannelFactory<T> channelFactory)
		{
			// An empty trim set removes trailing whitespace; the next line then removes trailing
			// slashes, so a single "/" separates the endpoint name.
			serviceUri = serviceUri.TrimEnd(new char[] { });
			serviceUri = serviceUri.TrimEnd(new char[] { '/' });
			DuplexChannelFactory<T> factory = new DuplexChannelFactory<T>(ctx, binding, new EndpointAddress(serviceUri + "/" + endPointName));
			T ret = factory.CreateChannel();
			channelFactory = factory;
			return ret;
		}
		#endregion

		#region IDisposible
		/// <summary>
		/// Abort rather than Close: channels are torn down at once without waiting on the remote
		/// side, and every error is swallowed.
		/// </summary>
		public void Dispose()
		{
			try
			{
				foreach (ChannelFactory<ILegacyToolsService> factory in this.channelFactories)
				{
					if (factory != null)
					{
						factory.Abort();
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
	}
}
