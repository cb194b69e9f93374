using System;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Writes the entries of the logging service it is added to.
    /// </summary>
    public interface ILogAppender
    {
        string ID { get; }

        bool Initialized { get; }

        bool Initialize(ILoggingService loggingService, string appenderID);

        bool PersistLog(ILogItem logInfo);

        bool ClearExpiredLogs(DateTime referenceDate);
    }

    /// <summary>
    /// The settings of a log appender.
    /// </summary>
    public interface ILogAppenderSettings
    {
    }
}
