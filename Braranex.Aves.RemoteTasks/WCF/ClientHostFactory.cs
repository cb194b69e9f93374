/*
 * Builds WCF client proxies for the internal and external request services, each in a
 * request-reply form and a streaming form. Every public method checks the settings, picks a
 * binding from selfHostingID (internal) or from the URI scheme (external), and copies the send and
 * receive timeouts onto it. It then passes the address to one of two private helpers.
 * Request-reply clients go through the duplex helper with settings.Context as the callback
 * instance, and streaming clients go through the plain channel factory. Nothing is kept between
 * calls: each call builds a new factory and channel.
 */
namespace Braranex.Aves.RemoteTasks.WCF
{
	using System;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.ServiceModel.Description;
    using BraraNexNet = Braranex.SDK.Net;
    using BraraNexSDK = Braranex.SDK.Net.WCF;
	using Braranex.Aves.RemoteTasks.WCF.Contracts;

	public static class ClientHostFactory
	{
		#region Public static methods.
		/// <summary>
		/// An empty or whitespace selfHostingID selects TCP, otherwise a named pipe; the address
		/// itself always comes from settings.ServiceUri, so it must match the chosen transport.
		/// </summary>
		public static IInternalRequestsServiceWithCallback CreateInternalRequestsClient(ClientHostFactorySettings settings, string selfHostingID)
		{
			if (settings == null)
			{
				throw new ArgumentException("The parameter 'settings' cannot be null");
			}

			Binding reqBinding;
			if (string.IsNullOrWhiteSpace(selfHostingID))
			{
				// The false argument asks for the non-streaming variant, which the request-reply
				// contract uses.
				reqBinding = BraraNexSDK.BindingFactory.GetTcpBinding(false, null);
				reqBinding.SendTimeout = settings.SendTimeout;
				reqBinding.ReceiveTimeout = settings.ReceiveTimeout;
			}
			else
			{
				reqBinding = BraraNexSDK.BindingFactory.GetNamedPipeBinding(false);
				reqBinding.SendTimeout = settings.SendTimeout;
				reqBinding.ReceiveTimeout = settings.ReceiveTimeout;
			}

			// The address comes from ServiceUri, and settings.Context becomes the instance that
			// receives the service's callbacks.
			return CreateDuplexHostClient<IInternalRequestsServiceWithCallback>(settings.ServiceUri, reqBinding, settings.Context);
		}

		public static IInternalStreamingRequestsService CreateInternalStreamingRequestsClient(ClientHostFactorySettings settings, string selfHostingID)
		{
			if (settings == null)
			{
				throw new ArgumentException("The parameter 'settings' cannot be null");
			}

			Binding reqBinding;
			// The transport choice follows the same rule as the request-reply client, so the
			// streaming address must also match it.
			if (string.IsNullOrWhiteSpace(selfHostingID))
			{
				// The true argument requests the streaming variant of the binding, matching the
				// streamed service contract.
				reqBinding = BraraNexSDK.BindingFactory.GetTcpBinding(true, null);
				reqBinding.SendTimeout = settings.SendTimeout;
				reqBinding.ReceiveTimeout = settings.ReceiveTimeout;
			}
			else
			{
				reqBinding = BraraNexSDK.BindingFactory.GetNamedPipeBinding(true);
				reqBinding.SendTimeout = settings.SendTimeout;
				reqBinding.ReceiveTimeout = settings.ReceiveTimeout;
			}

			// Uses StreamingServiceUri rather than ServiceUri and the non-duplex helper. Neither
			// URI is null-checked in the internal methods, so a null one throws inside the
			// helper's TrimEnd.
			return CreateHostClient<IInternalStreamingRequestsService>(settings.StreamingServiceUri, reqBinding);
		}		

		public static IExternalRequestsService CreateExternalServiceClient(ClientHostFactorySettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentException("The parameter 'settings' cannot be null");
			}

			// Only null is rejected; an empty string passes this check and fails on the protocol
			// test below as unsupported.
			if (settings.ServiceUri == null)
			{
				throw new ArgumentException("The parameter 'settings.ServiceUri' cannot be null or empty");
			}

			Binding reqBinding;
			// The binding is picked from the scheme: net.tcp gives TCP and http gives dual HTTP;
			// https and net.pipe are rejected.
			if (settings.ServiceUri.StartsWith("net.tcp://", StringComparison.OrdinalIgnoreCase))
			{
				reqBinding = BraraNexSDK.BindingFactory.GetTcpBinding();
				reqBinding.SendTimeout = settings.SendTimeout;
				reqBinding.ReceiveTimeout = settings.ReceiveTimeout;
			}
			else if (settings.ServiceUri.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
			{
				reqBinding = BraraNexSDK.BindingFactory.GetWsDualHttpBinding();
				reqBinding.SendTimeout = settings.SendTimeout;
				reqBinding.ReceiveTimeout = settings.ReceiveTimeout;
			}
			else
			{
				throw new Exception("Unsupported hosting protocol for ART External Service");
			}

			return CreateDuplexHostClient<IExternalRequestsService>(settings.ServiceUri, reqBinding, settings.Context);
		}

		/// <summary>
		/// Streaming clients are not duplex, so no callback context is used.
		/// </summary>
		public static IExternalStreamingRequestsService CreateExternalStreamingServiceClient(ClientHostFactorySettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentException("The parameter 'settings' cannot be null");
			}

			if (settings.StreamingServiceUri == null)
			{
				throw new ArgumentException("The parameter 'settings.ServiceUri' cannot be null or empty");
			}

			Binding reqBinding;
			if (settings.StreamingServiceUri.StartsWith("net.tcp://", StringComparison.OrdinalIgnoreCase))
			{
				reqBinding = BraraNexSDK.BindingFactory.GetTcpBinding(true, null);
				reqBinding.SendTimeout = settings.SendTimeout;
				reqBinding.ReceiveTimeout = settings.ReceiveTimeout;				
                // The TCP branch returns here, while the HTTP branch falls through to the
                // identical call after the if chain.
                return CreateHostClient<IExternalStreamingRequestsService>(settings.StreamingServiceUri, reqBinding);
			}
			else if (settings.StreamingServiceUri.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
			{
				// This is a streaming basic HTTP binding rather than the dual HTTP binding the
				// request-reply external client uses, since the streaming contract needs no
				// callback.
				reqBinding = BraraNexSDK.BindingFactory.GetBasicHttpBinding(true);
				reqBinding.SendTimeout = settings.SendTimeout;
				reqBinding.ReceiveTimeout = settings.ReceiveTimeout;
			}
			else
			{
				throw new Exception("Unsupported hosting protocol for ART External Service");
			}
            return CreateHostClient<IExternalStreamingRequestsService>(settings.StreamingServiceUri, reqBinding);
		}
		#endregion

		#region Private static methods
		private static T CreateHostClient<T>(string serviceUri, Binding binding)
		{
			serviceUri = serviceUri.TrimEnd(new char[] { });
			serviceUri = serviceUri.TrimEnd(new char[] { '/' });
			// The factory is not kept anywhere, so it cannot be closed apart from the channel.
			ChannelFactory<T> factory = new ChannelFactory<T>(binding, new EndpointAddress(serviceUri));
			return factory.CreateChannel();
		}

		/// <summary>
		/// The address is trimmed the same way as in CreateHostClient. The returned channel sends
		/// its callbacks to ctx.
		/// </summary>
		private static T CreateDuplexHostClient<T>(string serviceUri, Binding binding, InstanceContext ctx)
		{
			serviceUri = serviceUri.TrimEnd(new char[] { });
			serviceUri = serviceUri.TrimEnd(new char[] { '/' });			
			DuplexChannelFactory<T> factory = new DuplexChannelFactory<T>(ctx, binding, new EndpointAddress(serviceUri));
			return factory.CreateChannel();
		}
		#endregion
	}
}
