using System.Net.Mail;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail
{
    /// <summary>
    /// Enumeration of suported security protocols.
    /// </summary>
    /// <remarks>  
    /// If Not Set the default behaviour is to consider the connection as unprotected 
    /// The other enumeration members are mutually exclusive
    /// </remarks>
    public enum SmtpSecurityProtocols
    {
        /// <summary>
        /// Don't use any channel security.
        /// </summary>
        NotSet,
        /// <summary>
        /// Use SSL security channel
        /// </summary>
        SSL,
        /// <summary>
        /// Use TSL lastest specification. Fallback to SSL if server or client don't suport it.
        /// </summary>
        TSL
    }
}
