using System;
using System.Xml.Serialization;

namespace Braranex.SDK.Tracing
{
    /// <summary>
    /// Writes the traces that the tracing service it is initialized with hands to it.
    /// </summary>
    public interface ITracingAppender
    {
        bool Initialized { get; }

        bool Initialize(ITracingService parentTracingService);

        bool PersistTrace(ITraceItem trace);

        bool ClearExpiredTraces(DateTime referenceDate);
    }

    /// <summary>
    /// The settings of a tracing appender.
    /// </summary>
    public interface ITracingAppenderSettings : ICloneable
    {
    }

    public interface ITracingService
    {
        ITracingServiceSettings Settings { get; }
    }

    public interface ITracingServiceSettings
    {
        /// <summary>
        /// Appenders delete the trace files last written more than this many hours ago.
        /// </summary>
        int TracesFilesLifeLengthInHours { get; }
    }

    /// <summary>
    /// A group of traces: its traces can be written under its ID and creation date.
    /// </summary>
    public interface ITraceGroup
    {
        string ID { get; }

        DateTime CreationDate { get; }
    }

    public interface ITraceItem
    {
        string ID { get; }

        /// <summary>
        /// The kind of trace: a member of the caller's enum, written by its XmlEnum name.
        /// </summary>
        Enum TraceType { get; }

        DateTime Date { get; }

        ITraceItem SourceTrace { get; }

        ITraceGroup TraceGroup { get; }

        string ContextData { get; }

        string Message { get; }

        AttachedDataTypes AttachedDataContext { get; }

        string AttachedData { get; }

        TimeSpan? GetElapsedTimeFromTraceGroupCreation();

        TimeSpan? GetElapsedTimeFromTraceSourceCreation();
    }

    public enum AttachedDataTypes
    {
        [XmlEnum("none")]
        None = 0,
        [XmlEnum("text")]
        Text = 1,
        [XmlEnum("xml")]
        Xml = 2,
        [XmlEnum("json")]
        Json = 3
    }

    public enum FileSizeFormats
    {
        B = 0,
        Kb = 1,
        Mb = 2,
        Gb = 3
    }
}
