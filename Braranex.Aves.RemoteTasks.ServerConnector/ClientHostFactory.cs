/*
 * Builds WCF client channels to the remote-tasks services from a settings object. Each public
 * method chooses a binding by transport: TCP or named pipe for the internal services, depending on
 * whether a self-hosting ID is given, and TCP or HTTP for the external ones, by the URI scheme. It
 * then overwrites the binding's send and receive timeouts with the settings' values and passes the
 * binding to one of two private helpers. Duplex clients get the settings' InstanceContext for
 * callbacks, while streaming clients get a plain channel. BindingFactory keeps the shared
 * defaults: maximum message sizes, no pooled buffers and one-minute open timeouts.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using Braranex.Aves.RemoteTasks.WCF.Contracts;

namespace Braranex.Aves.RemoteTasks.ServerConnector
{
    public static class ClientHostFactory
    {
        #region Public Methods

        /// <summary>
        /// A null, empty or whitespace selfHostingID selects TCP, and any other value selects a
        /// named pipe. The ID does nothing else here, because the address always comes from
        /// settings.ServiceUri.
        /// </summary>
        public static IInternalRequestsServiceWithCallback CreateInternalRequestsClient(ClientHostFactorySettings settings, String selfHostingID)
        {
            if (settings == null) { throw new ArgumentException("The parameter 'settings' cannot be null"); }

            Binding tmpBinding;
            if (String.IsNullOrWhiteSpace(selfHostingID))
            {
                tmpBinding = BindingFactory.GetTcpBinding();
                // The factory's 10-minute send and receive defaults are replaced by the settings'
                // values, but OpenTimeout keeps its one-minute default.
                tmpBinding.SendTimeout = settings.SendTimeout;
                tmpBinding.ReceiveTimeout = settings.ReceiveTimeout;
            }
            else
            {
                tmpBinding = BindingFactory.GetNamedPipeBinding();
                tmpBinding.SendTimeout = settings.SendTimeout;
                tmpBinding.ReceiveTimeout = settings.ReceiveTimeout;
            }

            return CreateDuplexHostClient<IInternalRequestsServiceWithCallback>(settings.ServiceUri, tmpBinding, settings.Context);
        }

        /// <summary>
        /// Uses StreamingServiceUri instead of ServiceUri and a non-duplex factory, so this channel
        /// carries no callbacks.
        /// </summary>
        public static IInternalStreamingRequestsService CreateInternalStreamingRequestsClient(ClientHostFactorySettings settings, String selfHostingID)
        {
            if (settings == null) { throw new ArgumentException("The parameter 'settings' cannot be null"); }

            Binding tmpBinding;
            if (String.IsNullOrWhiteSpace(selfHostingID))
            {
                // Passing true with null security gives a streamed TCP binding with security mode
                // None.
                tmpBinding = BindingFactory.GetTcpBinding(true, null);
                tmpBinding.SendTimeout = settings.SendTimeout;
                tmpBinding.ReceiveTimeout = settings.ReceiveTimeout;
            }
            else
            {
                tmpBinding = BindingFactory.GetNamedPipeBinding(true);
                tmpBinding.SendTimeout = settings.SendTimeout;
                tmpBinding.ReceiveTimeout = settings.ReceiveTimeout;
            }

            return CreateHostClient<IInternalStreamingRequestsService>(settings.StreamingServiceUri, tmpBinding);
        }

        public static IExternalRequestsService CreateExternalServiceClient(ClientHostFactorySettings settings)
        {
            if (settings == null) { throw new ArgumentException("The parameter 'settings' cannot be null"); }
            if (settings.ServiceUri == null) { throw new ArgumentException("The parameter 'settings.ServiceUri' cannot be null or empty"); }

            Binding tmpBinding;
            if (settings.ServiceUri.StartsWith("net.tcp://", StringComparison.OrdinalIgnoreCase))
            {
                tmpBinding = BindingFactory.GetTcpBinding();
                tmpBinding.SendTimeout = settings.SendTimeout;
                tmpBinding.ReceiveTimeout = settings.ReceiveTimeout;
            }
            else if (settings.ServiceUri.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                // WSDualHttpBinding carries duplex contracts over HTTP, so callbacks still arrive
                // through settings.Context.
                tmpBinding = BindingFactory.GetWsDualHttpBinding();
                tmpBinding.SendTimeout = settings.SendTimeout;
                tmpBinding.ReceiveTimeout = settings.ReceiveTimeout;
            }
            else
            {
                throw new Exception("Unsupported hosting protocol for ART External Service");
            }

            return CreateDuplexHostClient<IExternalRequestsService>(settings.ServiceUri, tmpBinding, settings.Context);
        }

        public static IExternalStreamingRequestsService CreateExternalStreamingServiceClient(ClientHostFactorySettings settings)
        {
            if (settings == null) { throw new ArgumentException("The parameter 'settings' cannot be null"); }
            if (settings.StreamingServiceUri == null) { throw new ArgumentException("The parameter 'settings.ServiceUri' cannot be null or empty"); }

            Binding tmpBinding;
            if (settings.StreamingServiceUri.StartsWith("net.tcp://", StringComparison.OrdinalIgnoreCase))
            {
                tmpBinding = BindingFactory.GetTcpBinding(true, null);
                tmpBinding.SendTimeout = settings.SendTimeout;
                tmpBinding.ReceiveTimeout = settings.ReceiveTimeout;
                // The TCP branch returns here, and the HTTP branch reaches the same call after the
                // if chain.
                return CreateHostClient<IExternalStreamingRequestsService>(settings.StreamingServiceUri, tmpBinding);
            }
            else if (settings.StreamingServiceUri.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                // Streamed transfer with MTOM encoding over basic HTTP, the binding's security
                // left at its defaults.
                tmpBinding = BindingFactory.GetBasicHttpBinding(true);
                tmpBinding.SendTimeout = settings.SendTimeout;
                tmpBinding.ReceiveTimeout = settings.ReceiveTimeout;
            }
            else
            {
                throw new Exception("Unsupported hosting protocol for ART External Service");
            }

            return CreateHostClient<IExternalStreamingRequestsService>(settings.StreamingServiceUri, tmpBinding);
        }

        #endregion

        #region Internal Methods

        static T CreateHostClient<T>(String serviceUri, Binding binding)
        {
            serviceUri = serviceUri.TrimEnd().TrimEnd('/');
            ChannelFactory<T> factory = new ChannelFactory<T>(binding, new EndpointAddress(serviceUri));
            return factory.CreateChannel();
        }

        /// <summary>
        /// Uses the same URI trimming as CreateHostClient. The InstanceContext passed in is the
        /// object that receives the service's callbacks on this channel.
        /// </summary>
        static T CreateDuplexHostClient<T>(String serviceUri, Binding binding, InstanceContext ctx)
        {
            serviceUri = serviceUri.TrimEnd().TrimEnd('/');
            DuplexChannelFactory<T> factory = new DuplexChannelFactory<T>(ctx, binding, new EndpointAddress(serviceUri));
            return factory.CreateChannel();
        }

        #endregion

        #region Internal classes

        /// <summary>
        /// Each call returns a new binding instance, so callers can change its timeouts without
        /// affecting other clients.
        /// </summary>
        static class BindingFactory
        {
            public static BasicHttpBinding GetBasicHttpBinding(bool streamed)
            {
                var tmpBinding = new BasicHttpBinding();

                tmpBinding.AllowCookies = false;
                tmpBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);
                tmpBinding.OpenTimeout = new TimeSpan(0, 1, 0);
                tmpBinding.SendTimeout = new TimeSpan(0, 10, 0);
                // MaxBufferSize and MaxReceivedMessageSize are both Int32.MaxValue. In buffered
                // mode WCF requires the two to be equal.
                tmpBinding.MaxBufferSize = Int32.MaxValue;
                // A pool size of zero means message buffers are allocated per message instead of
                // being pooled.
                tmpBinding.MaxBufferPoolSize = 0;
                tmpBinding.MaxReceivedMessageSize = Int32.MaxValue;

                tmpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;

                if (streamed)
                {
                    tmpBinding.TransferMode = TransferMode.Streamed;
                    // MTOM sends binary content as raw attachments instead of base64 text, which
                    // suits streamed payloads.
                    tmpBinding.MessageEncoding = WSMessageEncoding.Mtom;
                }

                return tmpBinding;
            }

            public static WSDualHttpBinding GetWsDualHttpBinding()
            {
                var tmpBinding = new WSDualHttpBinding();

                tmpBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);
                tmpBinding.OpenTimeout = new TimeSpan(0, 1, 0);
                tmpBinding.SendTimeout = new TimeSpan(0, 10, 0);

                tmpBinding.MaxBufferPoolSize = 0;
                tmpBinding.MaxReceivedMessageSize = Int32.MaxValue;

                tmpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;

                //Security configuration.
                tmpBinding.Security.Mode = WSDualHttpSecurityMode.None;
                // With mode None and no message credentials, the dual HTTP channel carries no
                // security.
                tmpBinding.Security.Message.ClientCredentialType = MessageCredentialType.None;

                return tmpBinding;
            }

            public static NetTcpBinding GetTcpBinding()
            {
                return GetTcpBinding(false, null);
            }

            public static NetTcpBinding GetTcpBinding(bool streamed, NetTcpSecurity customSecurity)
            {
                var tmpBinding = new NetTcpBinding();

                tmpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;

                tmpBinding.MaxBufferSize = Int32.MaxValue;
                tmpBinding.MaxBufferPoolSize = 0;
                tmpBinding.MaxReceivedMessageSize = Int32.MaxValue;
                // Only the TCP binding lifts the XML reader quotas to their maximum, so large
                // strings, arrays and deep documents are not rejected on read.
                tmpBinding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;

                tmpBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);
                tmpBinding.OpenTimeout = new TimeSpan(0, 1, 0);
                tmpBinding.SendTimeout = new TimeSpan(0, 10, 0);

                // A null customSecurity turns off both transport and message security. A supplied
                // NetTcpSecurity replaces the whole Security object, which keeps all of its
                // settings. Every caller in this class passes null.
                if (customSecurity == null)
                {
                    //Security similar to HTTP
                    //Ref to: msdn.microsoft.com/en-us/library/orm-9780596521066-01-02.aspx
                    tmpBinding.Security.Message.ClientCredentialType = MessageCredentialType.None;
                    tmpBinding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.None;
                    tmpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                    tmpBinding.Security.Mode = SecurityMode.None;
                }
                else
                {
                    tmpBinding.Security = customSecurity;
                }

                if (streamed)
                {
                    tmpBinding.TransferMode = TransferMode.Streamed;
                }
                else
                {
                    // Buffered is set explicitly, so the non-streamed internal and external
                    // clients get buffered TCP.
                    tmpBinding.TransferMode = TransferMode.Buffered;
                }

                return tmpBinding;
            }

            /// <summary>
            /// Leaving streamed false keeps the binding's buffered transfer mode. Security is not
            /// touched, so NetNamedPipeBinding's own defaults apply.
            /// </summary>
            public static NetNamedPipeBinding GetNamedPipeBinding(bool streamed = false)
            {
                var tmpBinding = new NetNamedPipeBinding();

                tmpBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);
                tmpBinding.OpenTimeout = new TimeSpan(0, 1, 0);
                tmpBinding.SendTimeout = new TimeSpan(0, 10, 0);

                tmpBinding.MaxBufferSize = Int32.MaxValue;
                tmpBinding.MaxBufferPoolSize = 0;
                tmpBinding.MaxReceivedMessageSize = Int32.MaxValue;

                tmpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;

                if (streamed)
                {
                    tmpBinding.TransferMode = TransferMode.Streamed;
                }

                return tmpBinding;
            }
        }

        #endregion
    }
}
