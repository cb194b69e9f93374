/*
 * Checks an update source for versions newer than the running application and installs a chosen
 * one by handing off to an external installer process. CheckForUpdates reads the source's summary
 * file, sorts its versions and compares them with the base assembly's version; a successful result
 * is cached with its time so UpdateToLatestVersion can reuse it for five minutes.
 * UpdateToSpecificVersion then confirms the package exists, downloads it into a fresh temporary
 * folder, unpacks it and launches the installer engine, after which ApplicationClosingRequired
 * asks the host to exit. Progress and completion go out through events, and failures collect in a
 * log list that GetLogs drains.
 */
using Ionic.Zip;
using Braranex.DeployingKit.SupportLibrary.Packages;
using Braranex.SDK;
using Braranex.SDK.CommonsUtils;
using Braranex.DeployingKit.SupportLibrary.InternalSDK.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace Braranex.DeployingKit.SupportLibrary
{
    /// <summary>
    /// One instance serves one update source and one destination folder; the two in-progress flags
    /// make a second check or update started while one is running return early instead of running.
    /// </summary>
    public class UpdatingService : IDisposable
    {
        #region Data Classes

        /// <summary>
        /// Payload of UpdateProgress: StepIndex runs from 1 to 3 and is always paired with the
        /// ProgressSteps member one below it, e.g. step 2 with PackageDownloading;
        /// ProgressPercentage restarts at 0 for each step.
        /// </summary>
        public class UpdateProgressEventArgs : EventArgs
        {
            #region Props

            /// <summary>
            /// Fixed at three to match the Initialization, PackageDownloading and
            /// InstallationInProgress steps raised by UpdateToSpecificVersion; TotalSteps exposes
            /// it read-only.
            /// </summary>
            private int TOTAL_STEPS = 3;

            /// <summary>
            /// The index of the step
            /// </summary>
            public int StepIndex { get; set; }

            /// <summary>
            /// The total steps
            /// </summary>
            public int TotalSteps
            {
                get { return TOTAL_STEPS; }
            }

            /// <summary>
            /// The percentage of the current step completion
            /// </summary>
            public int ProgressPercentage { get; set; }

            /// <summary>
            /// Indica il livello
            /// </summary>
            public ProgressSteps ProgressLevel { get; set; }

            #endregion

            #region Enums

            /// <summary>
            /// Each member's value is the StepIndex minus one that OnUpdateProgress is called with.
            /// </summary>
            public enum ProgressSteps
            {
                Initialization = 0,
                PackageDownloading = 1,
                InstallationInProgress = 2
            }

            #endregion

            public UpdateProgressEventArgs(int stepIndex, ProgressSteps level, int percentage)
            {
                this.ProgressPercentage = percentage;
                this.ProgressLevel = level;
                this.StepIndex = stepIndex;
            }
        }

        /// <summary>
        /// Carries the outcome of a check started by CheckForUpdatesAsync to UpdatesCheckCompleted
        /// subscribers.
        /// </summary>
        public class UpdatesCheckCompletedEventArgs : EventArgs
        {
            private UpdatesCheckResult _checkResult;

            public UpdatesCheckResult CheckResult { get { return _checkResult; } }

            public UpdatesCheckCompletedEventArgs(UpdatesCheckResult checkResult)
            {
                _checkResult = checkResult;
            }
        }

        /// <summary>
        /// Orders package versions ascending so that the last item of a sorted list is the newest
        /// one.
        /// </summary>
        private class PackageVersionComparer : IComparer<PackageVersion>
        {
            public static PackageVersionComparer New()
            {
                return new PackageVersionComparer();
            }

            public int Compare(PackageVersion x, PackageVersion y)
            {
                // A null entry throws, which makes List.Sort fail; CheckForUpdates catches that
                // and reports UnexpectedError.
                if (x == null || y == null) { throw new ArgumentException("Comapred items cannnot be null"); }

                // Two null Values compare equal and a null Value sorts before any non-null one, so
                // entries without a version end up first.
                if (x.Value == null && y.Value == null) { return 0; }
                if (x.Value == null && y.Value != null) { return -1; }
                if (x.Value != null && y.Value == null) { return 1; }

                return x.Value.CompareTo(y.Value);
            }
        }

        /// <summary>
        /// Wraps the outcome of reading the summary file so CheckForUpdates can tell an unreachable
        /// source apart from other failures.
        /// </summary>
        private class PackageUpdateSummaryFileResponse
        {
            public enum Results
            {
                FileFound = 0,
                UnknownError = -1,
                SourceUnreacheable = -10
            }

            public Results Result { get; set; }
            public PackageSummaryFile File { get; set; }

            public PackageUpdateSummaryFileResponse(Results result)
            {
                Result = result;
                File = null;
            }

            /// <summary>
            /// A null file, e.g. XML that deserialized to nothing, is reported as UnknownError; so
            /// File is non-null only when Result is FileFound.
            /// </summary>
            public PackageUpdateSummaryFileResponse(PackageSummaryFile file)
            {
                if (file == null)
                {
                    Result = Results.UnknownError;
                    File = file;
                }
                else
                {
                    Result = Results.FileFound;
                    File = file;
                }
            }
        }

        #endregion

        #region Vars

        /// <summary>
        /// Raised right after the installer process is started; the installer receives this
        /// process's id and name, so subscribers are the ones to close the application.
        /// </summary>
        public event Action<object, EventArgs> ApplicationClosingRequired;

        public event Action<object, UpdateProgressEventArgs> UpdateProgress;

        public event Action<object, UpdatesCheckCompletedEventArgs> UpdatesCheckCompleted;

        #region Privates

        private UpdateSource _UpdateSource;

        private string _DestinationDirPath;

        private Assembly _BaseAssembly;

        /// <summary>
        /// Parent folder for per-update temporary folders; each UpdateToSpecificVersion call
        /// creates a subfolder named by an upper-case GUID beneath it.
        /// </summary>
        private DirectoryInfo unpackDir = new DirectoryInfo(Constants.Installer.TempInstallationDataDirPath);

        /// <summary>
        /// Error entries added by the private Append methods; GetLogs and GetLogsAsText hand them
        /// out and then clear the list.
        /// </summary>
        private IList<LogInfo> _Logs = new List<LogInfo>();

        private bool _UpdateInProgress;

        private bool _UpdatesCheckInProgress;

        /// <summary>
        /// Guards only the check-and-set of _UpdatesCheckInProgress, so a second concurrent
        /// CheckForUpdates returns UpdatesCheckCancelled at once instead of waiting for the first.
        /// </summary>
        private readonly object _UpdatesCheckLock = new object();
        
        /// <summary>
        /// Handed to the web client as the request timeout when the summary file is fetched over
        /// HTTP or FTP; the directory source does not use it.
        /// </summary>
        private int _UpdatesCheckTimeout = 60000;

        /// <summary>
        /// Stamped when every CheckForUpdates call that got past the in-progress guard ends,
        /// successful or not; UpdateToLatestVersion measures the age of the cached result from it.
        /// </summary>
        private DateTime? LatestUpdateCheck;

        // il risultato dell'ultimo check eseguito
        private UpdatesCheckResult latestUpdateCheckResult;

        /// <summary>
        /// Drives recurring checks; it receives this instance and is started and stopped by
        /// StartRecurrentUpdatesCheck, StopRecurrentUpdatesCheck and UpdateToLatestVersion.
        /// </summary>
        private UpdatingTimer _updatesCheckTimer;

        private bool _disposed = false;

        #endregion

        #endregion

        #region Constructors & Destructor

        public UpdatingService(UpdateSource source, string destinationDirPath)
            : this(source, destinationDirPath, Assembly.GetEntryAssembly()) { }

        /// <summary>
        /// baseAssembly supplies the installed version that every check compares against; the
        /// shorter constructor passes the entry assembly.
        /// </summary>
        public UpdatingService(UpdateSource source, string destinationDirPath, Assembly baseAssembly)
        {
            _UpdateSource = source;
            _DestinationDirPath = destinationDirPath;
            _BaseAssembly = baseAssembly;
            _updatesCheckTimer = new UpdatingTimer(this);
        }

        /// <summary>
        /// Disposes the timer and resets state; afterwards _Logs is null, so GetLogsAsText returns
        /// an empty string.
        /// </summary>
        public void Dispose()
        {
            if (_updatesCheckTimer != null) { _updatesCheckTimer.Dispose(); }
            _updatesCheckTimer = null;

            _UpdateInProgress = false;
            _UpdatesCheckInProgress = false;
            _Logs = null;
            _disposed = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Restituisce se il meccanismo di update automatico è attivo
        /// </summary>
        public bool UpdatesCheckTimerIsRunning { get { return _updatesCheckTimer.IsRunning; } }

        public bool UpdatesCheckInProgress { get { return _UpdatesCheckInProgress; } }

        public bool UpdateInProgress { get { return _UpdateInProgress; } }

        /// <summary>
        /// Restituisce il timeout per verifica della comunicazione col servizio di aggiornamento
        /// </summary>
        public int UpdatesCheckTimeout { get { return _UpdatesCheckTimeout; } }

        #endregion

        #region Protected EventHandlers

        protected void OnApplicationClosingRequired(EventArgs e)
        {
            if (ApplicationClosingRequired != null) { ApplicationClosingRequired(this, e); }
        }

        /// <summary>
        /// Builds a new UpdateProgressEventArgs for each report, so subscribers can keep the
        /// arguments they receive.
        /// </summary>
        protected void OnUpdateProgress(int stepIndex, UpdateProgressEventArgs.ProgressSteps step, int percentage)
        {
            if (UpdateProgress != null) { UpdateProgress(this, new UpdateProgressEventArgs(stepIndex, step, percentage)); }
        }

        protected void OnUpdatesCheckCompleted(UpdatesCheckCompletedEventArgs e)
        {
            if (UpdatesCheckCompleted != null) { UpdatesCheckCompleted(this, e); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies the entries to an array before clearing, so the caller keeps a snapshot and each
        /// entry is handed out only once.
        /// </summary>
        public IEnumerable<LogInfo> GetLogs()
        {
            var logs = _Logs.ToArray();
            _Logs.Clear();
            return logs;
        }

        /// <summary>
        /// Formats each entry as "[time] type message" with a 12-hour clock and milliseconds, one
        /// per line, then clears the list as GetLogs does.
        /// </summary>
        public string GetLogsAsText()
        {
            if (_Logs == null) { return string.Empty; }

            var builder = new StringBuilder();
            foreach (var log in _Logs)
            {
                builder.AppendFormat("[{0}] {1} {2}", log.LogTime.ToString("hh:mm:ss.fff"), log.LogType.ToString(), log.Message.NotNull()).AppendLine();
            }

            _Logs.Clear();
            return builder.ToString();
        }

        /// <summary>
        /// Runs CheckForUpdates on a task; the continuation raises UpdatesCheckCompleted on a task
        /// thread rather than the calling thread. CheckForUpdates catches errors inside its try
        /// block, so the continuation normally reads a result object.
        /// </summary>
        public void CheckForUpdatesAsync()
        {
            System.Threading.Tasks.Task<UpdatesCheckResult>.
                Factory.
                StartNew(() => {
                    return CheckForUpdates();
                }).
                ContinueWith(o => {
                    OnUpdatesCheckCompleted(new UpdatesCheckCompletedEventArgs(o.Result));
                });
        }

        /// <summary>
        /// Returns a result object instead of throwing: an overlapping call gives
        /// UpdatesCheckCancelled, an unreachable source UpdatesSourceNotReacheable, and any other
        /// failure UnexpectedError.
        /// </summary>
        public UpdatesCheckResult CheckForUpdates()
        {
            lock (_UpdatesCheckLock)
            {
                // The flag is set inside the lock but cleared in the finally block below, so the
                // cancelled return here leaves the running check untouched.
                if (_UpdatesCheckInProgress) { return new UpdatesCheckResult(UpdatesCheckResult.UpdatesCheckResults.UpdatesCheckCancelled); }

                _UpdatesCheckInProgress = true;
            }
            try
            {
                var packageUpdateFileRes = GetPackageUpdatesSummaryFile(_UpdateSource, _UpdatesCheckTimeout);
                if (packageUpdateFileRes.Result == PackageUpdateSummaryFileResponse.Results.SourceUnreacheable)
                {
                    return new UpdatesCheckResult(UpdatesCheckResult.UpdatesCheckResults.UpdatesSourceNotReacheable);
                }
                else if (packageUpdateFileRes.Result != PackageUpdateSummaryFileResponse.Results.FileFound)
                {
                    return new UpdatesCheckResult(UpdatesCheckResult.UpdatesCheckResults.UnexpectedError);
                }

                var packageUpdateFile = packageUpdateFileRes.File;
                // Sorting ascending with PackageVersionComparer puts the newest version last,
                // which the next line and both loops below rely on.
                if (packageUpdateFile.Versions != null) { packageUpdateFile.Versions.Sort(PackageVersionComparer.New()); }

                // ottengo la versione corrente e quella del pacchetto
                var currentVersion = _BaseAssembly.GetName().Version;

                // Null when the file lists no versions, which leads to NoAvailableUpdates just
                // below.
                var latestVersion = (packageUpdateFile.Versions == null || packageUpdateFile.Versions.Count == 0) ? null : packageUpdateFile.Versions[packageUpdateFile.Versions.Count - 1].Value;

                // SE la versione più recente non esiste --> no update
                // SE la versione più recente e pari alla corrente --> no update
                // SE la versione più recente è maggiore della corrente --> update
                var checkResult = new UpdatesCheckResult(UpdatesCheckResult.UpdatesCheckResults.NoAvailableUpdates);

                if (latestVersion == null)
                {
                    checkResult.Result = UpdatesCheckResult.UpdatesCheckResults.NoAvailableUpdates;
                    checkResult.LatestAvailableVersion = null;
                    checkResult.NextAvailableVersion = null;
                    return checkResult;
                }
                else if (currentVersion.CompareTo(latestVersion) == 0)
                {
                    checkResult.Result = UpdatesCheckResult.UpdatesCheckResults.NoAvailableUpdates;
                    checkResult.LatestAvailableVersion = latestVersion;
                    checkResult.NextAvailableVersion = null;
                    return checkResult;
                }
                else if (currentVersion.CompareTo(latestVersion) > 0)
                {
                    // The installed build is newer than anything offered, e.g. 2.1 installed with
                    // 2.0 as latest; the latest is reported as a rollback target and marked
                    // hidden.
                    checkResult.Result = UpdatesCheckResult.UpdatesCheckResults.RollbackToLatestVersion;
                    checkResult.NextAvailableVersionIsHidden = true;
                    checkResult.LatestAvailableVersion = latestVersion;
                    checkResult.NextAvailableVersion = null;
                    return checkResult;
                }

                // Reaching here means the installed version is older than the latest one offered.
                checkResult.LatestAvailableVersion = latestVersion;

                // Set once the loop passes the entry equal to the installed version, so the
                // following entry becomes the next version. Example: versions 1.0, 1.1, 1.2, 2.0
                // with 1.1 installed set the flag at 1.1 and make 1.2 the NextAvailableVersion on
                // the following pass.
                bool foundNextAvailableVersion = false;
                foreach (var currPkgVer in packageUpdateFile.Versions)
                {
                    // verifico se è stata trovato la versione successiva alla corrente
                    if (foundNextAvailableVersion)
                    {
                        checkResult.Result = UpdatesCheckResult.UpdatesCheckResults.NewVersionAvailable;
                        checkResult.NextAvailableVersion = currPkgVer.Value;
                        checkResult.NextAvailableVersionIsHidden = currPkgVer.HiddenInstallation;
                        foundNextAvailableVersion = false;
                    }

                    // verifico se la corrente è la versione corrente della app
                    if (currentVersion.CompareTo(currPkgVer.Value) == 0)
                    {
                        foundNextAvailableVersion = true;
                    }

                    // se 'npk-mir-ver' esiste --> verifico se la versione più recente richiede delle versioni precendenti
                    if (currPkgVer.MinimumRequiredVersion != null)
                    {
                        // An entry that needs a newer base than the one installed stops the scan
                        // and becomes the fallback target. Example: 2.0 requiring 1.2 with 1.1
                        // installed sets latestVersion to 2.0 and breaks; a next version already
                        // found at 1.2 is kept.
                        if (currPkgVer.MinimumRequiredVersion.CompareTo(currentVersion) > 0)
                        {
                            latestVersion = currPkgVer.Value;
                            break;
                        }
                    }
                }

                // SE il ciclo non ha trovato la versione successiva --> la successiva è la più recente
                // (o quella che richiede una versione minima)
                if (checkResult.NextAvailableVersion == null)
                {
                    // verifico se la versione successiva è la più recente
                    foreach (var currPkgVer in packageUpdateFile.Versions)
                    {
                        // Runs only when no next version was found, e.g. 1.05 installed and absent
                        // from the list: the entry equal to latestVersion, the newest one or the
                        // one whose minimum stopped the scan, becomes the target.
                        if (currPkgVer.Value.Equals(latestVersion))
                        {
                            checkResult.Result = UpdatesCheckResult.UpdatesCheckResults.NewVersionAvailable;
                            checkResult.NextAvailableVersion = currPkgVer.Value;
                            checkResult.NextAvailableVersionIsHidden = currPkgVer.HiddenInstallation;
                            foundNextAvailableVersion = false;
                            break;
                        }
                    }
                }

                // Only this path updates the cache; the early returns above leave any previously
                // cached result in place.
                latestUpdateCheckResult = checkResult;
                return checkResult;
            }
            catch (Exception ex)
            {
                // The exception text goes to the log list, where GetLogs can pick it up.
                AppendErrorLog("Updates check failed", ex);
                return new UpdatesCheckResult(UpdatesCheckResult.UpdatesCheckResults.UnexpectedError);
            }
            finally
            {
                // Runs for every outcome past the lock, including the early returns, so the flag
                // is always released and the timestamp always refreshed.
                LatestUpdateCheck = DateTime.Now;
                _UpdatesCheckInProgress = false;
            }
        }

        /// <summary>
        /// Runs UpdateToSpecificVersion on a task and passes its result to updateCompletedAction
        /// from the continuation thread.
        /// </summary>
        public void UpdateToSpecificVersionAsync(Version version, bool enableLogging, Action<UpdateResult> updateCompletedAction)
        {
            System.Threading.Tasks.Task<UpdateResult>.
                Factory.
                StartNew(() => {
                    return UpdateToSpecificVersion(version, enableLogging);
                }).
                ContinueWith(o => { updateCompletedAction(o.Result); });
        }

        /// <summary>
        /// Runs three steps in order and reports each at 0 and 100 percent, with installation
        /// adding 10 and 20 from RunPackageInstaller. Any exception deletes the temporary folder
        /// and returns UnexpectedError; on success the folder is kept because the launched
        /// installer reads the package from it.
        /// </summary>
        public UpdateResult UpdateToSpecificVersion(Version version, bool enableLogging)
        {
            #region Update Data Initialization (Step 1 of 3)

            Guid updateTempDirGuid = Guid.NewGuid();
            string updateTempDirName = updateTempDirGuid.ToString().ToUpper();
            // Each call gets its own folder, <unpackDir>\<upper-case GUID>, so repeated updates do
            // not share files.
            string updateTempDirPath = PathsUtils.CombineWinPath(new string[] { unpackDir.FullName, updateTempDirName });

            try
            {
                OnUpdateProgress(1, UpdateProgressEventArgs.ProgressSteps.Initialization, 0);

                // il versionify concettualmente verifica l'esistenza del pacchetto richiesto
                if (!CheckPackageExistence(version))
                {
                    // A missing package ends the update before any folder is created.
                    return new UpdateResult(UpdateResult.UpdateResults.NoAvailableUpdates);
                }

                OnUpdateProgress(1, UpdateProgressEventArgs.ProgressSteps.Initialization, 100);

                #endregion

                #region Package downloading (Step 2 of 3)

                OnUpdateProgress(2, UpdateProgressEventArgs.ProgressSteps.PackageDownloading, 0);

                // creare dir temporanea di update
                DirectoriesUtils.TryToCreate(updateTempDirPath);

                // download pacchetto
                if (DownloadPackage(version, updateTempDirPath) == null) { throw new Exception("The package cannot be downloaded"); }

                OnUpdateProgress(2, UpdateProgressEventArgs.ProgressSteps.PackageDownloading, 100);
                OnUpdateProgress(3, UpdateProgressEventArgs.ProgressSteps.InstallationInProgress, 0);

                #endregion

                #region Install update package and Start external location updater (Step 3 of 3)

                // Throws on failure, which sends control to the catch below for cleanup.
                RunPackageInstaller(version, updateTempDirPath, enableLogging);

                #endregion

                return new UpdateResult(UpdateResult.UpdateResults.CompletedSuccesfully);
            }
            catch (Exception)
            {
                DirectoriesUtils.TryToDelete(updateTempDirPath, true);
                return new UpdateResult(UpdateResult.UpdateResults.UnexpectedError);
            }
        }

        /// <summary>
        /// Same hand-off as UpdateToSpecificVersionAsync, with the version chosen by
        /// UpdateToLatestVersion.
        /// </summary>
        public void UpdateToLatestVersionAsync(bool ignoreLatestCheckResult, bool enableLogging, Action<UpdateResult> updateCompletedAction)
        {
            System.Threading.Tasks.Task<UpdateResult>.
                Factory.
                StartNew(() => {
                    return UpdateToLatestVersion(ignoreLatestCheckResult, enableLogging);
                }).
                ContinueWith(o => { updateCompletedAction(o.Result); });
        }

        /// <summary>
        /// Execute the updater service to update the current installation
        /// </summary>
        /// <returns>An UpdateResult holder object</returns>
        public UpdateResult UpdateToLatestVersion(bool enableLogging) { return UpdateToLatestVersion(false, enableLogging); }

        /// <summary>
        /// Execute the updater service to update the current installation
        /// </summary>
        /// <returns>An UpdateResult holder object</returns>
        public UpdateResult UpdateToLatestVersion(bool ignoreLatestCheckResult, bool enableLogging)
        {
            // A second call while an update runs returns AnotherInstallationIsInProgress; the flag
            // is cleared in the finally block whatever the outcome.
            if (_UpdateInProgress) { return new UpdateResult(UpdateResult.UpdateResults.AnotherInstallationIsInProgress); }

            // blocco il timer di update automatico
            _updatesCheckTimer.Stop();
            // The recurring timer is stopped before the flag is set and stays stopped after this
            // method returns; StartRecurrentUpdatesCheck starts it again.
            _UpdateInProgress = true;

            try
            {
                // se è stata configurato l'ignore del risultato precedente oppure il latestUpdateCheckResult nullo --> esegui un nuovo check
                UpdatesCheckResult checkResult;
                // A fresh check runs when the caller asks to ignore the cache or when no result or
                // check time is stored.
                if (ignoreLatestCheckResult || latestUpdateCheckResult == null || LatestUpdateCheck == null)
                {
                    // non ci sono risultati puntuali --> eseguo check
                    checkResult = CheckForUpdates();
                }
                else
                {
                    var nowTime = DateTime.Now;
                    var timeFromLastCheck = nowTime.Subtract(LatestUpdateCheck.Value);

                    // A cached result is reused only while it is at most five minutes old, e.g. a
                    // check made 3 minutes ago is reused while one made 6 minutes ago triggers a
                    // new CheckForUpdates.
                    if (timeFromLastCheck.TotalMinutes <= 5d)
                    {
                        checkResult = latestUpdateCheckResult;
                    }
                    else
                    {
                        checkResult = CheckForUpdates();
                    }
                }
                if (checkResult == null) { return new UpdateResult(UpdateResult.UpdateResults.UnreacheblePackageSource); }

                switch (checkResult.Result)
                {
                    // sono stati trovati aggiornamenti
                    case UpdatesCheckResult.UpdatesCheckResults.NewVersionAvailable:
                    case UpdatesCheckResult.UpdatesCheckResults.RollbackToLatestVersion:
                        // Rollback results carry no next version, so the ?? falls back to the
                        // latest one; a new-version result uses its next version, which may be
                        // older than the latest.
                        return UpdateToSpecificVersion(checkResult.NextAvailableVersion ?? checkResult.LatestAvailableVersion, enableLogging);

                    // Another check was running, so the update is reported as cancelled rather
                    // than retried.
                    case UpdatesCheckResult.UpdatesCheckResults.UpdatesCheckCancelled:
                        return new UpdateResult(UpdateResult.UpdateResults.UpdateCancelled);

                    case UpdatesCheckResult.UpdatesCheckResults.NoAvailableUpdates:
                        return new UpdateResult(UpdateResult.UpdateResults.NoAvailableUpdates);

                    case UpdatesCheckResult.UpdatesCheckResults.UpdatesSourceNotReacheable:
                        return new UpdateResult(UpdateResult.UpdateResults.UnreacheblePackageSource);

                    default:
                        return new UpdateResult(UpdateResult.UpdateResults.UnexpectedError);
                }
            }
            finally
            {
                _UpdateInProgress = false;
            }
        }

        /// <summary>
        /// The interval is passed straight to the timer with no conversion here.
        /// </summary>
        public void StartRecurrentUpdatesCheck(int interval)
        {
            _updatesCheckTimer.Start(interval);
        }

        public void StopRecurrentUpdatesCheck()
        {
            _updatesCheckTimer.Stop();
        }

        #endregion

        #region Private Mechanism Methods

        /// <summary>
        /// Confirms the package for version is reachable without downloading it: HTTP sends HEAD,
        /// FTP sends SIZE, and a directory source checks that the file exists. A failing request
        /// throws and is logged, giving false; a null URI or an unrecognised source type also gives
        /// false.
        /// </summary>
        private bool CheckPackageExistence(Version version)
        {
            var result = false;
            try
            {
                // crea il link all'aggiornamento richiesto 
                var source = _UpdateSource;
                var packageUri = _UpdateSource.GetPackageUri(version);
                if (packageUri == null) { return false; }

                if (source is HttpUpdateSource)
                {
                    // crea una connesione web per scaricare il package
                    HttpUpdateSource httpSource = (HttpUpdateSource)source;
                    WebRequest webRequest = WebRequest.Create(packageUri.AbsoluteUri);
                    
                    if (httpSource.Credentials != null) { webRequest.Credentials = httpSource.Credentials; }
                    if (httpSource.Proxy != null) { webRequest.Proxy = httpSource.Proxy; }

                    // HEAD fetches only headers; GetResponse throws on an error status such as
                    // 404, which the catch turns into false.
                    webRequest.Method = "HEAD";

                    using (WebResponse webResponse = webRequest.GetResponse())
                    {
                        result = true;
                        return result;
                    }
                }
                else if (source is FtpUpdateSource)
                {
                    FtpUpdateSource ftpSource = (FtpUpdateSource)source;
                    WebRequest webRequest = WebRequest.Create(packageUri.AbsoluteUri);

                    if (ftpSource.Credentials != null) { webRequest.Credentials = ftpSource.Credentials; }
                    if (ftpSource.Proxy != null) { webRequest.Proxy = ftpSource.Proxy; }

                    // SIZE asks the FTP server for the file's size, which fails with an exception
                    // when the file is missing.
                    webRequest.Method = "SIZE";

                    using (WebResponse webResponse = webRequest.GetResponse())
                    {
                        result = true;
                        return result;
                    }
                }
                else if (source is DirectoryUpdateSource)
                {
                    if (!File.Exists(packageUri.LocalPath)) { return false; }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                AppendErrorLog("Package existence check", ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Saves the package as package.deploy inside the temporary folder and returns that path,
        /// or null on any failure, which UpdateToSpecificVersion turns into an exception.
        /// </summary>
        private string DownloadPackage(Version version, string updateTempDirPath)
        {
            string localPackagePath = PathsUtils.CombineWinPath(new string[] { updateTempDirPath, "package.deploy" });
            try
            {
                // Clears any file left at the target first; if it cannot be removed the download
                // is abandoned through the catch below.
                if (!FilesUtils.TryToDelete(localPackagePath)) { throw new Exception("A package file already exists on destination path but cannot be overwritten"); }

                // crea il link all'aggiornamento richiesto 
                var source = _UpdateSource;
                var packageUri = _UpdateSource.GetPackageUri(version);
                if (packageUri == null) { return null; }

                if (source is HttpUpdateSource)
                {
                    // crea una connesione web per scaricare il package
                    HttpUpdateSource httpSource = (HttpUpdateSource)source;
                    using (WebClient webClient = new AdvancedWebClient())
                    {
                        // Credentials and proxy are applied only when the source sets them;
                        // otherwise the client keeps its own settings.
                        if (httpSource.Credentials != null) { webClient.Credentials = httpSource.Credentials; }
                        if (httpSource.Proxy != null) { webClient.Proxy = httpSource.Proxy; }
                        webClient.DownloadFile(packageUri, localPackagePath);
                    }
                }
                else if (source is FtpUpdateSource)
                {
                    FtpUpdateSource ftpSource = (FtpUpdateSource)source;
                    using (WebClient webClient = new AdvancedWebClient())
                    {
                        if (ftpSource.Credentials != null) { webClient.Credentials = ftpSource.Credentials; }
                        if (ftpSource.Proxy != null) { webClient.Proxy = ftpSource.Proxy; }
                        webClient.DownloadFile(packageUri, localPackagePath);
                    }
                }
                else if (source is DirectoryUpdateSource)
                {
                    if (File.Exists(packageUri.LocalPath))
                    {
                        // The third argument allows overwriting an existing file at the local
                        // path.
                        File.Copy(packageUri.LocalPath, localPackagePath, true);
                    }
                }

                return localPackagePath;
            }
            catch (Exception ex)
            {
                AppendErrorLog("Package downloading", ex);
                return null;
            }
        }


        /// <summary>
        /// Reads the summary XML from the source and deserializes it as PackageSummaryFile. A
        /// WebException maps to SourceUnreacheable, which CheckForUpdates reports as an unreachable
        /// source; every other failure, including a missing local file or an unknown source type,
        /// maps to UnknownError.
        /// </summary>
        private PackageUpdateSummaryFileResponse GetPackageUpdatesSummaryFile(UpdateSource source, int requestTimeout)
        {
            try
            {
                if (source is HttpUpdateSource)
                {
                    HttpUpdateSource httpSource = (HttpUpdateSource)source;

                    string xmlContent;
                    // The HTTP client gets the timeout, a text/xml content type and the summary
                    // path; the FTP client below gets only the timeout.
                    using (var webClient = new AdvancedWebClient(requestTimeout, "text/xml", new string[] { httpSource.PackageSummaryFilePath }))
                    {
                        if (httpSource.Credentials != null) { webClient.Credentials = httpSource.Credentials; }
                        if (httpSource.Proxy != null) { webClient.Proxy = httpSource.Proxy; }
                        using (var reader = new StreamReader(webClient.OpenRead(httpSource.PackageSummaryFilePath))) { xmlContent = reader.ReadToEnd(); }
                    }

                    return new PackageUpdateSummaryFileResponse(ObjectsUtils.GetInstanceFromXML<PackageSummaryFile>(xmlContent));
                }
                else if (source is FtpUpdateSource)
                {
                    FtpUpdateSource ftpSource = (FtpUpdateSource)source;

                    string xmlContent;
                    using (var webClient = new AdvancedWebClient(requestTimeout))
                    {
                        if (ftpSource.Credentials != null) { webClient.Credentials = ftpSource.Credentials; }
                        if (ftpSource.Proxy != null) { webClient.Proxy = ftpSource.Proxy; }
                        using (var reader = new StreamReader(webClient.OpenRead(ftpSource.PackageSummaryFilePath))) { xmlContent = reader.ReadToEnd(); }
                    }

                    return new PackageUpdateSummaryFileResponse(ObjectsUtils.GetInstanceFromXML<PackageSummaryFile>(xmlContent));
                }
                else if (source is DirectoryUpdateSource)
                {
                    DirectoryUpdateSource dirSource = (DirectoryUpdateSource)source;
                    if (dirSource.PackageSummaryFilePath.IsEmpty()) { return new PackageUpdateSummaryFileResponse(PackageUpdateSummaryFileResponse.Results.UnknownError); }
                    if (!File.Exists(dirSource.PackageSummaryFilePath)) { return new PackageUpdateSummaryFileResponse(PackageUpdateSummaryFileResponse.Results.UnknownError); }
                    // Local summary files are read as UTF-8 before deserialization.
                    return new PackageUpdateSummaryFileResponse(ObjectsUtils.GetInstanceFromXML<PackageSummaryFile>(File.ReadAllText(dirSource.PackageSummaryFilePath, Encoding.UTF8)));
                }

                return new PackageUpdateSummaryFileResponse(PackageUpdateSummaryFileResponse.Results.UnknownError);
            }
            catch (WebException wex)
            {
                AppendErrorLog("Retrieving update summary file", wex);
                return new PackageUpdateSummaryFileResponse(PackageUpdateSummaryFileResponse.Results.SourceUnreacheable);
            }
            catch (Exception ex)
            {
                AppendErrorLog("Retrieving update summary file", ex);
                return new PackageUpdateSummaryFileResponse(PackageUpdateSummaryFileResponse.Results.UnknownError);
            }
        }

        /// <summary>
        /// Unpacks package.deploy into a package subfolder, checks its layout, places the installer
        /// engine at the temporary folder root and starts it with this process's details, then
        /// raises ApplicationClosingRequired. Errors are logged and rethrown so the caller can
        /// delete the temporary folder.
        /// </summary>
        private void RunPackageInstaller(Version version, string packageDirPath, bool enableLogging)
        {
            try
            {
                OnUpdateProgress(3, UpdateProgressEventArgs.ProgressSteps.InstallationInProgress, 10);

                string localZipPath = PathsUtils.CombineWinPath(new string[] { packageDirPath, "package.deploy" });

                // unpack the zip file
                string outputfolder = PathsUtils.CombineWinPath(new string[] { packageDirPath, "package" });
                using (var zipToUnpack = ZipFile.Read(localZipPath))
                {
                    // Every entry is extracted under the package subfolder, overwriting any file
                    // already there.
                    foreach (ZipEntry file in zipToUnpack) { file.Extract(outputfolder, ExtractExistingFileAction.OverwriteSilently); }
                }

                #region Copy the updater file into the update package folder

                DirectoryInfo destinationDir = new DirectoryInfo(_DestinationDirPath);
                FileInfo scriptInfo = new FileInfo(PathsUtils.CombineWinPath(new string[] { packageDirPath, "package", "installScript.xml" }));

                DirectoryInfo dataDirInfo = new DirectoryInfo(PathsUtils.CombineWinPath(new string[] { packageDirPath, "package", "Data" }));
                // A valid package must have installScript.xml and a Data folder directly inside
                // its package subfolder.
                if (!scriptInfo.Exists || !dataDirInfo.Exists) { throw new Exceptions.InvalidInstallationPackageException("The downloaded package is invalid or corrupted"); }

                // The engine shipped in the package's Data folder is preferred; a copy found
                // anywhere under the destination folder is the fallback, and with neither the
                // installation fails. Either copy lands at the temporary folder root, which is
                // where updaterPath points.
                var updaterApplicationFile = destinationDir.GetFiles("DeployingKit.InstallerEngine.exe", SearchOption.AllDirectories).FirstOrDefault();
                var updaterApplicationPackageFile = dataDirInfo.GetFiles("DeployingKit.InstallerEngine.exe", SearchOption.AllDirectories).FirstOrDefault();
                if (updaterApplicationPackageFile != null) { updaterApplicationPackageFile.CopyTo(PathsUtils.CombineWinPath(new string[] { packageDirPath, "DeployingKit.InstallerEngine.exe" }), true); }
                else if (updaterApplicationFile != null) { updaterApplicationFile.CopyTo(PathsUtils.CombineWinPath(new string[] { packageDirPath, "DeployingKit.InstallerEngine.exe" }), true); }
                else { throw new Exceptions.PackageInstallationFailedException("Cannot find the updating tool"); }

                #endregion

                string updaterPath = PathsUtils.CombineWinPath(new string[] { packageDirPath, "DeployingKit.InstallerEngine.exe" });
                OnUpdateProgress(3, UpdateProgressEventArgs.ProgressSteps.InstallationInProgress, 20);

                // Builds e.g. -l -s="<temp folder>" -d="<destination>" -pid=1234 -pn="App" with a
                // trailing space; -l is added only when logging is enabled.
                StringBuilder argumentsBuilder = new StringBuilder();
                if (enableLogging) { argumentsBuilder.AppendFormat("-l").Append(" "); }
                argumentsBuilder.AppendFormat("-s=\"{0}\"", packageDirPath).Append(" ");
                argumentsBuilder.AppendFormat("-d=\"{0}\"", destinationDir).Append(" ");
                argumentsBuilder.AppendFormat("-pid={0}", Process.GetCurrentProcess().Id.ToString()).Append(" ");
                argumentsBuilder.AppendFormat("-pn=\"{0}\"", Process.GetCurrentProcess().ProcessName).Append(" ");
                Process.Start(new ProcessStartInfo(updaterPath, argumentsBuilder.ToString()));

                // Raised as soon as the process has started; this method does not wait for the
                // installer to finish.
                OnApplicationClosingRequired(new EventArgs());
            }
            catch (Exception ex)
            {
                AppendErrorLog("Package installer execution", ex);
                // Rethrows the same exception object to UpdateToSpecificVersion, whose catch
                // removes the temporary folder.
                throw ex;
            }
        }

        private void AppendErrorLog(string message, Exception ex) { _Logs.Add(new LogInfo(LogInfo.LogTypes.ErrorLog, ex.ToString())); }
        private void AppendErrorLog(string message) { _Logs.Add(new LogInfo(LogInfo.LogTypes.ErrorLog, message)); }
        private void AppendInfoLog(string message) { _Logs.Add(new LogInfo(LogInfo.LogTypes.InfoLog, message)); }
        private void AppendAlertLog(string message) { _Logs.Add(new LogInfo(LogInfo.LogTypes.AlertLog, message)); }

        #endregion
    }

}
