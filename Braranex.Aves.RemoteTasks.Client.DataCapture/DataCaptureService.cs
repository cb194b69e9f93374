/*
 * Watches configured folders and uploads each file found there to its capture's server, then moves
 * the file to a Backup subfolder. Start queues the files already present in every enabled folder
 * and adds a FileSystemWatcher per folder whose Created and Renamed events queue further files. A
 * three-second timer takes one request per tick and runs ExecuteRequest, which authenticates,
 * sends the file as a server task with up to four attempts and releases the token. Stop drops the
 * queue and disposes the watchers.
 */
namespace Braranex.Aves.RemoteTasks.Client.DataCapture
{
    #region Usings

    using global::Braranex.Aves.RemoteTasks.ServerConnector;
    using global::Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
    using global::Braranex.SDK;
    using global::Braranex.SDK.CommonsUtils;
    using global::Braranex.SDK.Logging;

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Timers;

    using Braranex.Aves.RemoteTasks.Client.DataCapture.Config;
    using Braranex.Aves.RemoteTasks.Client.DataCapture.Config.Infos;
    using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.DataCapture;
    using System.IO;

    #endregion

    public class DataCaptureService
    {
        #region Fields

        /// <summary>
        /// Never null after construction, because a missing log service is replaced by
        /// NullLoggingService.
        /// </summary>
        private ILoggingService _logs;

        /// <summary>
        /// Set only by a Start with settings enabled and cleared by Stop; both methods test it.
        /// </summary>
        private bool _isStarted;

        /// <summary>
        /// Loaded once in the constructor; a load exception leaves default settings, which are
        /// disabled.
        /// </summary>
        private DataCaptureSettings _settings;

        /// <summary>
        /// Maps each watcher to its folder's data, so the event handlers can find that data from
        /// the sender.
        /// </summary>
        private Dictionary<FileSystemWatcher, MonitoringData> _watchers;

        /// <summary>
        /// Watcher events enqueue and timer ticks dequeue on different threads, which the
        /// concurrent queue allows.
        /// </summary>
        private ConcurrentQueue<RequestInfo> _queue;

        private Timer _timer;

        /// <summary>
        /// Kept for the proxy that every server connection uses.
        /// </summary>
        private DataCaptureServiceSettings _serviceSettings;

        private string _settingsPath;

        #endregion

        #region Properties

        public bool IsStarted
        {
            get
            {
                return _isStarted;
            }
        }

        private ILoggingService Logs
        {
            get
            {
                return _logs;
            }
        }

        public DataCaptureSettings Settings
        {
            get
            {
                return _settings;
            }
        }

        public string SettingsPath
        {
            get
            {
                return _settingsPath;
            }
        }

        #endregion

        #region Construction

        private DataCaptureService(DataCaptureServiceSettings settings)
        {
            // A null settings argument fails here with NullReferenceException; a directory path
            // that IsEmpty rejects throws ArgumentException before anything is loaded.
            if (StringExtensions.IsEmpty(settings.SettingsDirPath))
            {
                throw new ArgumentException("parameter SettingsDirPath into settings argument cannot be null or empty");
            }

            if (settings.Logs == null)
            {
                // crea un servizio di log nullo
                this._logs = new NullLoggingService();
            }
            else
            {
                this._logs = settings.Logs;
            }
            
            this._serviceSettings = settings;

            try
            {
                // The settings file always has this fixed name inside SettingsDirPath.
                this._settingsPath =
                    PathsUtils.CombineWinPath(settings.SettingsDirPath, "Aves.RemoteTasks.DataCaptureSettings.xml");

                // Passing true rewrites the file after loading; a missing file is first created
                // with defaults.
                _settings = DataCaptureSettings.GetNewAndLoad(SettingsPath, true);
            }
            catch (Exception ex)
            {
                // Any load error, a malformed file included, leaves disabled defaults, so Start
                // later watches nothing rather than failing.
                _settings = new DataCaptureSettings();
                _logs.AppendError("Servizio cattura dati, errore nelcaricamento delle configurazioni", ex);
            }

            // System.Timers.Timer raises Elapsed on thread-pool threads and repeats every 3000 ms
            // until stopped, so a slow upload does not hold back the next tick and ticks can
            // overlap.
            this._timer = new Timer(3000);

            this._timer.Elapsed += (s, e) =>
                {
                    // The queue exists only between Start and Stop; a tick that runs after Stop
                    // set it to null finds no queue.
                    var queue = _queue;
                    if (queue == null || queue.Count == 0)
                    {
                        return;
                    }

                    RequestInfo requestInfo;
                    // Another tick can empty the queue after the Count check, so TryDequeue may
                    // still find nothing; that case is only logged.
                    if (queue.TryDequeue(out requestInfo))
                    {
                        Logs.AppendInfo(
                            "Servizio cattura dati, Avvio schedulazione della richiesta di upload al server per la cattura con chiave '{0}' per il file '{1}'",
                            requestInfo.MonitoringData.MonitorPath.CaptureKey.NotNull(),
                            requestInfo.FilePath);

                        // The upload runs on this tick's thread and each tick takes one file, so
                        // 10 queued files need at least 10 ticks, about 30 seconds.
                        ExecuteRequest(requestInfo);
                    }
                    else
                    {
                        Logs.AppendAlert(
                            "Servizio cattura dati, impossibile recuperare dalla coda l'elemento da schedulare");
                    }
                };
        }

        #endregion

        /// <summary>
        /// The only way to build the service; settings load at once, but nothing is watched until
        /// Start.
        /// </summary>
        public static DataCaptureService GetNew(DataCaptureServiceSettings settings)
        {
            return new DataCaptureService(settings);
        }

        #region Base methods

        /// <summary>
        /// Uploads one file and moves it to Backup on success. Every exception is caught inside, so
        /// a failed request is logged and dropped: the file is not queued again and stays in the
        /// folder until a later Start lists it.
        /// </summary>
        private void ExecuteRequest(RequestInfo req)
        {
            try
            {
                // A connector is built per request from the capture's own WCF settings, so
                // captures may reach different servers; an unsupported protocol throws here and
                // lands in the outer catch.
                var connectorSettings =
                    AvesRequestsServiceConnectorSettings.GetNew(
                        "Aves.ART.Client.DataCapture",
                        Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                        req.MonitoringData.WcfSettings.ToServiceUri(),
                        req.MonitoringData.WcfSettings.ToStreamedServiceUri(),
                        this._serviceSettings.Proxy,
                        string.Empty,
                        string.Empty);

                // The using block disposes the connector only after the inner finally has released
                // the token.
                using (var remoteService = ExternalServiceConnector.GetNew(connectorSettings))
                {
                    bool sent = false;
                    // The finally below increments this on every path, so the loop condition
                    // allows attempts numbered 0 to 3.
                    int sendCount = 0;
                    // Declared outside the loop so the outer finally can release the last token
                    // acquired.
                    string token = null;

                    try
                    {

                        // eseguo le operazioni di invio e tento un numero massimo di quattro volte
                        while (!sent && sendCount <= 3)
                        {
                            // Each attempt ends in one of these ways: a failed login leaves sent
                            // false and loops, an InvalidAuthenticationTokenException loops, a
                            // send the server rejects or any other exception returns, and success
                            // ends the loop.
                            try
                            {
                                var serverReq = new DataCaptureRequest(req.MonitoringData.MonitorPath.CaptureKey, req.FilePath);
                                // Filled through the send's out parameter and logged when the send
                                // reports failure.
                                Exception endWorkException = null;

                                // cerco di autenticarmi
                                if (TryToExecuteNewServiceAuthentication(remoteService, out token))
                                {
                                    // invio al server
                                    sent = remoteService.AppendServerTaskAndWaitExecution(token, serverReq.ToTask(), out endWorkException);

                                    // se non ci sono stati errori
                                    if (sent)
                                    {
                                        Logs.AppendInfo(
                                            "Servizio cattura dati, Operazione di upload del file '{0}' avvenuta con successo",
                                            req.FilePath);

                                        // Backup lies inside the watched folder, but the watcher
                                        // ignores subfolders and Start lists only top-level files,
                                        // so moved files are not queued again.
                                        var backupFolderPath = PathsUtils.CombineWinPath(req.MonitoringData.MonitorPath.Path, "Backup");

                                        // A failed creation is only logged; the move below is
                                        // still tried.
                                        if (!DirectoriesUtils.TryToCreate(backupFolderPath))
                                        {
                                            Logs.AppendError(
                                                "Servizio cattura dati, errore durante la crezione della cartella di Backup '{0}'",
                                                backupFolderPath);
                                        }

                                        var fileInfo = new FileInfo(req.FilePath);
                                        var backupFile = PathsUtils.CombineWinPath(backupFolderPath, fileInfo.Name);

                                        // When the name is already taken in Backup,
                                        // GetNotExistentFilePath supplies a free path built from
                                        // the base name and extension instead.
                                        if (!File.Exists(backupFile))
                                        {
                                            if (!FilesUtils.TryMoveTo(req.FilePath, backupFile))
                                            {
                                                Logs.AppendError(
                                                    "Servizio cattura dati, errore nello spostamento del file '{0}' nella cartella '{1}'",
                                                    req.FilePath,
                                                    backupFolderPath);
                                            }
                                        }
                                        else
                                        {
                                            // The base name runs up to the last dot, or is the whole
                                            // name when it has none.
                                            var newPath = FilesUtils.GetNotExistentFilePath(backupFolderPath, Path.GetFileNameWithoutExtension(fileInfo.Name), string.Empty, fileInfo.Extension, FilesUtils.NotExistentFileNameIdentifiers.SqlServerSyntax);

                                            if (!FilesUtils.TryMoveTo(req.FilePath, newPath))
                                            {
                                                Logs.AppendError(
                                                    "Servizio cattura dati, errore nello spostamento del file '{0}' nella cartella '{1}'",
                                                    req.FilePath,
                                                    backupFolderPath);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Logs.AppendError(
                                            "Servizio cattura dati, Errore nell'operazione di upload del file '{0}'",
                                            endWorkException,
                                            req.FilePath);
                                        // A failed send is not retried; the finally blocks still
                                        // count the attempt and release the token.
                                        return;
                                    }
                                }
                            }
                            catch (InvalidAuthenticationTokenException)
                            {
                                Logs.AppendInfo(
                                    "Tentativo di autenticazione al servizio fallito, nuovo tentativo in corso...");
                            }
                            catch (Exception ex)
                            {
                                // Any exception other than an invalid token ends the request
                                // without a retry.
                                Logs.AppendError("Servizio cattura dati, errore imprevisto", ex);
                                return;
                            }
                            finally
                            {
                                sendCount++;
                            }
                        }
                    }
                    finally
                    {
                        // effettuo la release del token di autenticazione
                        if (token != null)
                        {
                            // Release errors are caught and logged, so they never reach the outer
                            // catch after a finished upload.
                            try
                            {
                                remoteService.ReleaseAuthenticationToken(token);
                            }
                            catch (Exception ex)
                            {
                                Logs.AppendError("Servizio cattura dati, errore rilascio token autenticazione ART", ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the attempt loop, such as building or disposing the
                // connector.
                Logs.AppendError("Servizio cattura dati, errore imprevisto", ex);
            }
        }

        #endregion

        #region Requests Utils

        /// <summary>
        /// Returns true with a token, or logs the error and returns false with the token null;
        /// exceptions from acquiring are caught, so the caller's loop counts a failed login as one
        /// used attempt.
        /// </summary>
        internal bool TryToExecuteNewServiceAuthentication(ExternalServiceConnector remoteService, out string token)
        {
            token = null;

            try
            {
                token = remoteService.AcquireAuthenticationToken("guestClient", "<password>");
                return true;
            }
            catch (Exception ex)
            {
                Logs.AppendError("Servizio cattura dati, errore recupero token autenticazione ART", ex);
                return false;
            }
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Builds a fresh queue and watcher map on each call, stopping a previous start first. Files
        /// already in a folder are queued before its watcher starts, so a file created in between
        /// may be queued twice. Returns false when starting fails, after logging the failure.
        /// </summary>
        public bool Start()
        {
            // A restart disposes the old watchers and drops pending requests before new ones are
            // built.
            if (this._isStarted) this.Stop();

            this._queue = new ConcurrentQueue<RequestInfo>();
            this._watchers = new Dictionary<FileSystemWatcher, MonitoringData>();

            try
            {
                // With settings disabled, Start returns true with nothing watched, the timer
                // stopped and IsStarted false.
                if (Settings.Enabled)
                {
                    // Because it is set before the loops, Stop can dispose watchers created before
                    // an exception ended Start.
                    this._isStarted = true;

                    foreach (var capture in Settings.Captures)
                    {
                        foreach (var monitorPathInfo in capture.MonitorPaths)
                        {
                            if (monitorPathInfo.Enabled)
                            {
                                // controllo se il percorso da monitorare esista
                                var monitorDir = new DirectoryInfo(monitorPathInfo.Path);

                                // A missing folder skips only that path; the other paths are still
                                // watched.
                                if (!monitorDir.Exists)
                                {
                                    Logs.AppendAlert(
                                        "Gestione cattura dati, il percorso '{0}' da monitorare non esiste su file system",
                                        monitorDir.FullName);
                                    continue;
                                }

                                var monitoringData = new MonitoringData(monitorPathInfo, capture.WcfSettings);

                                var filter = StringExtensions.IsEmpty(monitorPathInfo.SearchPattern) ? "*.*" : monitorPathInfo.SearchPattern;
                                // The FileName filter limits events to files appearing,
                                // disappearing or being renamed; files in subfolders raise none.
                                var watcher = new FileSystemWatcher(monitorPathInfo.Path, filter) { IncludeSubdirectories = false, NotifyFilter = NotifyFilters.FileName };

                                // Files already present are queued here, before the watcher is
                                // enabled below.
                                foreach (var file in monitorDir.GetFiles(filter, SearchOption.TopDirectoryOnly))
                                {
                                    _queue.Enqueue(new RequestInfo(monitoringData, file.FullName));
                                }

                                // The watcher is added before raising is enabled, so its handlers
                                // find their sender in the map.
                                _watchers.Add(watcher, monitoringData);

                                // The handler reads the _queue field when the event fires, not
                                // when the handler was attached.
                                watcher.Created += (s, e) =>
                                {
                                    var monitData = _watchers[s as FileSystemWatcher];
                                    _queue.Enqueue(new RequestInfo(monitData, e.FullPath));
                                };

                                watcher.Renamed += (s, e) =>
                                {
                                    var watching = s as FileSystemWatcher;
                                    var monitData = _watchers[watching];
                                    // The new path is queued only if a fresh listing with the
                                    // watcher's filter still holds it when compared without case;
                                    // a vanished file or a non-matching name queues nothing, and
                                    // the listed spelling is the one queued.
                                    var existingFileName = Directory.GetFiles(
                                        watching.Path,
                                        watching.Filter,
                                        SearchOption.TopDirectoryOnly)
                                        .FirstOrDefault(i => i.Equals(e.FullPath, StringComparison.OrdinalIgnoreCase));

                                    if (!StringExtensions.IsEmpty(existingFileName))
                                    {
                                        _queue.Enqueue(new RequestInfo(monitData, existingFileName));
                                    }
                                };

                                // Events start only here, after the initial listing.
                                watcher.EnableRaisingEvents = true;
                            }
                        }
                    }

                    // The timer runs only when settings are enabled; queued files wait for its
                    // first tick, three seconds later.
                    this._timer.Start();
                }
            }
            catch (Exception ex)
            {
                this._logs.AppendError("Errore durante l'avvio del servizio di cattura dati", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing unless Start ran with settings enabled. Disposing the watchers stops new
        /// events, and a timer tick that runs afterwards finds no queue.
        /// </summary>
        public bool Stop()
        {
            if (this._isStarted)
            {
                this._isStarted = false;
                this._timer.Stop();

                // Dropping the queue discards pending requests; their files stay in the folders
                // and the next Start lists them again.
                this._queue = null;

                if (this._watchers != null)
                {
                    foreach (var watcher in this._watchers.Keys)
                    {
                        watcher.Dispose();
                    }

                    this._watchers.Clear();
                    this._watchers = null;
                }
            }
            return true;
        }

        #endregion
    }
}
