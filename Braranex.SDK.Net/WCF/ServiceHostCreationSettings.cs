/*
 * Carries the inputs for ServiceHostFactory.CreateNew: an optional metadata and base address, the
 * endpoints, and the open and debug flags.
 */
using System;

namespace Braranex.SDK.Net.WCF
{
    public class ServiceHostCreationSettings
    {
        public Uri MetadataServiceUri { get; set; }

        public EndpointsCollection Endpoints { get; set; }
               
        public bool OpenAfterCreation { get; set; }

        public bool EnableDebugging { get; set; }
    }
}
