/*
 * Builds WCF bindings that all share one profile: ten-minute send and receive timeouts, a
 * one-minute open timeout, message and buffer limits raised to int.MaxValue, and StrongWildcard
 * host-name matching, so the host part of an address is ignored when matching requests. Each
 * method creates a fresh binding, so callers may change the result freely. Flags choose streaming
 * or transport security where a binding supports it, and ServiceHostFactory builds its hosts on
 * these bindings.
 */
using System;
using System.Net.Security;
using System.ServiceModel;
using System.Xml;

namespace Braranex.SDK.Net.WCF
{
    public static class BindingFactory
    {
        public static WebHttpBinding GetWebHttpBinding(Boolean enableSSL)
        {
            WebHttpBinding _webHttpBinding = new WebHttpBinding();
            _webHttpBinding.AllowCookies = false;
            _webHttpBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);
            _webHttpBinding.OpenTimeout = new TimeSpan(0, 1, 0);
            _webHttpBinding.SendTimeout = new TimeSpan(0, 10, 0);
            // int.MaxValue lifts the buffer and message caps to about 2 GB, so large payloads are
            // not rejected for their size.
            _webHttpBinding.MaxBufferSize = int.MaxValue;
            _webHttpBinding.MaxBufferPoolSize = int.MaxValue;
            _webHttpBinding.MaxReceivedMessageSize = int.MaxValue;
            _webHttpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;

            // With SSL the binding requires HTTPS transport but asks clients for no credentials.
            // Without it, the binding's default security stays in place.
            if (enableSSL)
            {
                _webHttpBinding.Security = new WebHttpSecurity();
                _webHttpBinding.Security.Mode = WebHttpSecurityMode.Transport;
                _webHttpBinding.Security.Transport = new HttpTransportSecurity();
                _webHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }

            return _webHttpBinding;
        }

        /// <summary>
        /// Same as GetBasicHttpBinding(false): buffered text messages.
        /// </summary>
        public static BasicHttpBinding GetBasicHttpBinding()
        {
            return GetBasicHttpBinding(false);
        }

        /// <summary>
        /// streamed switches to Streamed transfer with MTOM encoding, so large binary bodies travel
        /// as raw parts instead of being buffered and base64 encoded. Otherwise the binding keeps
        /// its default buffered text settings.
        /// </summary>
        public static BasicHttpBinding GetBasicHttpBinding(Boolean streamed)
        {
            BasicHttpBinding _basicHttpBinding = new BasicHttpBinding();
            _basicHttpBinding.AllowCookies = false;
            _basicHttpBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);
            _basicHttpBinding.OpenTimeout = new TimeSpan(0, 1, 0);
            _basicHttpBinding.SendTimeout = new TimeSpan(0, 10, 0);
            _basicHttpBinding.MaxBufferSize = int.MaxValue;
            _basicHttpBinding.MaxBufferPoolSize = int.MaxValue;
            _basicHttpBinding.MaxReceivedMessageSize = int.MaxValue;
            _basicHttpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            if (streamed)
            {
                _basicHttpBinding.TransferMode = TransferMode.Streamed;
                _basicHttpBinding.MessageEncoding = WSMessageEncoding.Mtom;
            }

            return _basicHttpBinding;
        }

        /// <summary>
        /// Keeps the binding's default security mode but requires no client credentials at message
        /// level, and is always buffered.
        /// </summary>
        public static WSHttpBinding GetWsHttpBinding()
        {
            //there is no need for streaming here
            return new WSHttpBinding()
            {
                AllowCookies = false,
                ReceiveTimeout = new TimeSpan(0, 10, 0),
                OpenTimeout = new TimeSpan(0, 1, 0),
                SendTimeout = new TimeSpan(0, 10, 0),
                MaxBufferPoolSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,
                Security =
                {
                    Message = {ClientCredentialType = MessageCredentialType.None}
                }
            };
        }

        /// <summary>
        /// Turns security off completely, so duplex messages travel unsigned and unencrypted. The
        /// message credential setting then has no effect.
        /// </summary>
        public static WSDualHttpBinding GetWsDualHttpBinding()
        {
            //there is no need for streaming here
            return new WSDualHttpBinding()
            {
                ReceiveTimeout     = new TimeSpan(0, 10, 0),
                OpenTimeout    = new TimeSpan(0, 1, 0),
                SendTimeout    = new TimeSpan(0, 10, 0),
                MaxBufferPoolSize    = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue, 
                HostNameComparisonMode = HostNameComparisonMode.StrongWildcard,

                Security =
                {
                    Mode = WSDualHttpSecurityMode.None,
                    Message =
                    {ClientCredentialType = MessageCredentialType.None}
                }

            };

        }

        /// <summary>
        /// Shorthand for a buffered, fully unsecured TCP binding.
        /// </summary>
        public static NetTcpBinding GetTcpBinding()
        {
            return GetTcpBinding(false, null);
        }

        /// <summary>
        /// When customSecurity is given, it replaces the whole security object. When it is null,
        /// the mode, transport protection and client credentials are all set to None, giving an
        /// unsecured TCP channel. Reader quotas are raised to their maximum only in this binding,
        /// so large arrays, long strings and deep XML also pass.
        /// </summary>
        public static NetTcpBinding GetTcpBinding(Boolean streamed, NetTcpSecurity customSecurity)
        {
            NetTcpBinding _netTcpBinding = new NetTcpBinding();
            _netTcpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            _netTcpBinding.MaxBufferSize = int.MaxValue;
            _netTcpBinding.MaxBufferPoolSize = int.MaxValue;
            _netTcpBinding.MaxReceivedMessageSize = int.MaxValue;
            _netTcpBinding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            _netTcpBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);
            _netTcpBinding.OpenTimeout = new TimeSpan(0, 1, 0);
            _netTcpBinding.SendTimeout = new TimeSpan(0, 10, 0);

            if (customSecurity == null)
            {
                _netTcpBinding.Security.Message.ClientCredentialType = MessageCredentialType.None;
                _netTcpBinding.Security.Transport.ProtectionLevel = ProtectionLevel.None;
                _netTcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                _netTcpBinding.Security.Mode = SecurityMode.None;
            }
            else _netTcpBinding.Security = customSecurity;


            // Buffered is set explicitly in the else branch, so the result never depends on the
            // binding's default transfer mode.
            if (streamed)
            {
                _netTcpBinding.TransferMode = System.ServiceModel.TransferMode.Streamed;

            }
            else
            {
                _netTcpBinding.TransferMode = System.ServiceModel.TransferMode.Buffered;
            }
            

            
            return _netTcpBinding;
        }

        /// <summary>
        /// Only the transfer mode varies; security stays at the named pipe binding's default.
        /// </summary>
        public static NetNamedPipeBinding GetNamedPipeBinding(Boolean streamed)
        {
            NetNamedPipeBinding _netNamedPipeBinding = new NetNamedPipeBinding();
            _netNamedPipeBinding.ReceiveTimeout = new TimeSpan(0, 10, 0);
            _netNamedPipeBinding.OpenTimeout = new TimeSpan(0, 1, 0);
            _netNamedPipeBinding.SendTimeout = new TimeSpan(0, 10, 0);
            _netNamedPipeBinding.MaxBufferSize = int.MaxValue;
            _netNamedPipeBinding.MaxBufferPoolSize = int.MaxValue;
            _netNamedPipeBinding.MaxReceivedMessageSize = int.MaxValue;
            _netNamedPipeBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
            if (streamed)
            {
                _netNamedPipeBinding.TransferMode = TransferMode.Streamed;
            }

            return _netNamedPipeBinding;
        }
    }
}
