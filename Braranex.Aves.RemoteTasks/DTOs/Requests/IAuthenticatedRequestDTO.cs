using System.Xml.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    /// <summary>
    /// Indica che la richiesta supporta l'autorizzazione
    /// </summary>
    public interface IAuthenticatedRequestDTO
    {
        /// <summary>
        /// Token from AcquireAuthenticationToken. After ReleaseAuthenticationToken it is no longer
        /// accepted.
        /// </summary>
        string AuthorizationToken { get; set; }
    }
}
