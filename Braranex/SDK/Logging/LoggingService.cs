/*
 * Holds a verbosity fixed at creation and a list of appenders. Each Append call builds one
 * message, drops it when the verbosity does not let its type through, and otherwise hands one
 * time-stamped item to every appender under a lock. AddAppender initializes the appender with a
 * fresh ID and clears its expired logs before listing it.
 */
using System;
using System.Collections.Generic;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Hands each entry its verbosity level lets through to all its appenders. An appender's expired
    /// logs are cleared when it is added.
    /// </summary>
    public class LoggingService : ILoggingService
    {
        [Serializable]
        private class LogItem : ILogItem
        {
            public LogItem(LogTypes logType, string message)
            {
                this.ContextData = string.Empty;
                // Local time taken when the entry is made, before waiting on the lock, so it
                // reflects the call, not the write.
                this.DateAndTime = DateTime.Now;
                this.LogType = logType;
                this.Message = message;
            }

            public string ContextData { get; private set; }

            public DateTime DateAndTime { get; private set; }

            public LogTypes LogType { get; private set; }

            public string Message { get; private set; }
        }

        /// <summary>
        /// Also serves as the lock for adding, writing and clearing, so these never overlap.
        /// </summary>
        private readonly List<ILogAppender> _appenders = new List<ILogAppender>();

        private readonly LogVerbosityLevels _verbosity;

        public static LoggingService GetNew(LogVerbosityLevels verbosity)
        {
            return new LoggingService(verbosity);
        }

        protected LoggingService(LogVerbosityLevels verbosity)
        {
            this._verbosity = verbosity;
            this.Settings = new LoggingServiceSettings();
        }

        public LoggingServiceSettings Settings { get; private set; }

        /// <summary>
        /// Each flag holds when the verbosity is at least that level's numeric enum value, so the
        /// levels act as a threshold. For example, if the enum lists Fatal to Verbose in rising
        /// order, Alerts enables fatal, error and alert entries only.
        /// </summary>
        public bool FatalLogEnabled { get { return _verbosity >= LogVerbosityLevels.Fatal; } }

        public bool ErrorLogEnabled { get { return _verbosity >= LogVerbosityLevels.Errors; } }

        public bool AlertLogEnabled { get { return _verbosity >= LogVerbosityLevels.Alerts; } }

        public bool InfoLogEnabled { get { return _verbosity >= LogVerbosityLevels.Infos; } }

        public bool DebugLogEnabled { get { return _verbosity >= LogVerbosityLevels.Verbose; } }

        public void AddAppender(ILogAppender appender)
        {
            lock (_appenders)
            {
                // If Initialize throws, as a file appender does on a second call, the appender is
                // not listed; its boolean result is ignored.
                appender.Initialize(this, Guid.NewGuid().ToString("N").ToUpper());
                // Old logs are cleared once here, at add time, with the current local time as
                // reference.
                appender.ClearExpiredLogs(DateTime.Now);
                _appenders.Add(appender);
            }
        }

        public void AppendInfo(string message, params object[] args) { append(LogTypes.Info, format(message, args)); }

        public void AppendAlert(string message, params object[] args) { append(LogTypes.Warning, format(message, args)); }

        public void AppendError(string message, params object[] args) { append(LogTypes.Error, format(message, args)); }

        public void AppendError(string message, Exception exception, params object[] args)
        {
            // With an exception, its ToString text (type, message and stack trace) follows the
            // message on a new line.
            append(LogTypes.Error, exception == null ? format(message, args) : format(message, args) + Environment.NewLine + exception);
        }

        public void AppendError(Exception exception) { append(LogTypes.Error, exception.ToString()); }

        public void Dispose()
        {
            // Only empties the list; appenders are not disposed, and later Append calls reach
            // none.
            lock (_appenders) { _appenders.Clear(); }
        }

        /// <summary>
        /// Whether the service lets entries of the log type through.
        /// </summary>
        internal static bool IsEnabled(ILoggingService service, LogTypes logType)
        {
            switch (logType)
            {
                // Warning entries follow the alert flag, and every type other than these four
                // follows the debug flag.
                case LogTypes.Fatal: return service.FatalLogEnabled;
                case LogTypes.Error: return service.ErrorLogEnabled;
                case LogTypes.Warning: return service.AlertLogEnabled;
                case LogTypes.Info: return service.InfoLogEnabled;
                default: return service.DebugLogEnabled;
            }
        }

        private static string format(string message, object[] args)
        {
            // Without arguments the message is passed as is, so braces are not parsed:
            // AppendInfo("a {b}") writes a {b}, while AppendInfo("x {0}", 5) writes x 5.
            return (args == null || args.Length == 0) ? message : string.Format(message, args);
        }

        private void append(LogTypes logType, string message)
        {
            // Checked before the item is built, so filtered entries cost no allocation or lock.
            if (!IsEnabled(this, logType)) { return; }

            var item = new LogItem(logType, message);
            lock (_appenders)
            {
                // Entries are written one at a time, in lock order. Results are ignored, and an
                // exception from one appender stops the rest for that entry.
                foreach (var appender in _appenders) { appender.PersistLog(item); }
            }
        }
    }

    /// <summary>
    /// Takes every call and writes nothing.
    /// </summary>
    public class NullLoggingService : ILoggingService
    {
        private readonly LoggingServiceSettings _settings = new LoggingServiceSettings();

        public LoggingServiceSettings Settings { get { return _settings; } }

        public bool FatalLogEnabled { get { return false; } }

        public bool ErrorLogEnabled { get { return false; } }

        public bool AlertLogEnabled { get { return false; } }

        public bool InfoLogEnabled { get { return false; } }

        public bool DebugLogEnabled { get { return false; } }

        public void AddAppender(ILogAppender appender) { }

        public void AppendInfo(string message, params object[] args) { }

        public void AppendAlert(string message, params object[] args) { }

        public void AppendError(string message, params object[] args) { }

        public void AppendError(string message, Exception exception, params object[] args) { }

        public void AppendError(Exception exception) { }

        public void Dispose() { }
    }
}
