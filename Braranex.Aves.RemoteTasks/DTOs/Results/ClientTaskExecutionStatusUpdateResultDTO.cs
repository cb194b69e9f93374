/*
 * Reply to a task status update, made only of a result header.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    [DataContract()]
    public class ClientTaskExecutionStatusUpdateResultDTO 
    {
        [DataMember()]
        public ResultHeaderDTO Header { get; set; }

        /// <summary>
        /// Leaves Header null, unlike the other two constructors.
        /// </summary>
        public ClientTaskExecutionStatusUpdateResultDTO() { }

        public ClientTaskExecutionStatusUpdateResultDTO(ResultCodes resultCode)
        {
            // Builds the header from the code alone and passes null as its message.
            this.Header = new ResultHeaderDTO(resultCode, null);
        }

        public ClientTaskExecutionStatusUpdateResultDTO(ResultHeaderDTO header)
        {
            this.Header = header;
        }
    }
}
