/*
 * Groups the settings for creating WCF clients: the service and streaming service URIs, the
 * InstanceContext for duplex callbacks, and send and receive timeouts.
 */
namespace Braranex.Aves.RemoteTasks.WCF
{
	using System;
	using System.ServiceModel;

	public class ClientHostFactorySettings
	{               
		/// <summary>
		/// Both timeouts default to ten minutes; the constructor does not set them, so callers
		/// change them only through the properties after construction.
		/// </summary>
		private static readonly TimeSpan DEFAULT_SEND_TIMEOUT = new TimeSpan(0, 10, 0);
		private static readonly TimeSpan DEFAULT_RECEIVE_TIMEOUT = new TimeSpan(0, 10, 0);

		private string _ServiceUri;
		public string ServiceUri
		{
			get { return _ServiceUri; }
			set { _ServiceUri = value; }
		}

		private string _StreamingServiceUri;
		public string StreamingServiceUri
		{
			get { return _StreamingServiceUri; }
			set { _StreamingServiceUri = value; }
		}

		private TimeSpan _SendTimeout = DEFAULT_SEND_TIMEOUT;
		public TimeSpan SendTimeout
		{
			get { return _SendTimeout; }
			set { _SendTimeout = value; }
		}

		private TimeSpan _ReceiveTimeout = DEFAULT_RECEIVE_TIMEOUT;
		public TimeSpan ReceiveTimeout
		{
			get { return _ReceiveTimeout; }
			set { _ReceiveTimeout = value; }
		}

		private InstanceContext _Context;
		public InstanceContext Context
		{
			get { return _Context; }
			set { _Context = value; }
		}

		/// <summary>
		/// No argument is checked; null URIs or context are stored as given.
		/// </summary>
		public ClientHostFactorySettings(string serviceUri, string streamingServiceUri, InstanceContext context)
		{
			this._ServiceUri = serviceUri;
			this._StreamingServiceUri = streamingServiceUri;
			this._Context = context;
		}
	}
}
