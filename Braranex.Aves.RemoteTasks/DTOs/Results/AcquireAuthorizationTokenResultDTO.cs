/*
 * Reply to a token acquisition: a result header with code and message, plus the issued token.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    [DataContract]
    public class AcquireAuthorizationTokenResultDTO
    {
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        [DataMember]
        public string ReleasedToken { get; set; }

        /// <summary>
        /// Even the parameterless constructor creates an empty header, so a locally built instance
        /// always has one.
        /// </summary>
        public AcquireAuthorizationTokenResultDTO() 
        {
            this.Header = new ResultHeaderDTO();
        }

        /// <summary>
        /// Success form: code OK, empty message, and the token.
        /// </summary>
        public AcquireAuthorizationTokenResultDTO(string releasedToken)
        {
            this.Header = new ResultHeaderDTO();
            this.Header.ResultCode = ResultCodes.OK;
            this.Header.ResultMessage = string.Empty;
            this.ReleasedToken = releasedToken;
        }
        /// <summary>
        /// Failure form: the given code and message, with ReleasedToken set to null so no token is
        /// handed out.
        /// </summary>
        public AcquireAuthorizationTokenResultDTO(ResultCodes resultCode, string message) 
        {
            this.Header = new ResultHeaderDTO();
            this.Header.ResultCode = resultCode;
            this.Header.ResultMessage = message;
            this.ReleasedToken = null;
        }
    }
}
