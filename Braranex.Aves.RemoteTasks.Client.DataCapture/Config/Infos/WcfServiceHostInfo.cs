/*
 * Holds the protocol, host, port and sub-path of a capture's server and turns them into the two
 * addresses the connector needs, one for normal calls and one for streamed calls. Both addresses
 * share one base and differ only in the endpoint name joined last.
 */
namespace Braranex.Aves.RemoteTasks.Client.DataCapture.Config.Infos
{
    #region Usings

    using global::Braranex.SDK.CommonsUtils;
    using System;
    using System.Xml.Serialization;

    #endregion

    [Serializable]
    public class WcfServiceHostInfo
    {
        internal const string SERVICE_ENDPOINT_NAME = "art.external/v1";
        internal const string SERVICE_STREAMED_ENDPOINT_NAME = "art.external_streamed/v1";

        public WcfServiceHostInfo(WcfHostingProtocols hostingProtocol, string hostName, int netPort, string customSubPath)
        {
            this.HostingProtocol = hostingProtocol;
            this.NetPort = netPort;
            // A blank host name becomes a placeholder, so the address still has a host part.
            this.HostName = string.IsNullOrWhiteSpace(hostName) ? "<HostName>" : hostName;
            this.CustomSubPath = customSubPath;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; its values seed the connection
        /// written into a new settings file.
        /// </summary>
        public WcfServiceHostInfo()
            : this(WcfHostingProtocols.Http, "server.example", 55001, "cliente.codAzienda.test")
        {
        }

        [XmlAttribute("HostingProtocol")]
        public WcfHostingProtocols HostingProtocol { get; set; }

        [XmlAttribute("HostName")]
        public string HostName { get; set; }

        [XmlAttribute("NetPort")]
        public int NetPort { get; set; }

        [XmlAttribute("CustomSubPath")]
        public string CustomSubPath { get; set; }

        public string ToServiceUri()
        {
            return this.GetBaseUri(SERVICE_ENDPOINT_NAME);
        }

        public string ToStreamedServiceUri()
        {
            return this.GetBaseUri(SERVICE_STREAMED_ENDPOINT_NAME);
        }

        private string GetBaseUri(string endPointName)
        {
            string serviceUri;

            var hostName = this.HostName;

            switch (this.HostingProtocol)
            {
                case WcfHostingProtocols.Tcp:
                    serviceUri = string.Format("net.tcp://{0}:{1}", hostName, this.NetPort.ToString());
                    break;
                case WcfHostingProtocols.Http:
                    serviceUri = string.Format("http://{0}:{1}", hostName, this.NetPort.ToString());
                    break;
                case WcfHostingProtocols.Https:
                    serviceUri = string.Format("https://{0}:{1}", hostName, this.NetPort.ToString());
                    break;
                case WcfHostingProtocols.NamedPipe:
                    serviceUri = string.Format("net.pipe://{0}:{1}", hostName, this.NetPort.ToString());
                    break;
                default:
                    throw new Exception("Unsupported hosting protocol");
            }

            // CombineUrl joins the base, CustomSubPath and the endpoint name into the final
            // address.
            return PathsUtils.CombineUrl(serviceUri, this.CustomSubPath, endPointName);
        }
    }

    /// <summary>
    /// The file stores the XmlEnum names, so the numbers matter only in code; Http, being 0, is the
    /// value of an unset field.
    /// </summary>
    public enum WcfHostingProtocols
    {
        [XmlEnum("NamedPipe")]
        NamedPipe = 20,

        [XmlEnum("Tcp")]
        Tcp = 10,

        [XmlEnum("Http")]
        Http = 0,

        [XmlEnum("Https")]
        Https = 1
    }
}
