/*
 * Reply to a token release, carrying only a result header.
 */
using System.Runtime.Serialization;

namespace Braranex.Aves.RemoteTasks.DTOs.Results
{
    [DataContract]
    public class ReleaseAuthorizationTokenResultDTO
    {
        [DataMember]
        public ResultHeaderDTO Header { get; set; }

        /// <summary>
        /// Even the parameterless constructor creates a header, so a locally built instance always
        /// has one.
        /// </summary>
        public ReleaseAuthorizationTokenResultDTO() 
        {
            this.Header = new ResultHeaderDTO();
        }

        /// <summary>
        /// Success form: sets ResultCode to OK and an empty message.
        /// </summary>
        public ReleaseAuthorizationTokenResultDTO(string releasedToken)
        {
            this.Header = new ResultHeaderDTO();
            this.Header.ResultCode = ResultCodes.OK;
            this.Header.ResultMessage = string.Empty;
        }

        /// <summary>
        /// Failure form with the given code and message.
        /// </summary>
        public ReleaseAuthorizationTokenResultDTO(ResultCodes resultCode, string message)
        {
            this.Header = new ResultHeaderDTO();
            this.Header.ResultCode = resultCode;
            this.Header.ResultMessage = message;
        }

    }
}
