using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    /// <summary>
    /// Result of a server task confirmation, holding only the result header.
    /// </summary>
    [DataContract]
    public class ConfirmServerTaskResultDTO
    {
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        public ConfirmServerTaskResultDTO()
        {
            this.Header = new ResultHeaderDTO();
        }

        public ConfirmServerTaskResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO(resultCode, message);
        }
    }
}
