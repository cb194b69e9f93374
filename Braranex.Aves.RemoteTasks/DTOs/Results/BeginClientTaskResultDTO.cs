using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    /// <summary>
    /// TaskID names the begun task; it is meaningful only when the header code is OK.
    /// </summary>
    [DataContract]
    public class BeginClientTaskResultDTO
    {
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        [DataMember]
        public string TaskID { get; set; }

        public BeginClientTaskResultDTO()
        {
            this.Header = new ResultHeaderDTO();
        }

        public BeginClientTaskResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO(resultCode, message);
        }
    }
}
