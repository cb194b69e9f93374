using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    /// <summary>
    /// TaskID names the begun task; it is meaningful only when the header code is OK.
    /// </summary>
    [DataContract]
    public class BeginServerTaskResultDTO
    {
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        [DataMember]
        public string TaskID { get; set; }

        public BeginServerTaskResultDTO()
        {
            this.Header = new ResultHeaderDTO();
        }

        public BeginServerTaskResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO(resultCode, message);
        }
    }
}
