/*
 * Appends log entries to one UTF-8 file. GetNew rejects an empty folder or name, and the owning
 * LoggingService calls Initialize once. After that, each PersistLog filters the entry by that
 * service's levels, formats it and appends it. ClearExpiredLogs deletes the whole file once it is
 * past the retention.
 */
using System;
using System.IO;
using System.Text;

using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Writes each entry to one text file as tab-separated date, time and type, then the message;
    /// the further lines of a message are indented by tabs under it.
    /// </summary>
    public class IndentedTabbedFileLogAppender : ILogAppender
    {
        private readonly string _directoryPath;

        private readonly string _fileName;

        /// <summary>
        /// Set by Initialize; PersistLog and ClearExpiredLogs both read it, so neither can run
        /// before Initialize.
        /// </summary>
        private ILoggingService _parentLoggingService;

        public static IndentedTabbedFileLogAppender GetNew(string logsDirectoryPath, string fileName)
        {
            if (logsDirectoryPath.IsEmpty()) { throw new ArgumentException("The parameter 'logsDirectoryPath' cannot be empty"); }
            if (fileName.IsEmpty()) { throw new ArgumentException("The parameter 'fileName' cannot be empty"); }

            return new IndentedTabbedFileLogAppender(logsDirectoryPath, fileName);
        }

        private IndentedTabbedFileLogAppender(string logsDirectoryPath, string fileName)
        {
            _directoryPath = logsDirectoryPath;
            _fileName = fileName;
        }

        public string ID { get; private set; }

        public bool Initialized { get; private set; }

        public string FilePath { get { return PathsUtils.CombineWinPath(_directoryPath, _fileName); } }

        public bool Initialize(ILoggingService loggingService, string appenderID)
        {
            // A second call throws, so one instance can be initialized, and thus added to a
            // service, only once.
            if (this.Initialized) { throw new Exception("The appender has been already initialized"); }

            this.Initialized = true;
            _parentLoggingService = loggingService;
            this.ID = appenderID;
            return true;
        }

        public bool PersistLog(ILogItem logInfo)
        {
            if (!LoggingService.IsEnabled(_parentLoggingService, logInfo.LogType)) { return false; }

            var text = new StringBuilder();
            text.AppendFormat("{0:yyyy-MM-dd}\t{0:HH:mm:ss.fff}\t{1}\t", logInfo.DateAndTime, logInfo.LogType.ToString().ToUpper());
            // Carriage returns are dropped first, so CRLF and LF each end a line once. Each
            // newline then gets three tabs, putting continuation lines under the message column: a
            // warning "a" CRLF "b" becomes "...\tWARNING\ta", then a line "\t\t\tb".
            text.Append(logInfo.Message.NotNull().Replace("\r", "").Replace("\n", Environment.NewLine + "\t\t\t"));
            text.AppendLine();

            // Any write error is swallowed; the caller only sees false.
            try
            {
                DirectoriesUtils.TryToCreate(_directoryPath);
                File.AppendAllText(this.FilePath, text.ToString(), Encoding.UTF8);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the file when it was last written more than the service's retention days ago.
        /// </summary>
        public bool ClearExpiredLogs(DateTime referenceDate)
        {
            var file = new FileInfo(this.FilePath);
            // Example with 90 days: a file last written 90.5 days before referenceDate is deleted,
            // and one written exactly 90 days before is kept. A missing file counts as success.
            if (file.Exists && referenceDate.Subtract(file.LastWriteTime).TotalDays > _parentLoggingService.Settings.LogsRetentionsDays)
            {
                return FilesUtils.TryToDelete(file.FullName);
            }

            return true;
        }
    }
}
