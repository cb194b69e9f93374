/*
 * A client uses this request to report the execution status of one task, identified by TaskID. Its
 * fields match OnTaskExecutionStatusChangedDTO plus an AuthorizationToken, so TaskID, Status and
 * ServiceMessage can be copied across one to one.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Requests
{
    [DataContract]
    public class ClientTaskExecutionStatusUpdateDTO
    {
        [DataMember]
        public string AuthorizationToken { get; set; }
        [DataMember]
        public string TaskID { get; set; }
        [DataMember]
        public TaskExecutionStatus Status { get; set; }
        [DataMember]
        public string ServiceMessage { get; set; }
        
        public ClientTaskExecutionStatusUpdateDTO() { }

        public ClientTaskExecutionStatusUpdateDTO(string authorizationToken, string taskID, TaskExecutionStatus status, string serviceMessage)
        {
            this.AuthorizationToken = authorizationToken;
            this.TaskID = taskID;
            this.Status = status;
            this.ServiceMessage = serviceMessage;
        }
    }
}
