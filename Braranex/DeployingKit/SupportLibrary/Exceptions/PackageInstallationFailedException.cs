/*
 * A BaseException subclass thrown by RunPackageInstaller when no installer engine executable can
 * be found.
 */
namespace Braranex.DeployingKit.SupportLibrary.Exceptions
{
    public class PackageInstallationFailedException : BaseException { public PackageInstallationFailedException(string message) : base(message) { } }

}
