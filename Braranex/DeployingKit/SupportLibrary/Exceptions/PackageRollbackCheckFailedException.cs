/*
 * Declares a message-only BaseException subclass; its constructor hands the text to the base.
 */
namespace Braranex.DeployingKit.SupportLibrary.Exceptions
{
    public class PackageRollbackCheckFailedException : BaseException { public PackageRollbackCheckFailedException(string message) : base(message) { } }

}
