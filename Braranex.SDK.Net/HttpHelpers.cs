/*
 * Tests whether a URL answers an HTTP HEAD request, turning every failure into a false result plus
 * the caught exception instead of a throw. Both public overloads funnel into one private worker
 * with a timeout of -1, which leaves the request's own default timeout in place. The ProxySettings
 * overload first turns its settings into an IWebProxy, or passes no proxy when the settings are
 * null.
 */
using System;
using System.Net;

namespace Braranex.SDK.Net
{
    /// <summary>
    /// It contains support methods to deal with HTTP requests
    /// </summary>
    public static class HttpHelpers
    {
        #region Public Methods
        
        /// <summary>
        /// It checks whether an internet resource identified by the given url exists or not
        /// </summary>
        /// <param name="url"></param>
        /// <param name="proxySettings"></param>
        /// <returns></returns>
        public static Boolean CheckUrlExistence(String url, ProxySettings proxySettings, out Exception raisedException)
        {
            // Null settings mean no proxy is assigned, so the request keeps whatever proxy
            // WebRequest gives it by default.
            if (proxySettings == null) return CheckUrlExistence (url, null, null, -1, out raisedException);
            return CheckUrlExistence(url, null, proxySettings.GetNewWebProxy(), -1, out raisedException);
        }

        public static Boolean CheckUrlExistence(String url, NetworkCredential credentials, IWebProxy proxy, out Exception raisedException)
        {
            return CheckUrlExistence(url, credentials, proxy, -1, out raisedException);
        }
        #endregion Public Methods

        #region Private Methods

        private static Boolean CheckUrlExistence(String url, NetworkCredential credentials, IWebProxy proxy, int timeout, out Exception raisedException)
        {
            try
            {
                // Assigned first so that a successful check reports a null exception.
                raisedException = null;
                Boolean _result = false;
                WebRequest _webRequest = WebRequest.Create(url);

                // we do this to have a custom time out.
                if (timeout > 0) _webRequest.Timeout = timeout;

                // in case we need to set credentials we do it
                if (credentials != null) _webRequest.Credentials = credentials;
                // in case we need to set the proxy
                if (proxy!=null)_webRequest.Proxy = proxy;

                // HEAD asks for headers only, so the resource body is never downloaded.
                _webRequest.Method = "HEAD";

                // Only getting a response counts as existence. An HTTP error status, a DNS
                // failure, a timeout or a malformed url throws and lands in the catch.
                using (WebResponse _webResponse = _webRequest.GetResponse())
                {
                    _result = true;
                }

                return _result;
            }
            catch (Exception e)
            {
                raisedException = e;
                return false;
            }
        }
        #endregion Private Methods
    }
}
