/*
 * Holds proxy choices and turns them into an IWebProxy on demand: either the process-wide default
 * proxy or a new WebProxy built from the address, the local-bypass flag and the credentials.
 * ClientProxyFactory also copies the same properties directly onto WCF bindings.
 */
using System.Net;

namespace Braranex.SDK.Net
{
    /// <summary>
    /// Contains a set of properties that can be used to configure web proxy classes derived from the IWebProxy interface
    /// </summary>
    public class ProxySettings
    {
        #region Public Constructors

        public ProxySettings()
        {
        }

        /// <summary>
        /// Chooses the default proxy or not, with no address, no local bypass and no credentials.
        /// </summary>
        public ProxySettings(bool useDefaultWebProxy)
            : this(useDefaultWebProxy, false, null, null)
        {
        }

        public ProxySettings(bool useDefaultWebProxy, bool bypassProxyOnLocal, string proxyAddress, NetworkCredential credentials)
        {
            this.BypassProxyOnLocal = bypassProxyOnLocal;
            this.ProxyAddress = proxyAddress;
            this.UseDefaultWebProxy = useDefaultWebProxy;
            this.Credentials = credentials;
        }

        #endregion Public Constructors

        #region Public Properties

        public bool BypassProxyOnLocal { get; set; }

        public string ProxyAddress { get; set; }

        public bool UseDefaultWebProxy { get; set; }

        public NetworkCredential Credentials { get; set; }
        #endregion Public Properties

        #region Public Methods
        public IWebProxy GetNewWebProxy()
        {
            IWebProxy _webProxy;
            if (this.UseDefaultWebProxy)
            {
                _webProxy = WebRequest.DefaultWebProxy;
            }
            else
            {
                _webProxy = new WebProxy(ProxyAddress, BypassProxyOnLocal);
                // Without explicit credentials the new proxy authenticates with the current user's
                // default credentials.
                if (this.Credentials == null) ((WebProxy)_webProxy).UseDefaultCredentials = true;
                else _webProxy.Credentials = this.Credentials;
            }

            return _webProxy;
        }
        #endregion Public Methods
    }
}
