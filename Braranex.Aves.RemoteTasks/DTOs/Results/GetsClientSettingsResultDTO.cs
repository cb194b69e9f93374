/*
 * Returns the update settings as one string, which this class stores without parsing.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    [DataContract]
    public class GetsClientSettingsResultDTO
    {
        [DataMember]
        public string SerializedUpdatesSettings { get; set; }

        public GetsClientSettingsResultDTO() { }
    }
}
