/*
 * Log-off reply holding only a result header; the parameterless constructor leaves it null, and
 * the other stores the given one.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    [DataContract]
    public class LogOffResultDTO
    {
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        public LogOffResultDTO() { }

        public LogOffResultDTO(ResultHeaderDTO header) 
        {
            this.Header = header;
        }
    }
}
