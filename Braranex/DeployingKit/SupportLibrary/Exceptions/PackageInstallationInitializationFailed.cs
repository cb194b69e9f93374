/*
 * Derives from BaseException and adds only its own type, so callers can catch this failure apart
 * from others.
 */
using System;

namespace Braranex.DeployingKit.SupportLibrary.Exceptions
{
    public class PackageInstallationInitializationFailed : BaseException { public PackageInstallationInitializationFailed(string message) : base(message) { } public PackageInstallationInitializationFailed(string message, Exception innerException) : base(message, innerException) { } }

}
