/*
 * Checks the XML-file trace appender end to end against temporary folders. Each test builds
 * settings, gets an appender from TryGetNew, and calls Initialize with the local Service before it
 * persists or clears traces, because the file lifetime comes from the service settings. Group and
 * Trace are plain holders for the values the appender reads. The tests then read the files back
 * and check the folder and file names, the XML written for each trace, the expiry clean-up and the
 * size roll-over.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Braranex.SDK.Tracing;
using Xunit;

namespace Braranex.Tests.SDK
{
    public class TracingTests
    {
        private enum TraceKinds { Begin, End }

        /// <summary>The caller's tracing service and items, which the appender is handed.</summary>
        private class Service : ITracingService, ITracingServiceSettings
        {
            public ITracingServiceSettings Settings { get { return this; } }
            public int TracesFilesLifeLengthInHours { get { return 24; } }
        }

        private class Group : ITraceGroup
        {
            public string ID { get; set; }
            public DateTime CreationDate { get; set; }
        }

        private class Trace : ITraceItem
        {
            public string ID { get; set; }
            public Enum TraceType { get; set; }
            public DateTime Date { get; set; }
            public ITraceItem SourceTrace { get; set; }
            public ITraceGroup TraceGroup { get; set; }
            public string ContextData { get; set; }
            public string Message { get; set; }
            public AttachedDataTypes AttachedDataContext { get; set; }
            public string AttachedData { get; set; }
            /// <summary>
            /// Null when the trace has no group. Otherwise it is the trace date minus the group's
            /// creation date.
            /// </summary>
            public TimeSpan? GetElapsedTimeFromTraceGroupCreation() { return TraceGroup == null ? (TimeSpan?)null : Date - TraceGroup.CreationDate; }
            /// <summary>
            /// Null without a source trace. For the second trace in the first test it is 3 s − 1 s
            /// = 00:00:02.
            /// </summary>
            public TimeSpan? GetElapsedTimeFromTraceSourceCreation() { return SourceTrace == null ? (TimeSpan?)null : Date - SourceTrace.Date; }
        }

        [Fact]
        public void XmlFilesTracingAppender_WritesTracesToFilesNamedFromItsSettings()
        {
            using (var dir = new TempDir())
            {
                Exception error;
                // The date block is formatted from the group's day and the ID block is filled from
                // the group ID. The group created on 2026-01-02 with ID G1 therefore gives the
                // folder 20260102 and the file trace_G1.xml.
                var appender = XmlFilesTracingAppender.TryGetNew(new XmlFilesTracingAppenderSettings(dir.Path, "<BLOCK_DATE|yyyyMMdd>", "trace_<BLOCK_ID>", "xml"), out error);
                Assert.Null(error);
                appender.Initialize(new Service());
                var group = new Group { ID = "G1", CreationDate = new DateTime(2026, 1, 2, 10, 0, 0) };
                var begin = new Trace { ID = "T1", TraceType = TraceKinds.Begin, Date = group.CreationDate.AddSeconds(1), TraceGroup = group, Message = "start" };
                var end = new Trace { ID = "T2", TraceType = TraceKinds.End, Date = group.CreationDate.AddSeconds(3), TraceGroup = group, SourceTrace = begin,
                                      AttachedDataContext = AttachedDataTypes.Xml, AttachedData = "<a/>" };

                Assert.True(appender.PersistTrace(begin));
                Assert.True(appender.PersistTrace(end));

                var path = dir.Combine("20260102", "trace_G1.xml");
                var text = File.ReadAllText(path);
                // The file may start with a byte-order mark, which is trimmed before the
                // declaration is checked.
                Assert.StartsWith("<?xml", text.TrimStart('\uFEFF'));
                // The file holds one Trace element per persisted trace after the declaration, with
                // no single root. The text after "?>" is wrapped in an <r> element so it parses.
                var traces = XElement.Parse("<r>" + text.Substring(text.IndexOf("?>") + 2) + "</r>").Elements("Trace").ToList();
                // The type attribute holds the enum member's name, in the order the traces were
                // persisted.
                Assert.Equal(new[] { "Begin", "End" }, traces.Select(t => (string)t.Attribute("type")));
                Assert.Equal("start", (string)traces[0].Element("Message"));
                Assert.Equal("T1", (string)traces[1].Element("SourceTraceID"));
                Assert.Equal("00:00:02", (string)traces[1].Element("Elapsed").Attribute("FromSourceCreation"));
                Assert.Equal("xml", (string)traces[1].Element("AttachedDataContext"));
                // Reading the element as a string gives its text. The attached XML must therefore
                // be stored as text, not as a child element.
                Assert.Equal("<a/>", (string)traces[1].Element("AttachedData"));
            }
        }

        [Fact]
        public void XmlFilesTracingAppender_ClearsExpiredTraceFiles()
        {
            using (var dir = new TempDir())
            {
                Exception error;
                // These names hold no blocks, so traces go to sub/trace.xml.
                var appender = XmlFilesTracingAppender.TryGetNew(new XmlFilesTracingAppenderSettings(dir.Path, "sub", "trace", ".xml"), out error);
                appender.Initialize(new Service());
                var old = dir.Write("old/a.xml", "x");
                // Twenty-five hours old is past the service's 24-hour lifetime. The folder that
                // held only this file is removed along with it.
                File.SetLastWriteTime(old, DateTime.Now.AddHours(-25));
                var recent = dir.Write("b.xml", "x");

                Assert.True(appender.ClearExpiredTraces(DateTime.Now));
                Assert.False(Directory.Exists(dir.Combine("old")));
                Assert.True(File.Exists(recent));
            }
        }

        [Fact]
        public void XmlFilesTracingAppender_RollsOverPastItsMaximumSize()
        {
            using (var dir = new TempDir())
            {
                Exception error;
                // Each trace below carries a 200-character message, so one trace alone exceeds the
                // 200-byte limit.
                var settings = new XmlFilesTracingAppenderSettings(dir.Path, "sub", "trace", ".xml") { MaximumFileSize = "200b" };
                var appender = XmlFilesTracingAppender.TryGetNew(settings, out error);
                appender.Initialize(new Service());
                for (int i = 0; i < 2; i++) { appender.PersistTrace(new Trace { TraceType = TraceKinds.Begin, Date = DateTime.Now, Message = new string('m', 200) }); }

                // The second trace rolls over into a file with "^1" before the extension. The
                // names are sorted so the check does not depend on the order GetFiles returns them
                // in.
                Assert.Equal(new[] { "trace.xml", "trace^1.xml" }, Directory.GetFiles(dir.Combine("sub")).Select(Path.GetFileName).OrderBy(n => n));
            }
        }
    }
}
