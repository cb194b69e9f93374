/*
 * Legacy status reply, derived from the empty LegacyRequestResultDTO, saying whether all
 * operations are available; the parameterless form leaves the flag false.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.LegacyTools.DTOs.Results
{
    [DataContract()]
    public class GetServiceStatusResponseDTO : LegacyRequestResultDTO 
    {
        [DataMember()]
        public bool AllOperationsAvailables { get; set; }

        public GetServiceStatusResponseDTO() { }
        public GetServiceStatusResponseDTO(bool allOperationsAvailables)
        {
            this.AllOperationsAvailables = allOperationsAvailables;
        }
    }
}
