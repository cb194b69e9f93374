/*
 * Empty data contract that serves as the base type for legacy results.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Results
{
    [DataContract()]
    public class LegacyRequestResultDTO 
    {
        public LegacyRequestResultDTO() { }
    }
}
