using System;
using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail;

namespace Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions
{
    /// <summary>
    /// Defines an exception to throw for invalid request values.
    /// </summary>
    public class RequestValidationException : Exception
    {
        private string _MessageStr;

        /// <summary>
        /// This property is never assigned in this class and stays null.
        /// </summary>
        public SendMailRequest Request { get; private set; }

        /// <summary>
        /// Initialize a new instance with given invalidity message.
        /// </summary>
        public RequestValidationException(string invalidityMessage)
        {
            // The text is kept in a private field that Message below formats for every reader,
            // including those that catch a plain Exception.
            this._MessageStr = invalidityMessage;
        }

        /// <summary>
        /// Gets detailed exception message overloading default message property.
        /// </summary>
        public override string Message { get { return String.Format("Validation failure for request:{0}{1}", Environment.NewLine, this._MessageStr); } }
    }
}
