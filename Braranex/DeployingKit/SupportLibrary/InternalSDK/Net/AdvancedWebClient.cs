/*
 * Extends WebClient so that each request it builds gets a timeout and, when one is set, a
 * Content-Type. Each response it receives, on either the synchronous or the asynchronous path,
 * passes validateResponse before the caller sees it. A response whose content type or final
 * address is not allowed is closed and reported as a WebException. Three properties drive the
 * checks, set through the constructors or afterwards; the parameterless constructor sets a 60000
 * ms timeout and leaves both checks off.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Braranex.SDK;

namespace Braranex.DeployingKit.SupportLibrary.InternalSDK.Net
{
	public class AdvancedWebClient:WebClient
	{
		private const int DEFAULT_TIMEOUT = 60000;

		/// <summary>
		/// Milliseconds, handed to WebRequest.Timeout on every request.
		/// </summary>
		public int RequestsTimeout { get; set; }

		public string AllowedContentType { get; set; }

		/// <summary>
		/// Full response addresses that are accepted; null or an empty array turns the address
		/// check off.
		/// </summary>
		public string[] ValidResponseAddresses { get; set; }

		public AdvancedWebClient()
			: base()
		{
			this.RequestsTimeout = DEFAULT_TIMEOUT;
		}

		public AdvancedWebClient(int requestsTimeout, string allowedContentType, string[] validResponseAddresses)
			: base()
		{
			this.RequestsTimeout = requestsTimeout;
			this.AllowedContentType = allowedContentType;
			this.ValidResponseAddresses = validResponseAddresses;
		}

		public AdvancedWebClient(int requestsTimeout)
			: base()
		{
			this.RequestsTimeout = requestsTimeout;
			this.AllowedContentType = null;
			this.ValidResponseAddresses = null;
		}

		protected override WebRequest GetWebRequest(Uri address)
		{
			WebRequest InOutWebRequest = base.GetWebRequest(address);
			InOutWebRequest.Timeout = this.RequestsTimeout;

			if (!this.AllowedContentType.IsEmpty())
			{
				InOutWebRequest.ContentType = this.AllowedContentType;
				this.Headers["Content-Type"] = this.AllowedContentType;
			}

			return InOutWebRequest;
		}

		/// <exception cref="WebException"></exception>
		protected override WebResponse GetWebResponse(WebRequest request)
		{
			WebResponse OutWebResponse = base.GetWebResponse(request);

			this.validateResponse(OutWebResponse);

			return OutWebResponse;
		}

		protected override WebResponse GetWebResponse(WebRequest request, IAsyncResult result)
		{
			WebResponse OutWebResponse = base.GetWebResponse(request, result);

			this.validateResponse(OutWebResponse);

			return OutWebResponse;
		}

		private void validateResponse(WebResponse response)
		{
			if (!this.AllowedContentType.IsEmpty())
			{
				// The match is exact apart from case, so an allowed "text/xml" rejects a response
				// of "text/xml; charset=utf-8".
				if (!this.AllowedContentType.Equals(response.ContentType, StringComparison.OrdinalIgnoreCase))
				{
					// Closed here because the caller never receives this response to dispose of
					// it.
					response.Close();
					throw new WebException("Response content type does not match the allowed content type");
				}
			}

			// The address list is checked whether or not a content type is set.
			if (this.ValidResponseAddresses != null && this.ValidResponseAddresses.Length > 0)
			{
				// ResponseUri is the address that finally answered, after any redirects, so a
				// redirect to an unlisted address fails even if the request address was listed;
				// entries are compared as whole strings against the Uri.ToString form.
				string InResponseUriAddress = response.ResponseUri == null ? string.Empty : response.ResponseUri.ToString();

				if (this.ValidResponseAddresses.Where(x => x.Equals(InResponseUriAddress, StringComparison.OrdinalIgnoreCase)).Count() == 0)
				{
					response.Close();
					throw new WebException("Response address is not allowed");
				}
			}
		}

        public Stream OpenRead(string address)
		{
			return base.OpenRead(address);
		}

		public Stream OpenRead(Uri address)
		{
			return base.OpenRead(address);
		}

		public Stream OpenRead(string address, string[] allowedResourceContentTypes, bool responseUriMustMatchSourceAddress)
		{
			return base.OpenRead(address);
		}
	}
}
