/*
 * Defines an abstract exception base whose two constructors pass a message, and optionally an
 * inner exception, straight to Exception.
 */
using System;

namespace Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions
{
    /// <summary>
    /// Being abstract, it can be thrown only through a derived type.
    /// </summary>
    public abstract class ServiceRequestFailedException : Exception
    {
        public ServiceRequestFailedException(string message) :
            base(message)
        {}

        public ServiceRequestFailedException(string message, Exception innerException) :
            base(message, innerException)
        {}
    }
}
