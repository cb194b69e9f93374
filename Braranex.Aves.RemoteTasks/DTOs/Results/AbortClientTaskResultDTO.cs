using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    /// <summary>
    /// Result of a client task abort, holding only the result header.
    /// </summary>
    [DataContract]
    public class AbortClientTaskResultDTO
    {
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        public AbortClientTaskResultDTO()
        {
            this.Header = new ResultHeaderDTO();
        }

        public AbortClientTaskResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO(resultCode, message);
        }
    }
}
