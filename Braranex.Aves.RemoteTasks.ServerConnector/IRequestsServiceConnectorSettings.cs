using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.ServerConnector
{
    /// <summary>
    /// Defines settings for joining <see cref="IRequestsService"/>
    /// </summary>
    public interface IRequestsServiceConnectorSettings
    {
        string SourceApplicationName { get; }
        string SourceApplicationVersion { get; }

        string PrimaryCustomerIdentifier { get; }

        /// <summary>
        /// The three timeouts below are all expressed in minutes.
        /// </summary>
        string SecondaryCustomerIdentifier { get; }
        /// <summary>
        /// Gets or sets the timeout to apply for synchronous task requests (in minutes).
        /// </summary>
        int InteractiveTaskRequestsTimeout { get; set; }
        /// <summary>
        /// Gets or sets the timeout to apply for synchronous task requests (in minutes).
        /// </summary>
        int AutomaticTaskRequestsTimeout { get; set; }
        /// <summary>
        /// Gets or sets the timeout allowed to fetch a client task (in minutes).
        /// </summary>
        int ClientTaskReceptionTimeout { get; set; }
        /// <summary>
        /// Gets the service URI to use for a request.
        /// </summary>
        string ServiceUri { get; }
        /// <summary>
        /// Gets the service streaming URI to use for a request. Use for large request files transmission.
        /// </summary>
        string StreamingServiceUri { get; }
        /// <summary>
        /// Gets whether service self hosting is requested.
        /// </summary>
        bool SelfHostingRequested { get; }
        /// <summary>
        /// Gets the self-hosting wished identifier.
        /// </summary>
        string SelfHostingId { get; }
        /// <summary>
        /// Gets the proxy to use for service calls.
        /// </summary>
        System.Net.IWebProxy Proxy { get; }

        /// <summary>
        /// Validates fields values.
        /// </summary>
        /// <param name="ignoreUriValidity">Request validity of service URIs.</param>
        bool Validate(bool ignoreUriValidity);
    }
}
