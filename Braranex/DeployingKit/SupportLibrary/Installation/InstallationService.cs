/*
 * Installs a package from a source directory into a destination directory and records each step in
 * an in-memory log list. Install first finds the package's script file and data folder and loads
 * the script, wrapping any failure there as PackageInstallationInitializationFailed before
 * anything is changed. It then checks prerequisites and runs the scripted actions in order. Each
 * action goes by its runtime type to a handler that logs, does the file or process work, and
 * rethrows unless the action ignores errors. On failure the rollback step runs and the exception
 * is rethrown. Either way a finally block marks the source directory for deletion and launches a
 * helper process or a fallback cleaner.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Braranex.DeployingKit.SupportLibrary.Exceptions;
using Braranex.DeployingKit.SupportLibrary.Installation.InstallationActions;
using Diagnostics = System.Diagnostics;

using Environment = System.Environment;

using Braranex.SDK.CommonsUtils;
using Braranex.SDK;

namespace Braranex.DeployingKit.SupportLibrary.Installation
{
    public class InstallationService : IDisposable
    {
        #region Classes
        /// <summary>
        /// Holds the paths and the loaded script that Install resolves at the start and passes to
        /// every later step.
        /// </summary>
        private class CollectedInstallationData
        {
            public DirectoryInfo DestinationDir { get; set;  }
            public FileInfo PackageProcedureFile { get; set;  }
            public DirectoryInfo PackageDataDir { get; set;  }
            public InstallationScript Procedure { get; set; }

            public CollectedInstallationData() { }
        }
        #endregion

        /// <summary>
        /// Set once by the constructor and cleared by Dispose, so Install must not be called after
        /// Dispose because every path it reads comes from here.
        /// </summary>
        private InstallationServiceSettings _Settings;

        /// <summary>
        /// Grows across calls to Install until ClearLogs empties it. Each Append helper adds
        /// exactly one entry.
        /// </summary>
        private List<LogInfo> _Logs = new List<LogInfo>();

        #region Properties
        /// <summary>
        /// Returns a read-only wrapper over the live list, so entries added after the caller gets
        /// it still show through.
        /// </summary>
        public ReadOnlyCollection<LogInfo> Logs { get { return _Logs.AsReadOnly(); } }
        #endregion

        #region Constructors
        public InstallationService(InstallationServiceSettings settings)
        {
            // Rejects a null settings object up front. The two paths inside it are not checked
            // here.
            if (settings == null)
                throw new ArgumentNullException("'settings' parameter cannot be null");

            _Settings = settings;
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// Only drops the settings reference, so the collected logs stay readable after disposal.
        /// </summary>
        public void Dispose()
        {
            _Settings = null;
        }

        /// <summary>
        /// Runs the whole install synchronously. Callers see either
        /// PackageInstallationInitializationFailed, raised before anything is touched, or the
        /// prerequisite or action exception, raised after rollback and cleanup have run.
        /// </summary>
        public void Install()
        {
            // Set once the script is loaded, so a rollback after a failed prerequisite check has
            // its procedure.
            CollectedInstallationData collectedData = null;

            AppendInfoLog("Collecting data...");

            var newCollectedData = new CollectedInstallationData();

            try
            {
                newCollectedData.DestinationDir = new DirectoryInfo(_Settings.DestinationPath);
                // The script is installScript.xml and the data is the Data folder, both inside a
                // folder named package under the source directory.
                newCollectedData.PackageProcedureFile = new FileInfo(PathsUtils.CombineWinPath(_Settings.SourcePackageDirectoryPath, "package", "installScript.xml"));
                newCollectedData.PackageDataDir = new DirectoryInfo(PathsUtils.CombineWinPath(_Settings.SourcePackageDirectoryPath, "package", "Data"));

                // All three must exist, including the destination directory, otherwise
                // initialization fails before any action runs.
                if (!(newCollectedData.DestinationDir.Exists && newCollectedData.PackageProcedureFile.Exists && newCollectedData.PackageDataDir.Exists))
                    throw new PackageInstallationInitializationFailed("Cannot find the package procedure file or the package data directory");

                newCollectedData.Procedure = InstallationScript.GetNewFromFile(newCollectedData.PackageProcedureFile.FullName);
            }
            catch (Exception ex)
            {
                // Wraps every initialization error, including the one thrown just above, so this
                // phase surfaces as one exception type with the original kept as the inner
                // exception.
                throw new PackageInstallationInitializationFailed(ex.Message, ex);
            }

            try
            {
                collectedData = newCollectedData;

                AppendInfoLog("Checking prerequistes...");

                // Prerequisites are checked before any action runs, so a failure here leaves the
                // destination untouched by the procedure.
                checkPrerequisites(newCollectedData);

                AppendInfoLog("Running installation procedure...");

                runInstallationProcedure(collectedData);
            }
            catch (Exception ex)
            {
                // Logs the full exception text before rollback, so the cause is recorded even if
                // rollback itself throws.
                AppendErrorLog(ex.ToString());

                AppendInfoLog("Executing rollback procedure...");

                runRollbackProcedure(collectedData);

                // After rollback the failure still reaches the caller, and the finally block below
                // runs before it propagates.
                throw ex;
            }
            finally
            {
                AppendInfoLog("Executing temporary installation data cleaning...");

                // Cleanup runs whether the procedure succeeded or failed, but not when
                // initialization failed, because that throw happens before this try. The result is
                // only logged, so a failed cleanup never changes the outcome of Install.
                var result = tryRunTemporaryInstallationDataCleaner(_Settings.SourcePackageDirectoryPath);

                AppendInfoLog("Temporary installation data cleaning completed with result: " + result.ToString());
            }
        }
        #endregion

        #region Installation Risolutivity
        /// <summary>
        /// Only one prerequisite exists. When the script demands it, the destination directory must
        /// exist on disk at the moment of the check.
        /// </summary>
        private void checkPrerequisites(CollectedInstallationData collectedData)
        {
            if (collectedData.Procedure.Prerequisites.DestinationMustExists && !Directory.Exists(_Settings.DestinationPath))
                throw new PackagePrerequisitesCheckFailedException("Destination directory must exists");   
        }

        /// <summary>
        /// Actions run in script order. A handler that throws stops the loop and sends Install into
        /// rollback. Action types matched by none of the four checks are skipped without any log
        /// entry.
        /// </summary>
        private void runInstallationProcedure(CollectedInstallationData collectedData)
        {
            foreach (var action in collectedData.Procedure.InstallationProcedure)
            {
                if (action is CopyDataOnDestination)
                    installActions_copyDataOnDestination(collectedData, action);
                else if (action is DeleteDirectory)
                    installActions_deleteDirectory(collectedData, action);
                else if (action is DeleteFiles)
                    installActions_deleteFiles(collectedData, action);
                else if (action is RunExecutable)
                    installActions_runExecutable(collectedData, action);
            }
        }

        private void runRollbackProcedure(CollectedInstallationData collectedData)
        {
            foreach (RollbackAction action in collectedData.Procedure.RollbackProcedure)
            {
                // do nothing...
            }
        }

        /// <summary>
        /// Generic only in signature. The body relies on the cast to CopyDataOnDestination, and the
        /// dispatcher calls it only for that type.
        /// </summary>
        private void installActions_copyDataOnDestination<T>(CollectedInstallationData collectedData, T action)
            where T : InstallationAction
        {
            AppendDebugLog("Installation action (Copy data on destination) - Started...");

            var specificAction = action as CopyDataOnDestination;

            AppendDebugLog("Installation action (Copy data on destination) - Params: " + string.Format("ClearDestinationBeforeCopy={0}", specificAction.ClearDestinationBeforeCopy));

            try
            {
                // Clearing deletes every top-level file and every subdirectory recursively, so the
                // destination is empty before the copy.
                if (specificAction.ClearDestinationBeforeCopy)
                {
                    collectedData.DestinationDir.GetFiles().ForEach((f) => { f.Delete(); });
                    collectedData.DestinationDir.GetDirectories().ForEach((d) => { d.Delete(true); });
                }

                // Top-level files are copied first and subdirectories second, both through helpers
                // called on the path strings, with the destination path as the target.
                foreach (FileInfo file in collectedData.PackageDataDir.GetFiles())
                    file.FullName.CopyTo(_Settings.DestinationPath, true);

                foreach (DirectoryInfo dir in collectedData.PackageDataDir.GetDirectories())
                    dir.FullName.CopyAsSubDirectory(_Settings.DestinationPath, true, true);

                AppendDebugLog("Installation action (Copy data on destination) - Succesfully completed");
            }
            catch (Exception ex)
            {
                AppendErrorLog("Installation action (Copy data on destination) - Failed", ex);

                // IgnoreErrors comes from InstallationAction. When it is true, the failure is only
                // logged and the next action runs.
                if (specificAction.IgnoreErrors == false)
                    throw ex;
            }
        }

        private void installActions_deleteDirectory<T>(CollectedInstallationData collectedData, T action)
            where T : InstallationAction
        {
            AppendDebugLog("Installation action (Directory deletion) - Started...");

            var specificAction = action as DeleteDirectory;

            AppendDebugLog("Installation action (Directory deletion) - Params: " + string.Format("Path='{0}'", specificAction.Path));

            try
            {
                // The path goes through parseInstallerPath, so it may be absolute, relative to the
                // destination, or contain markers. A missing directory is not treated as an error.
                var sourceDir = new DirectoryInfo(parseInstallerPath(specificAction.Path));
                if (sourceDir.Exists)
                    sourceDir.Delete(true);

                AppendDebugLog("Installation action (Directory deletion) - Succesfully completed");
            }
            catch (Exception ex)
            {
                AppendErrorLog("Installation action (Directory deletion) - Failed", ex);

                if (specificAction.IgnoreErrors == false)
                    throw ex;
            }
        }

        private void installActions_deleteFiles<T>(CollectedInstallationData collectedData, T action)
            where T : InstallationAction
        {
            AppendDebugLog("Installation action (Files deletion) - Started...");

            var specificAction = action as DeleteFiles;

            AppendDebugLog("Installation action (Files deletion) - Params: " + string.Format("DirectoryPath='{0}' | SearchPattern='{1}'",
                                                                                              specificAction.DirectoryPath,
                                                                                              specificAction.SearchPattern));

            try
            {
                var sourceDir = new DirectoryInfo(parseInstallerPath(specificAction.DirectoryPath));
                // Only files directly inside the directory that match the pattern are deleted. A
                // missing directory is skipped without error.
                if (sourceDir.Exists)
                    sourceDir.GetFiles(specificAction.SearchPattern, SearchOption.TopDirectoryOnly).ForEach((f) => { f.Delete(); });

                AppendDebugLog("Installation action (Files deletion) - Succesfully completed");
            }
            catch (Exception ex)
            {
                AppendErrorLog("Installation action (Files deletion) - Failed", ex);

                if (specificAction.IgnoreErrors == false)
                    throw ex;
            }
        }

        private void installActions_runExecutable<T>(CollectedInstallationData collectedData, T action)
            where T : InstallationAction
        {
            AppendDebugLog("Installation action (Run executable) - Started...");

            var specificAction = action as RunExecutable;

            AppendDebugLog("Installation action (Run executable) - Params: " + string.Format("FilePath={0}",
                                                                                             specificAction.FilePath));
            
            try
            {
                // The file path is resolved the same way as the deletion paths, so it may be
                // relative to the destination or contain markers.
                var file = new FileInfo(parseInstallerPath(specificAction.FilePath));

                // Process.Start returns without waiting for the program to finish, and the using
                // block disposes only the process handle. The action therefore counts as completed
                // once the program is launched, whatever its exit code.
                using (Diagnostics.Process.Start(new Diagnostics.ProcessStartInfo()
                                            {
                                                FileName = file.FullName,
                                                Arguments = specificAction.Arguments
                                            })) { }

                AppendDebugLog("Installation action (Run executable) - Succesfully completed");
            }
            catch (Exception ex)
            {
                AppendErrorLog("Installation action (Run executable) - Failed", ex);

                if (specificAction.IgnoreErrors == false)
                    throw ex;
            }
        }

        #endregion

        /// <summary>
        /// Returns true once the helper process is started, returns the fallback cleaner's own
        /// result when the destination is missing, and returns false on any exception.
        /// </summary>
        private bool tryRunTemporaryInstallationDataCleaner(string tempInstallationDataDirPath)
        {
            try
            {
                var tempInstallationDataDir = new DirectoryInfo(tempInstallationDataDirPath);

                if (tempInstallationDataDir.Exists)
                {
                    // Writes an empty hidden marker file into the source package directory, only
                    // if one is not already there.
                    var deletionMarkerFilePath = PathsUtils.CombineWinPath(tempInstallationDataDir.FullName, Constants.Installer.DIR_DELETION_MARKER_FILE_NAME);
                    if (!File.Exists(deletionMarkerFilePath))
                    {
                        File.WriteAllText(deletionMarkerFilePath, "");
                        File.SetAttributes(deletionMarkerFilePath, FileAttributes.Hidden);
                    }
                }

                var installedDir = new DirectoryInfo(_Settings.DestinationPath);

                if (installedDir.Exists)
                {
                    // The helper executable is searched in every subdirectory of the destination
                    // and the first match is used. If none is found, FirstOrDefault gives null,
                    // reading FullName throws, and the catch turns that into false.
                    var installerFile = installedDir.GetFiles("DeployingKit.InstallerEngine.exe", SearchOption.AllDirectories).FirstOrDefault();
                    var arguments = new System.Text.StringBuilder();

                    // Builds the helper's command line. The "-c" format has no placeholder, so
                    // installedDir is not inserted. For process id 4120 named Setup, the arguments
                    // read -c -pid=4120 -pn="Setup" with a trailing space.
                    arguments.AppendFormat("-c", installedDir).Append(" ");
                    arguments.AppendFormat("-pid={0}", Diagnostics.Process.GetCurrentProcess().Id.ToString()).Append(" ");
                    arguments.AppendFormat("-pn=\"{0}\"", Diagnostics.Process.GetCurrentProcess().ProcessName).Append(" ");

                    Diagnostics.Process.Start(new Diagnostics.ProcessStartInfo(installerFile.FullName, arguments.ToString()));

                    return true;
                }
                else
                {
                    // Without an installed destination there is no helper to launch, so
                    // Utils.TryCleanTemporaryInstallationData decides the result.
                    return Utils.TryCleanTemporaryInstallationData();
                }
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// A path without "?" is returned unchanged when absolute, otherwise it is resolved against
        /// the destination. A path containing "?" has every known marker replaced by its directory,
        /// and the result is resolved against the destination only if it is still relative.
        /// </summary>
        private string parseInstallerPath(string sourcePath)
        {
            if (sourcePath.IndexOf("?") < 0)
            {
                if (!PathsUtils.IsRelative(sourcePath))
                    return sourcePath;

                sourcePath = PathsUtils.GetAbsoluteWinPath(_Settings.DestinationPath, sourcePath);

                return sourcePath;
            }

            string resultPath = sourcePath;

            // The markers are replaced in this listed order with plain string Replace, so a marker
            // missing from the path leaves it unchanged. Each folder lookup runs even when its
            // marker is absent.
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.DESTINATION_DIR, _Settings.DestinationPath);
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.PACKAGE_DIR, _Settings.SourcePackageDirectoryPath);

            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.APPLICATION_DATA, Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.COMMON_APPLICATION_DATA, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.COMMON_PROGRAM_FILES, Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.COMMON_PROGRAM_FILES_X86, Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.COMMON_START_MENU, Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.DESKTOP, Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.DESKTOP_DIRECTORY, Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.SYSTEM, Environment.GetFolderPath(Environment.SpecialFolder.System));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.SYSTEM_X86, Environment.GetFolderPath(Environment.SpecialFolder.SystemX86));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.WINDOWS, Environment.GetFolderPath(Environment.SpecialFolder.Windows));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.START_MENU, Environment.GetFolderPath(Environment.SpecialFolder.StartMenu));
            resultPath = resultPath.Replace(Constants.Installer.PathMarkers.LOCAL_APPLICATION_DATA, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

            if (PathsUtils.IsRelative(resultPath))
                resultPath = PathsUtils.GetAbsoluteWinPath(_Settings.DestinationPath, resultPath);

            return resultPath;
        }

        #region Logs methods
        /// <summary>
        /// Empties the shared log list. Wrappers already taken from Logs show the emptied list too.
        /// </summary>
        public void ClearLogs() 
        {
            _Logs.Clear();
        }

        /// <summary>
        /// Stores the exception's ToString output, which includes its type, message and stack
        /// trace.
        /// </summary>
        private void AppendErrorLog(string message, Exception ex)
        {
            _Logs.Add(new LogInfo(LogInfo.LogTypes.ErrorLog, ex.ToString()));
        }

        private void AppendErrorLog(string message)
        {
            _Logs.Add(new LogInfo(LogInfo.LogTypes.ErrorLog, message));
        }

        private void AppendInfoLog(string message)
        {
            _Logs.Add(new LogInfo(LogInfo.LogTypes.InfoLog, message));
        }

        private void AppendDebugLog(string message)
        {
            _Logs.Add(new LogInfo(LogInfo.LogTypes.DebugLog, message));
        }

        private void AppendAlertLog(string message)
        {
            _Logs.Add(new LogInfo(LogInfo.LogTypes.AlertLog, message));
        }
        #endregion
    }
}
