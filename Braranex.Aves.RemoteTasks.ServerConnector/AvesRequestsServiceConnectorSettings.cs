/*
 * Holds the connection settings for a requests service connector. The constructor is private, so
 * instances come only from the two static factories. GetNewAsSelfHosting stores a self-hosting ID,
 * turns self-hosting on and sets no proxy. GetNew stores a proxy, turns self-hosting off and
 * leaves the ID null. After construction, only the two URIs (through SetServiceUri) and the three
 * timeout properties can change. Validate reports whether the required strings are present.
 */
namespace Braranex.Aves.RemoteTasks.ServerConnector
{
	using System.Net;

	using Braranex.SDK;

	public class AvesRequestsServiceConnectorSettings : IRequestsServiceConnectorSettings
	{
		private string _SourceApplicationName;
		private string _SourceApplicationVersion;

		private string _ServiceUri;
		private string _StreamingServiceUri;
		private string _SelfHostingID;
		private bool _SelfHostingEnabled;

		private string _AvesSchemaName;
		private string _AvesCompanyCode;

		private System.Net.IWebProxy _proxy;

		public static AvesRequestsServiceConnectorSettings GetNewAsSelfHosting(string sourceApplicationName, string sourceApplicationVersion, string serviceUri, string streamingServiceUri, string selfHostingID, string avesSchemaName, string avesCompanyCode)
		{
			return new AvesRequestsServiceConnectorSettings { _SourceApplicationName = sourceApplicationName,
															  _SourceApplicationVersion = sourceApplicationVersion,
															  _ServiceUri = serviceUri,
															  _StreamingServiceUri = streamingServiceUri,
															  _AvesSchemaName = avesSchemaName,
															  _AvesCompanyCode = avesCompanyCode,
															  _proxy = null,
															_SelfHostingID = selfHostingID,
															_SelfHostingEnabled = true	};
		}


		/// <summary>
		/// No self-hosting ID is assigned here, so SelfHostingId returns null for instances built
		/// this way.
		/// </summary>
		public static AvesRequestsServiceConnectorSettings GetNew(string sourceApplicationName, string sourceApplicationVersion, string serviceUri, string streamingServiceUri, System.Net.IWebProxy proxy, string avesSchemaName, string avesCompanyCode)
		{
			return new AvesRequestsServiceConnectorSettings { _SourceApplicationName = sourceApplicationName,
															  _SourceApplicationVersion = sourceApplicationVersion,
															  _ServiceUri = serviceUri,
															  _StreamingServiceUri = streamingServiceUri,
															  _AvesSchemaName = avesSchemaName,
															  _AvesCompanyCode = avesCompanyCode,
															  _proxy = proxy,
															_SelfHostingEnabled = false	};
		}

		/// <summary>
		/// Being private, this forces every caller through GetNew or GetNewAsSelfHosting, so
		/// SelfHostingRequested always matches the factory used.
		/// </summary>
		private AvesRequestsServiceConnectorSettings(){}

		public string SourceApplicationName { get { return this._SourceApplicationName; } }

		public string SourceApplicationVersion { get { return this._SourceApplicationVersion; } }

		/// <summary>
		/// PrimaryCustomerIdentifier returns the same field as AvesSchemaName, and
		/// SecondaryCustomerIdentifier the same field as AvesCompanyCode, so each pair always
		/// agrees.
		/// </summary>
		public string PrimaryCustomerIdentifier { get { return this._AvesSchemaName; } }
		
		public string SecondaryCustomerIdentifier { get { return this._AvesCompanyCode; } }

		public string AvesSchemaName { get { return this._AvesSchemaName; } }

		public string AvesCompanyCode { get { return this._AvesCompanyCode; } }
		
		public string ServiceUri { get { return this._ServiceUri; } }

		public string StreamingServiceUri { get { return this._StreamingServiceUri; } }

		public string SelfHostingId { get { return this._SelfHostingID; } }

		public bool SelfHostingRequested { get { return this._SelfHostingEnabled; } }

		/// <summary>
		/// Neither factory sets the timeouts, so all three stay 0 until a caller assigns them.
		/// </summary>
		public int InteractiveTaskRequestsTimeout { get; set; }
		public int AutomaticTaskRequestsTimeout { get; set; }
		public int ClientTaskReceptionTimeout { get; set; }
		public IWebProxy Proxy { get { return this._proxy; } }

		/// <summary>
		/// Checks, in order, the application name, the application version and then both URIs; the
		/// first empty one makes it return false. With ignoreUriValidity true, empty URIs pass.
		/// Schema name, company code and self-hosting ID are never checked.
		/// </summary>
		public bool Validate(bool ignoreUriValidity)
		{
			if (this.SourceApplicationName.IsEmpty())
				return false;
			if (this.SourceApplicationVersion.IsEmpty())
				return false;

			if (!ignoreUriValidity)
			{
				if (this.ServiceUri.IsEmpty() || this.StreamingServiceUri.IsEmpty())
					return false;
			}

			return true;
		}

		/// <summary>
		/// Replaces both URIs together without checking them, so call Validate(false) afterwards to
		/// confirm neither is empty.
		/// </summary>
		public void SetServiceUri(string newServiceUri, string newStreamingServiceUri)
		{
			this._ServiceUri = newServiceUri;
			this._StreamingServiceUri = newStreamingServiceUri;
		}
	}
}
