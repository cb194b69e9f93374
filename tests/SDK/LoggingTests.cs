/*
 * Checks the logging service and its file appenders by writing into a temporary folder and reading
 * the files back. LoggingService drops entries below its verbosity level and hands the rest to
 * each added appender. The CSV appender writes a header line, quotes fields that contain its
 * separator and resolves markers in its folder and file names. It also rolls over by size and
 * removes expired logs when it is added. NullLoggingService accepts the same calls and produces no
 * files.
 */
using System;
using System.IO;
using System.Linq;
using Braranex.SDK.Logging;
using Xunit;

namespace Braranex.Tests.SDK
{
    public class LoggingTests
    {
        /// <summary>
        /// A minimal ILogItem, so an entry can be handed to an appender directly without a service.
        /// </summary>
        private class LogItem : ILogItem
        {
            public string ContextData { get; set; }
            public DateTime DateAndTime { get; set; }
            public LogTypes LogType { get; set; }
            public string Message { get; set; }
        }

        [Fact]
        public void CsvFileLogAppender_KeepsAContextWithASemicolonInOneField()
        {
            using (var dir = new TempDir())
            {
                var appender = CsvFileLogAppender.GetNew(dir.Path, "app.csv");
                appender.Settings.WriteContext = true;
                // The appender is added to a service before PersistLog is called on it directly;
                // the service itself is not kept.
                LoggingService.GetNew(LogVerbosityLevels.Verbose).AddAppender(appender);
                appender.PersistLog(new LogItem { ContextData = "job 7; step 2", DateAndTime = DateTime.Now, LogType = LogTypes.Info, Message = "done" });

                var lines = File.ReadAllLines(dir.Combine("app.csv"));
                Assert.EndsWith("[CONTEXT];[MESSAGE]", lines[0]);
                // The semicolon inside the context forces that field into double quotes, so it
                // stays one field.
                Assert.EndsWith(";\"job 7; step 2\";done", lines[1]);
            }
        }

        [Fact]
        public void CsvFileLogAppender_WritesHeaderAndTheEntriesItsVerbosityLetsThrough()
        {
            using (var dir = new TempDir())
            {
                var appender = CsvFileLogAppender.GetNew(dir.Path, "app.csv");
                appender.Settings.WriteUsername = true;
                appender.Settings.WriteHostname = true;
                // The Alerts level lets warnings and errors through and drops info entries.
                var logs = LoggingService.GetNew(LogVerbosityLevels.Alerts);
                logs.AddAppender(appender);

                logs.AppendInfo("not written {0}", 1);
                logs.AppendAlert("alert {0}", "one");
                logs.AppendError("failed {0}", new InvalidOperationException("boom"), "two");

                var lines = File.ReadAllLines(dir.Combine("app.csv"));
                // The header lists only the enabled columns, with user and then host placed before
                // the message.
                Assert.Equal("[DATE];[TIME];[TYPE];[USER];[HOST];[MESSAGE]", lines[0]);
                var fields = lines[1].Split(';');
                // Skipping the date and time fields leaves type, user, host and message, and an
                // alert is recorded with the type WARNING.
                Assert.Equal(new[] { "WARNING", Environment.UserName, Environment.MachineName, "alert one" }, fields.Skip(2));
                Assert.Equal("ERROR", lines[2].Split(';')[2]);
                // The error's message field, the sixth, starts with a quote, so the field is
                // written quoted.
                Assert.StartsWith("\"failed two", lines[2].Split(';')[5]);
                Assert.DoesNotContain(File.ReadAllText(dir.Combine("app.csv")), "not written");
            }
        }

        /// <summary>
        /// Each level adds one kind of entry to the level before it: Disabled writes none, Errors
        /// writes only E, Alerts adds A and Infos adds I.
        /// </summary>
        [Theory]
        [InlineData(LogVerbosityLevels.Disabled, "")]
        [InlineData(LogVerbosityLevels.Errors, "E")]
        [InlineData(LogVerbosityLevels.Alerts, "AE")]
        [InlineData(LogVerbosityLevels.Infos, "AEI")]
        public void LoggingService_LetsThroughTheLevelsOfItsVerbosity(LogVerbosityLevels level, string written)
        {
            using (var dir = new TempDir())
            {
                var logs = LoggingService.GetNew(level);
                logs.AddAppender(IndentedTabbedFileLogAppender.GetNew(dir.Path, "app.log"));
                logs.AppendAlert("A");
                logs.AppendError(new Exception("E"));
                logs.AppendInfo("I");

                var path = dir.Combine("app.log");
                // With nothing let through the file may not be created, so a missing file counts
                // as empty text.
                var text = File.Exists(path) ? File.ReadAllText(path) : "";
                Assert.Equal(written.Contains("A"), text.Contains("\tWARNING\tA"));
                // An error logged from an exception is written as the exception's text, starting
                // with its type name.
                Assert.Equal(written.Contains("E"), text.Contains("\tERROR\tSystem.Exception: E"));
                Assert.Equal(written.Contains("I"), text.Contains("\tINFO\tI"));
            }
        }

        [Fact]
        public void IndentedTabbedFileLogAppender_IndentsTheFurtherLinesOfAMessage()
        {
            using (var dir = new TempDir())
            {
                var logs = LoggingService.GetNew(LogVerbosityLevels.Verbose);
                // The Log subfolder does not exist beforehand, so the appender creates it.
                logs.AddAppender(IndentedTabbedFileLogAppender.GetNew(dir.Combine("Log"), "ArchiviaDoc.log"));
                logs.AppendInfo("first\nsecond");

                var lines = File.ReadAllLines(dir.Combine("Log", "ArchiviaDoc.log"));
                Assert.EndsWith("\tINFO\tfirst", lines[0]);
                // A continuation line starts with three tabs in place of the leading fields, so it
                // lines up under the message.
                Assert.Equal("\t\t\tsecond", lines[1]);
            }
        }

        [Fact]
        public void NullLoggingService_TakesEveryCallAndWritesNothing()
        {
            using (var dir = new TempDir())
            {
                ILoggingService logs = new NullLoggingService();
                logs.AddAppender(CsvFileLogAppender.GetNew(dir.Path, "app.csv"));
                logs.AppendInfo("i {0}", 1);
                logs.AppendAlert("a");
                logs.AppendError("e", new Exception());
                logs.AppendError(new Exception());
                logs.Dispose();
                // No file appears, even though a CSV appender was added.
                Assert.Empty(Directory.GetFileSystemEntries(dir.Path));
            }
        }

        [Fact]
        public void CsvFileLogAppender_ResolvesMarkersAndRollsOverBySize()
        {
            using (var dir = new TempDir())
            {
                // The folder marker resolves to the year, and the file name resolves to the level
                // and the month, so an Error entry goes to Error_ plus the month.
                var settings = CsvFileLogAppenderSettings.GetNew(dir.Path, "<LOG_DATE|yyyy>", "<LOG_LEVEL>_<LOG_DATE|MM>.log");
                settings.MaximumFileSize = "100b";
                var logs = LoggingService.GetNew(LogVerbosityLevels.Verbose);
                logs.AddAppender(CsvFileLogAppender.GetNew(settings));
                // Each 80-character entry plus its other fields exceeds the 100-byte limit, so
                // every write after the first starts a new file: name.log, then name^1.log and
                // name^2.log.
                for (int i = 0; i < 3; i++) { logs.AppendError(new string('x', 80)); }

                var folder = dir.Combine(DateTime.Now.ToString("yyyy"));
                var name = "Error_" + DateTime.Now.ToString("MM");
                // Ordering by length and then by name puts the unnumbered file first.
                Assert.Equal(new[] { name + ".log", name + "^1.log", name + "^2.log" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n.Length).ThenBy(n => n));
            }
        }

        [Fact]
        public void CsvFileLogAppender_ClearsExpiredLogsWhenAdded()
        {
            using (var dir = new TempDir())
            {
                var old = dir.Write("2000/old.csv", "x");
                // This file is 91 days old and the other is 89, so the retention limit lies
                // between them.
                File.SetLastWriteTime(old, DateTime.Now.AddDays(-91));
                var recent = dir.Write("recent.csv", "x");
                File.SetLastWriteTime(recent, DateTime.Now.AddDays(-89));

                LoggingService.GetNew(LogVerbosityLevels.Verbose).AddAppender(CsvFileLogAppender.GetNew(dir.Path, "app.csv"));

                // The expired file's folder is gone as well, not just the file.
                Assert.False(Directory.Exists(dir.Combine("2000")));
                Assert.True(File.Exists(recent));
            }
        }
    }
}
