/*
 * Builds WCF ServiceHost instances for a service type and one contract interface. CreateNew does
 * the work from a ServiceHostCreationSettings: it uses the metadata URI as the host's base address
 * and adds every endpoint with its binding and behaviors. It publishes metadata over HTTP GET when
 * some endpoint is HTTP, can turn on exception details, and can open the host. Each GetNewAs
 * method fills a settings object with one endpoint whose binding comes from BindingFactory, then
 * passes it to CreateNew.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Braranex.SDK.Net.WCF
{
    public static class ServiceHostFactory
    {
        /// <summary>
        /// settings and settings.Endpoints must both be set, since both are dereferenced. The
        /// returned host belongs to the caller, whether or not it was opened here.
        /// </summary>
        public static ServiceHost CreateNew<SERVICE_INTERFACE>(Type serviceType, ServiceHostCreationSettings settings)
        {
            Boolean _httpSchema = false;
            
            ServiceHost _serviceHost;
            if (settings.MetadataServiceUri == null)
            {
                    _serviceHost = new ServiceHost(serviceType);
            }
            else
            {
                    // The metadata URI doubles as the host's base address, which relative endpoint
                    // addresses resolve against.
                    _serviceHost = new ServiceHost(serviceType, settings.MetadataServiceUri);
            }

            foreach (EndpointsCollection.EndPointSettings endpointSettings in settings.Endpoints)
            {
                // A missing endpoint URI becomes an empty address, which places that endpoint at
                // the base address itself.
                ServiceEndpoint _endpoint = _serviceHost.AddServiceEndpoint(typeof(SERVICE_INTERFACE), endpointSettings.EndpointBinding,
                                                                           endpointSettings.EndpointUri == null ? String.Empty : endpointSettings.EndpointUri.AbsoluteUri);
                _endpoint.Name = endpointSettings.EndpointName;
                // StartsWith("http") matches both http and https endpoints, so one endpoint of
                // either kind is enough to allow metadata publishing.
                if (endpointSettings.EndpointUri != null && endpointSettings.EndpointUri.AbsoluteUri.StartsWith("http", StringComparison.CurrentCultureIgnoreCase)) _httpSchema = true;

                if (endpointSettings.EndpointBehaviors != null)
                {
                    foreach (IEndpointBehavior endpointBehavior in endpointSettings.EndpointBehaviors)
                    {
                        _endpoint.Behaviors.Add(endpointBehavior);
                    }
                }
            }

            // Metadata needs both an HTTP-style endpoint and a metadata URI. A host with only TCP
            // or named-pipe endpoints gets none, even with a URI set.
            if (_httpSchema && settings.MetadataServiceUri != null)
            {
                 //adding the metadata
                ServiceMetadataBehavior serviceBehavior = new ServiceMetadataBehavior();
                // The metadata URI's own scheme picks the GET mode: "http" enables HttpGet at that
                // address, "https" enables HttpsGet, and anything else, such as net.tcp, throws.
                // The host has already been built at that point but is never opened.
                switch (settings.MetadataServiceUri.Scheme.ToLower())
                {
                    case "http":
                        serviceBehavior.HttpGetEnabled = true;
                        serviceBehavior.HttpGetUrl = settings.MetadataServiceUri;
                        break;
                    case "https":
                        serviceBehavior.HttpsGetEnabled = true;
                        serviceBehavior.HttpsGetUrl = settings.MetadataServiceUri;
                        break;
                    default:
                        throw new ArgumentException("Metadata uri schema not supported");
                }

                _serviceHost.Description.Behaviors.Add(serviceBehavior);
            }

            if (settings.EnableDebugging)
            {
                // Only a ServiceDebugBehavior already present in the description is changed; none
                // is added here.
                ServiceDebugBehavior _serviceDebugBehavior = _serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>();
                if (_serviceDebugBehavior != null)
                    _serviceDebugBehavior.IncludeExceptionDetailInFaults = true;

            }

            // Opening is left to the caller unless requested, so more behaviors can still be added
            // before Open.
            if (settings.OpenAfterCreation) _serviceHost.Open();
            
            return _serviceHost;

        }

        /// <summary>
        /// No metadata URI is set, so the host has no base address and no metadata endpoint.
        /// serviceUri must be an absolute URI, or the Uri constructor throws.
        /// </summary>
        public static ServiceHost GetNewAsTcpService<SERVICE_INTERFACE>(Type serviceType, String serviceUri, String endpointName, bool streamed, bool enableDebugging, bool openAfterCreation)
        {
            ServiceHostCreationSettings _serviceHostCreationSettings = new ServiceHostCreationSettings();
            _serviceHostCreationSettings.OpenAfterCreation = openAfterCreation;
            _serviceHostCreationSettings.Endpoints = new EndpointsCollection();
            _serviceHostCreationSettings.Endpoints.AddEndpoint(new Uri(serviceUri), endpointName, BindingFactory.GetTcpBinding(streamed, null));
            _serviceHostCreationSettings.EnableDebugging = enableDebugging;

            return CreateNew<SERVICE_INTERFACE>(serviceType, _serviceHostCreationSettings);
        }

        public static ServiceHost GetNewAsBasicHttpService<SERVICE_INTERFACE>(Type serviceType, String serviceUri, String endpointName, String metadataServiceUri, bool streamed, bool enableDebugging, bool openAfterCreation)
        {
            ServiceHostCreationSettings _serviceHostCreationSettings = new ServiceHostCreationSettings();
            _serviceHostCreationSettings.OpenAfterCreation = openAfterCreation;
            _serviceHostCreationSettings.Endpoints = new EndpointsCollection();
            _serviceHostCreationSettings.Endpoints.AddEndpoint(new Uri(serviceUri), endpointName, BindingFactory.GetBasicHttpBinding(streamed));
            _serviceHostCreationSettings.MetadataServiceUri = new Uri(metadataServiceUri);
            _serviceHostCreationSettings.EnableDebugging = enableDebugging;

            return CreateNew<SERVICE_INTERFACE>(serviceType, _serviceHostCreationSettings);
        }

        public static ServiceHost GetNewAsWebHttpService<SERVICE_INTERFACE>(Type serviceType, String serviceUri, String endpointName, String metadataServiceUri, bool enableDebugging, bool openAfterCreation)
        {
            Boolean _enableSSL = false;
            
            Uri uri = new Uri(serviceUri);
            // An https service address selects the transport-secured WebHttpBinding; any other
            // scheme gets the plain one.
            if (uri.Scheme.ToLower() == "https")
            {
                _enableSSL = true;
            }

            ServiceHostCreationSettings _serviceHostCreationSettings = new ServiceHostCreationSettings();
            _serviceHostCreationSettings.OpenAfterCreation = openAfterCreation;
            _serviceHostCreationSettings.Endpoints = new EndpointsCollection();
            
            List<IEndpointBehavior> _endpointBehaviors = new List<IEndpointBehavior>();
            // WebHttpBehavior is attached to the endpoint so that calls are dispatched as plain
            // HTTP web requests instead of SOAP messages.
            WebHttpBehavior _webHttpBehavior = new WebHttpBehavior();
            _endpointBehaviors.Add(_webHttpBehavior);
            _serviceHostCreationSettings.Endpoints.AddEndpoint(new Uri(serviceUri), endpointName, 
                                                              BindingFactory.GetWebHttpBinding(_enableSSL),
                                                              _endpointBehaviors.ToArray());
            _serviceHostCreationSettings.MetadataServiceUri = new Uri(metadataServiceUri);
            _serviceHostCreationSettings.EnableDebugging = enableDebugging;

            return CreateNew<SERVICE_INTERFACE>(serviceType, _serviceHostCreationSettings);

        }

        public static ServiceHost GetNewAsWsDualHttpService<SERVICE_INTERFACE>(Type serviceType, String serviceUri, String endpointName, String metadataServiceUri, bool enableDebugging, bool openAfterCreation)
        {
            ServiceHostCreationSettings _serviceHostCreationSettings = new ServiceHostCreationSettings();
            _serviceHostCreationSettings.OpenAfterCreation = openAfterCreation;
            _serviceHostCreationSettings.Endpoints = new EndpointsCollection();
            // Uses the duplex binding with security switched off.
            _serviceHostCreationSettings.Endpoints.AddEndpoint(new Uri(serviceUri), endpointName, 
                                                              BindingFactory.GetWsDualHttpBinding());
            _serviceHostCreationSettings.MetadataServiceUri = new Uri(metadataServiceUri);
            _serviceHostCreationSettings.EnableDebugging = enableDebugging;

            return CreateNew<SERVICE_INTERFACE>(serviceType, _serviceHostCreationSettings);

        }


        /// <summary>
        /// Like the TCP variant, no metadata URI is used. A net.pipe address never starts with
        /// "http", so no metadata would be published anyway.
        /// </summary>
        public static ServiceHost GetNewAsNamedPipeService<SERVICE_INTERFACE>(Type serviceType, String serviceUri, String endpointName, bool streamed, bool enableDebugging, bool openAfterCreation)
        {
            ServiceHostCreationSettings _serviceHostCreationSettings = new ServiceHostCreationSettings();
            _serviceHostCreationSettings.OpenAfterCreation = openAfterCreation;
            _serviceHostCreationSettings.Endpoints = new EndpointsCollection();
            _serviceHostCreationSettings.Endpoints.AddEndpoint(new Uri(serviceUri), endpointName, BindingFactory.GetNamedPipeBinding(streamed));
            _serviceHostCreationSettings.EnableDebugging = enableDebugging;

            return CreateNew<SERVICE_INTERFACE>(serviceType, _serviceHostCreationSettings);
        }
    }
}
