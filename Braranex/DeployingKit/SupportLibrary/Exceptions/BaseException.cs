/*
 * Exception base class whose two constructors only pass the message and inner exception on to
 * Exception.
 */
using System;

namespace Braranex.DeployingKit.SupportLibrary.Exceptions
{
    public class BaseException : Exception { public BaseException(string message) : base(message) { } public BaseException(string message, Exception innerException) : base(message, innerException) { } }

}
