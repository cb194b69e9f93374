/*
 * Defines a BaseException subclass whose only constructor passes its message to the base.
 */
namespace Braranex.DeployingKit.SupportLibrary.Exceptions
{
    public class AppProcessWaitTimeoutReachedException : BaseException { public AppProcessWaitTimeoutReachedException(string message) : base(message) { } }

}
