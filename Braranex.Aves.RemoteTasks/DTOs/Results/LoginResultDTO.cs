using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    // Response (class aperta) dell'operazione di login.
    [DataContract]
    public class LoginResultDTO
    {
        // Se il logon ha successo questo campo deve essere valorizzato.
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        /// <summary>
        /// Header is left null here, unlike the token result types.
        /// </summary>
        public LoginResultDTO() { }

        public LoginResultDTO(ResultHeaderDTO header)
        {
            this.Header = header;
        }
    }
}
