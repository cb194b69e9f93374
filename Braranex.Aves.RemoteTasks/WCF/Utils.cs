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

			return string.Format("net.pipe://{0}/Aves/{1}/{2}", customHostName, selfHostingId, "art.internal/v1");
		}
		public static string GetInternalStreamingServiceSelfHostingUri(string selfHostingId, string customHostName)
		{
			if (customHostName.IsEmpty())
			{
				customHostName = Environment.MachineName;
			}

			return string.Format("net.pipe://{0}/Aves/{1}/{2}", customHostName, selfHostingId, "art.internal_streamed/v1");
		}
		public static string GetExternalServiceSelfHostingUri(string selfHostingId, string customHostName)
		{
			if (customHostName.IsEmpty())
			{
				customHostName = Environment.MachineName;
			}

			return string.Format("http://{0}:55000/Aves/{1}/{2}", customHostName, selfHostingId, "art.external/v1");
		}
		public static string GetExternalStreamingServiceSelfHostingUri(string selfHostingId, string customHostName)
		{
			if (customHostName.IsEmpty())
			{
				customHostName = Environment.MachineName;
			}

			return string.Format("http://{0}:55000/Aves/{1}/{2}", customHostName, selfHostingId, "art.external_streamed/v1");
		}

		public static string GetInternalServiceUri(string baseUri)
		{
            return PathsUtils.CombineUrl(baseUri, "art.internal/v1");            
		}
		public static string GetInternalStreamingServiceUri(string baseUri)
		{
			return PathsUtils.CombineUrl(baseUri, "art.internal_streamed/v1");
		}
		public static string GetExternalServiceUri(string baseUri)
		{
			return PathsUtils.CombineUrl(baseUri, "art.external/v1");            
		}
		public static string GetExternalStreamingServiceUri(string baseUri)
		{
			return PathsUtils.CombineUrl(baseUri, "art.external_streamed/v1");
		}
		#endregion
	}
}
