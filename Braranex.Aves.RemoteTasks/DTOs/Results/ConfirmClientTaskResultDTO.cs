using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    /// <summary>
    /// Result of a client task confirmation, holding only the result header.
    /// </summary>
    [DataContract]
    public class ConfirmClientTaskResultDTO
    {
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        public ConfirmClientTaskResultDTO()
        {
            this.Header = new ResultHeaderDTO();
        }

        public ConfirmClientTaskResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO(resultCode, message);
        }
    }
}
