/*
 * Declares the logging service that callers write to and appenders attach to, and its settings.
 * LoggingServiceSettings starts with a 90-day retention, which appenders read when they clear old
 * logs.
 */
using System;

namespace Braranex.SDK.Logging
{
    public interface ILoggingService : IDisposable
    {
        /// <summary>
        /// Appenders read the retention from this object, so a change applies to later clearing
        /// runs.
        /// </summary>
        LoggingServiceSettings Settings { get; }

        bool FatalLogEnabled { get; }

        bool ErrorLogEnabled { get; }

        bool AlertLogEnabled { get; }

        bool InfoLogEnabled { get; }

        bool DebugLogEnabled { get; }

        void AddAppender(ILogAppender appender);

        void AppendInfo(string message, params object[] args);

        void AppendAlert(string message, params object[] args);

        void AppendError(string message, params object[] args);

        void AppendError(string message, Exception exception, params object[] args);

        void AppendError(Exception exception);
    }

    [Serializable]
    public class LoggingServiceSettings
    {
        internal const int DEFAULT__RETENTIONS_DAYS = 90;

        public LoggingServiceSettings()
        {
            this.LogsRetentionsDays = DEFAULT__RETENTIONS_DAYS;
        }

        /// <summary>
        /// Appenders delete the logs last written more than this many days ago.
        /// </summary>
        public int LogsRetentionsDays { get; set; }
    }
}
