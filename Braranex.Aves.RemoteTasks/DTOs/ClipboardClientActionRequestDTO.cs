/*
 * Carries the token, task ID, request time and both service addresses needed to act on one task,
 * plus a flag marking a check request. Clone and ToXml hand the whole object to ObjectsUtils:
 * Clone for a copy, ToXml for XML text, with the two omission flags passed through.
 */
using System;
using System.Runtime.Serialization;
using Braranex.SDK.CommonsUtils;

namespace Braranex.Aves.RemoteTasks.DTOs
{
    /// <summary>
    /// Set as XML on the user's clipboard ("ART.RQ") to tell the client side which task to fetch
    /// from which service; a check request follows each request.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ClipboardClientActionRequestDTO : ICloneable
    {
        [DataMember]
        public string AuthorizationToken { get; set; }
        [DataMember]
        public string TaskID { get; set; }
        [DataMember]
        public DateTime RequestDate { get; set; }
        [DataMember]
        public string ServiceUri { get; set; }
        [DataMember]
        public string StreamingServiceUri { get; set; }
        [DataMember]
        public bool IsCheckRequest { get; set; }

        public ClipboardClientActionRequestDTO() { }

        /// <summary>
        /// IsCheckRequest is not among the arguments, so it stays false and a check request must
        /// set it afterwards.
        /// </summary>
        public ClipboardClientActionRequestDTO(string authorizationToken, string taskID, DateTime requestDate, string serviceUri, string streamingServiceUri)
        {
            this.AuthorizationToken = authorizationToken;
            this.TaskID = taskID;
            this.RequestDate = requestDate;
            this.ServiceUri = serviceUri;
            this.StreamingServiceUri = streamingServiceUri;
        }

        public object Clone()
        {
            return ObjectsUtils.CloneObject(this);
        }

        public string ToXml(bool omitXmlDeclaration, bool omitRootAttributes)
        {
            return ObjectsUtils.ConvertToXML(this, omitXmlDeclaration, omitRootAttributes);
        }
    }
}
