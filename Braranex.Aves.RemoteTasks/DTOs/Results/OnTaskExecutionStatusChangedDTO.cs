/*
 * Notice that a task's execution status changed, giving the task id, the new status and a service
 * message.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    [DataContract]
    public class OnTaskExecutionStatusChangedDTO
    {
        [DataMember]
        public string TaskID { get; set; }
        [DataMember]
        public TaskExecutionStatus Status { get; set; }
        [DataMember]
        public string ServiceMessage { get; set; }

        public OnTaskExecutionStatusChangedDTO() { }

        /// <summary>
        /// The parameter named message fills ServiceMessage.
        /// </summary>
        public OnTaskExecutionStatusChangedDTO(string taskId, TaskExecutionStatus status, string message)
        {
            this.TaskID = taskId;
            this.Status = status;
            this.ServiceMessage = message;
        }

    }
}
