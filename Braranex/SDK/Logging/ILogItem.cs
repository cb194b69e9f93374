using System;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// One log entry, as the logging service hands it to its appenders.
    /// </summary>
    public interface ILogItem
    {
        string ContextData { get; }

        DateTime DateAndTime { get; }

        LogTypes LogType { get; }

        string Message { get; }
    }

    public enum LogTypes
    {
        Fatal = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        Debug = 4
    }

    /// <summary>
    /// How much a logging service lets through: each level adds the entries of the next log type.
    /// </summary>
    public enum LogVerbosityLevels
    {
        Disabled = 0,
        Fatal = 1,
        Errors = 2,
        Alerts = 3,
        Infos = 4,
        Verbose = 5
    }
}
