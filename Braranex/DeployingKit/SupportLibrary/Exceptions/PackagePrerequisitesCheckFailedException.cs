/*
 * Defines a BaseException subclass whose single constructor forwards a message to BaseException.
 */
namespace Braranex.DeployingKit.SupportLibrary.Exceptions
{
    public class PackagePrerequisitesCheckFailedException : BaseException { public PackagePrerequisitesCheckFailedException(string message) : base(message) { } }

}
