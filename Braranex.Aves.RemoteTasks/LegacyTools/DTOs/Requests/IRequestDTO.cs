/*
 * Requires each legacy tool request to expose a settable boolean origin flag.
 */
using System.Xml.Serialization;

namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Requests
{
    public interface IRequestDTO
    {
        bool RequestComesFromAbal { get; set; }
    }
}
