/*
 * Holds the connection settings for a client host: a main service URI, a separate streaming
 * service URI, send and receive timeouts, and a WCF InstanceContext. The constructor sets only the
 * URIs and the context. Both timeouts therefore keep their ten-minute defaults until a caller
 * assigns them through the properties.
 */
using System;
using System.ServiceModel;

namespace Braranex.Aves.RemoteTasks.ServerConnector
{
    public class ClientHostFactorySettings
    {
        #region Contants

        /// <summary>
        /// Each default is a TimeSpan of 0 hours, 10 minutes and 0 seconds. They are static, so
        /// every new instance starts from the same values.
        /// </summary>
        private static readonly TimeSpan DEFAULT_SEND_TIMEOUT = new TimeSpan(0, 10, 0);
        private static readonly TimeSpan DEFAULT_RECEIVE_TIMEOUT = new TimeSpan(0, 10, 0); 
        #endregion
        #region Storage Fields

        string _ServiceUri;
        string _StreamingServiceUri;
        TimeSpan _SendTimeout = DEFAULT_SEND_TIMEOUT;
        TimeSpan _ReceiveTimeout = DEFAULT_RECEIVE_TIMEOUT;
        InstanceContext _Context; 

        #endregion

        #region Public Properties

        public String ServiceUri
        {
            get { return _ServiceUri; }
            set { _ServiceUri = value; }
        }

        public String StreamingServiceUri
        {
            get { return _StreamingServiceUri; }
            set { _StreamingServiceUri = value; }
        }

        public TimeSpan SendTimeout
        {
            get { return _SendTimeout; }
            set { _SendTimeout = value; }
        }

        public TimeSpan ReceiveTimeout
        {
            get { return _ReceiveTimeout; }
            set { _ReceiveTimeout = value; }
        }

        public InstanceContext Context
        {
            get { return _Context; }
            set { _Context = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// No argument is checked here, so null URIs or a null context are stored exactly as given.
        /// </summary>
        public ClientHostFactorySettings(String serviceUri, String streamingServiceUri, InstanceContext context)
        {
            _ServiceUri = serviceUri;
            _StreamingServiceUri = streamingServiceUri;
            _Context = context;
        } 

        #endregion
    }
}
