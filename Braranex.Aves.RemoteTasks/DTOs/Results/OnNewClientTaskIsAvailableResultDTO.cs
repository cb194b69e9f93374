/*
 * Announces, by TaskID, that a new task is available to a client; it carries no other task data.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    [DataContract]
    public class OnNewClientTaskIsAvailableResultDTO
    {
        [DataMember]
        public string TaskID { get; set; }

        public OnNewClientTaskIsAvailableResultDTO() { }

        public OnNewClientTaskIsAvailableResultDTO(string taskId)
        {
            this.TaskID = taskId;
        }

    }
}
