/*
 * Builds the addresses of four services in two ways, both returning a string. The self-hosting
 * methods build a full address from a host name and a hosting id: internal services use a named
 * pipe, and external services use HTTP on the fixed port 55000. The other methods append the same
 * per-service suffix to a base URI the caller supplies. The methods share no state and can be
 * called in any order.
 */
namespace Braranex.Aves.RemoteTasks.WCF
{
	using System;
	using System.ServiceModel;
    using Braranex.SDK;
    using Braranex.SDK.CommonsUtils;
    using Braranex.Aves.RemoteTasks.WCF.Contracts;

	/// <summary>
	/// Builds service addresses; each of the four services has a fixed path suffix that the host
	/// side must use too.
	/// </summary>
	public static class Utils
	{
		#region Public methods.
		public static string GetInternalServiceSelfHostingUri(string selfHostingId, string customHostName)
		{
			// An empty host name falls back to the local machine name; IsEmpty is an SDK extension
			// method.
			if (customHostName.IsEmpty())
			{
				customHostName = Environment.MachineName;
			}

			return string.Format("net.pipe://{0}/Aves/{1}/{2}", customHostName, selfHostingId, Constants.ServiceSuffix.V1.UriSuffix.INTERNAL_SERVICE_V1_URI_SUFFIX);
		}
		public static string GetInternalStreamingServiceSelfHostingUri(string selfHostingId, string customHostName)
		{
			if (customHostName.IsEmpty())
			{
				customHostName = Environment.MachineName;
			}

			return string.Format("net.pipe://{0}/Aves/{1}/{2}", customHostName, selfHostingId, Constants.ServiceSuffix.V1.UriSuffix.INTERNAL_STREAMED_SERVICE_V1_URI_SUFFIX);
		}
		public static string GetExternalServiceSelfHostingUri(string selfHostingId, string customHostName)
		{
			if (customHostName.IsEmpty())
			{
				customHostName = Environment.MachineName;
			}

			// The port is fixed in the format string, so the host side must listen on 55000 for
			// this address to match.
			return string.Format("http://{0}:55000/Aves/{1}/{2}", customHostName, selfHostingId, Constants.ServiceSuffix.V1.UriSuffix.EXTERNAL_SERVICE_V1_URI_SUFFIX);
		}
		public static string GetExternalStreamingServiceSelfHostingUri(string selfHostingId, string customHostName)
		{
			if (customHostName.IsEmpty())
			{
				customHostName = Environment.MachineName;
			}

			return string.Format("http://{0}:55000/Aves/{1}/{2}", customHostName, selfHostingId, Constants.ServiceSuffix.V1.UriSuffix.EXTERNAL_STREAMED_SERVICE_V1_URI_SUFFIX);
		}

		/// <summary>
		/// These base-URI variants have no host-name fallback; the base is used as the caller
		/// passes it, and CombineUrl joins the parts.
		/// </summary>
		public static string GetInternalServiceUri(string baseUri)
		{
            return PathsUtils.CombineUrl(baseUri, Constants.ServiceSuffix.V1.UriSuffix.INTERNAL_SERVICE_V1_URI_SUFFIX);            
		}
		public static string GetInternalStreamingServiceUri(string baseUri)
		{
			return PathsUtils.CombineUrl(baseUri, Constants.ServiceSuffix.V1.UriSuffix.INTERNAL_STREAMED_SERVICE_V1_URI_SUFFIX);
		}
		public static string GetExternalServiceUri(string baseUri)
		{
			return PathsUtils.CombineUrl(baseUri, Constants.ServiceSuffix.V1.UriSuffix.EXTERNAL_SERVICE_V1_URI_SUFFIX);            
		}
		public static string GetExternalStreamingServiceUri(string baseUri)
		{
			return PathsUtils.CombineUrl(baseUri, Constants.ServiceSuffix.V1.UriSuffix.EXTERNAL_STREAMED_SERVICE_V1_URI_SUFFIX);
		}
		#endregion
	}
}
