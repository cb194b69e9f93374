/*
 * Creates WCF client channels for a service contract over BasicHttp, WebHttp or NetTcp bindings.
 * Each method checks its arguments, normalises the service address and builds a ChannelFactory for
 * that binding and address. It then copies any user name and password onto the factory's
 * credentials and returns a new channel. The HTTP variants first write the ProxySettings into the
 * given binding.
 */
using System;
using System.Net;
using System.ServiceModel;

namespace Braranex.SDK.Net.WCF
{
    public static class ClientProxyFactory
    {
        /// <summary>
        /// The ChannelFactory is not kept; the returned channel is the only handle, and the caller
        /// owns opening and closing it.
        /// </summary>
        public static SERVICE_CONTRACT CreateNewBasicHttpClient<SERVICE_CONTRACT>(String serviceUri, BasicHttpBinding binding, ProxySettings proxy)
        {
            if (serviceUri.IsEmpty()) throw new ArgumentNullException("The serviceUri 'settings' cannot be null or empty");
            if (binding == null) throw new ArgumentNullException("The binding 'settings' cannot be null");

            //in case we have proxy settings we overrides binding settings
            if (proxy != null)
            {
                // This changes the binding object passed in, so any client built later from the
                // same instance inherits these proxy values. An empty address becomes null instead
                // of an invalid Uri.
                binding.BypassProxyOnLocal = proxy.BypassProxyOnLocal;
                binding.ProxyAddress = String.IsNullOrEmpty(proxy.ProxyAddress) ? null : new Uri(proxy.ProxyAddress);
                binding.UseDefaultWebProxy = proxy.UseDefaultWebProxy;
            }

            serviceUri = serviceUri.TrimEnd().TrimEnd('/');

            ChannelFactory<SERVICE_CONTRACT> _channelFactory = new ChannelFactory<SERVICE_CONTRACT>(binding, new EndpointAddress(serviceUri));


            // Applied as the channel's user name client credential. Only the user name and
            // password are copied; the domain is dropped.
            if (proxy != null && proxy.Credentials != null)
            {
                _channelFactory.Credentials.UserName.UserName = proxy.Credentials.UserName;
                _channelFactory.Credentials.UserName.Password = proxy.Credentials.Password;
            }

            return _channelFactory.CreateChannel();
            
        }

        /// <summary>
        /// Same steps as the BasicHttp variant, applied to a WebHttpBinding.
        /// </summary>
        public static SERVICE_CONTRACT CreateNewWebHttpClient<SERVICE_CONTRACT>(String serviceUri, WebHttpBinding binding, ProxySettings proxy)
        {
            if (serviceUri.IsEmpty()) throw new ArgumentNullException("The serviceUri 'settings' cannot be null or empty");
            if (binding == null) throw new ArgumentNullException("The binding 'settings' cannot be null");

            //in case we have proxy settings we overrides binding settings
            if (proxy != null)
            {
                binding.BypassProxyOnLocal = proxy.BypassProxyOnLocal;
                binding.ProxyAddress = String.IsNullOrEmpty(proxy.ProxyAddress) ? null : new Uri(proxy.ProxyAddress);
                binding.UseDefaultWebProxy = proxy.UseDefaultWebProxy;
            }

            serviceUri = serviceUri.TrimEnd().TrimEnd('/');

            ChannelFactory<SERVICE_CONTRACT> _channelFactory = new ChannelFactory<SERVICE_CONTRACT>(binding, new EndpointAddress(serviceUri));


            if (proxy != null && proxy.Credentials != null)
            {
                _channelFactory.Credentials.UserName.UserName = proxy.Credentials.UserName;
                _channelFactory.Credentials.UserName.Password = proxy.Credentials.Password;
            }

            return _channelFactory.CreateChannel();
            
        }

        /// <summary>
        /// TCP has no proxy step, so the credentials are passed in directly and copied the same
        /// way.
        /// </summary>
        public static SERVICE_CONTRACT CreateNewTcpClient<SERVICE_CONTRACT>(String serviceUri, NetTcpBinding binding, NetworkCredential credentials)
        {
            if (serviceUri.IsEmpty()) throw new ArgumentNullException("The serviceUri 'settings' cannot be null or empty");
            if (binding == null) throw new ArgumentNullException("The binding 'settings' cannot be null");
            
            serviceUri = serviceUri.TrimEnd().TrimEnd('/');

            ChannelFactory<SERVICE_CONTRACT> _channelFactory = new ChannelFactory<SERVICE_CONTRACT>(binding, new EndpointAddress(serviceUri));

            if (credentials != null)
            {
                _channelFactory.Credentials.UserName.UserName = credentials.UserName;
                _channelFactory.Credentials.UserName.Password = credentials.Password;
            }

            return _channelFactory.CreateChannel();

        }

    }

}
