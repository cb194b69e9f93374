/*
 * A BaseException subclass thrown by RunPackageInstaller when the unpacked package lacks
 * installScript.xml or Data.
 */
namespace Braranex.DeployingKit.SupportLibrary.Exceptions
{
    public class InvalidInstallationPackageException : BaseException { public InvalidInstallationPackageException(string message) : base(message) { } }

}
