/*
 * Names, by TaskID, the task a client has received; the string is stored as given, with no check.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    [DataContract]
    public class OnClientHaveReceivedResultDTO
    {
        [DataMember]
        public string TaskID { get; set; }

        public OnClientHaveReceivedResultDTO() { }

        public OnClientHaveReceivedResultDTO(string taskId)
        {
            this.TaskID = taskId;
        }

    }
}
