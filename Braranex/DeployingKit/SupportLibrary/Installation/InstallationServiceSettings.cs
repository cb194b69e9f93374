/*
 * Carries the two paths InstallationService reads: the source package directory and the install
 * destination. Both are plain settable properties, never checked here.
 */
namespace Braranex.DeployingKit.SupportLibrary.Installation
{
    public class InstallationServiceSettings
    {
        #region Properties
        public string SourcePackageDirectoryPath { get; set; }
        public string DestinationPath { get; set; }
        #endregion

        #region Constructors
        public InstallationServiceSettings() { }
        #endregion
    }
}
