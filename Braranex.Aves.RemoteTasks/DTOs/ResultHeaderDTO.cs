using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs
{
    /// <summary>
    /// The outcome of a service call, carried at the head of every result.
    /// </summary>
    [DataContract]
    public class ResultHeaderDTO
    {
        [DataMember]
        public ResultCodes ResultCode { get; set; }
        [DataMember]
        public string ResultMessage { get; set; }

        public ResultHeaderDTO() { }

        public ResultHeaderDTO(ResultCodes resultCode, string resultMessage)
        {
            this.ResultCode = resultCode;
            this.ResultMessage = resultMessage;
        }
    }
}
