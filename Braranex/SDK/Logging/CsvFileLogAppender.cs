/*
 * Writes each log item as one semicolon-separated line to a file whose folder and name may contain
 * `<MARKER>` or `<MARKER|format>` placeholders, which are resolved from that item. An appender is
 * built from settings by a factory. `Initialize` must run before `PersistLog`, which reads the
 * per-level enabled flags from the logging service stored there. `PersistLog` builds the line once
 * with `GenerateLog` and asks `GetLogFilePath` for a target on every attempt. `GetLogFilePath`
 * creates the folder and moves to `name^N` once a file grows past the size limit. `WriteLogOnFile`
 * adds a header row to new files. `ClearExpiredLogs` removes files older than the service's
 * retention period and then empty folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Principal;
using System.Threading;
using System.IO;
using System.Globalization;

using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Logging
{
    public class CsvFileLogAppender: ILogAppender
    {
        /// <summary>
        /// One piece of a parsed name template; `IsFormatted` is true for text that ended at a
        /// '&gt;', meaning it is resolved as a marker rather than copied.
        /// </summary>
        protected class FormattedStringSection
        {
            public FormattedStringSection(string value, bool isFormatted)
            {
                this.Value = value;
                this.IsFormatted = isFormatted;
            }

            public string Value { get; set; }

            public bool IsFormatted { get; set; }
        }

        /// <summary>
        /// Marker names compared after `ToUpper`, so template case does not matter; note that the
        /// log type marker is written `&lt;LOG_LEVEL&gt;`.
        /// </summary>
        public static class SimpleMarkers
        {
            public const string ID = "ID";

            public const string LOG_TYPE = "LOG_LEVEL";

            public const string USERNAME = "USERNAME";

            public const string HOSTNAME = "HOSTNAME";

        }

        /// <summary>
        /// Markers that carry a format after '|', as in `&lt;LOG_DATE|yyyyMM&gt;`.
        /// </summary>
        public static class ComposedMarkers
        {
            public const string LOG_DATE = "LOG_DATE";
        }

        #region Attributtes

        /// <summary>
        /// Set by `Initialize`; a second `Initialize` call throws.
        /// </summary>
        protected bool _Initialized;

        protected string _FileHeader;

        protected string _IndentedTextFileEmptyLine;

        protected string _ID;

        protected ILoggingService parentLoggingService;

        protected ulong currentFileSize;

        #endregion

        #region Props

        public string ID
        {
            get
            {
                return this._ID;
            }
        }

        public bool Initialized
        {
            get
            {
                return this._Initialized;
            }
        }

        public CsvFileLogAppenderSettings Settings
        {
            get
            {
                return this._settings;
            }
        }

        #endregion

        #region Factories

        protected CsvFileLogAppenderSettings _settings = null;

        public static CsvFileLogAppender GetNew(string baseLogsDirectoryPath, string formattedFileName)
        {
            CsvFileLogAppenderSettings newSettings = CsvFileLogAppenderSettings.GetNew(baseLogsDirectoryPath, formattedFileName);
            
            return new CsvFileLogAppender(newSettings);
        }

        public static CsvFileLogAppender GetNew(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
        {
            CsvFileLogAppenderSettings newSettings = CsvFileLogAppenderSettings.GetNew(baseLogsDirectoryPath, logFormattedSubFolderPath, formattedFileName);

            return new CsvFileLogAppender(newSettings); 
        }

        public static CsvFileLogAppender GetNew(CsvFileLogAppenderSettings settings)
        {
            return new CsvFileLogAppender(settings);
        }
        #endregion

        #region Constructors

        private CsvFileLogAppender(CsvFileLogAppenderSettings settings)
        {
            // Every factory funnels through here, so an appender never holds null settings.
            if (settings == null) { throw new ArgumentException("Settings parameter cannot be null"); }

            this._settings = settings;
        }

        #endregion

        #region ILogAppender methods

        public bool Initialize(ILoggingService loggingService, string appenderID)
        {
            // Throws a plain `Exception` on reuse; otherwise the call always returns true.
            if (this._Initialized == true) { throw new Exception("The appender has been already initialized"); }

            this._Initialized = true;

            this.parentLoggingService = loggingService;

            this._ID = appenderID;

            return true;
        }

        public bool PersistLog(ILogItem logInfo)
        {
            switch (logInfo.LogType)
            {
                // An item whose level is disabled on the parent service is skipped with false; a
                // `LogType` not listed here passes straight on to writing.
                case LogTypes.Fatal: { if (!this.parentLoggingService.FatalLogEnabled) { return false; } break; }
                case LogTypes.Error: { if (!this.parentLoggingService.ErrorLogEnabled) { return false; } break; }
                case LogTypes.Info: { if (!this.parentLoggingService.InfoLogEnabled) { return false; } break; }
                case LogTypes.Warning: { if (!this.parentLoggingService.AlertLogEnabled) { return false; } break; }
                case LogTypes.Debug: { if (!this.parentLoggingService.DebugLogEnabled) { return false; } break; }
            }
            
            try
            {
                bool isWrited = false;

                int tryIndex = 1;

                // The line is built once so that every attempt and fallback file receives
                // identical text.
                string logItemInfo = this.GenerateLog(logInfo);

                // At most three attempts on the normal path, each recomputing it; a failed attempt
                // sleeps 50 ms, including the third, so up to 150 ms pass before the fallback
                // starts.
                while ((!isWrited) && (tryIndex <= 3))
                {
                    if (this.WriteLogOnFile(this.GetLogFilePath(logInfo), logItemInfo))
                    {
                        isWrited = true;
                    }
                    else
                    {
                        tryIndex++;
                        Thread.Sleep(50);
                    }
                }

                // If the normal file is still unavailable, falls back to name~1 through name~100
                // and stops at the first that accepts the line. The method returns false if all
                // 100 fail or an exception was thrown.
                if (!isWrited)
                {
                    for (int i = 1; i <= 100; i++)
                    {
                        // The index is appended before size rotation is applied, so a fallback
                        // file can itself rotate, for example to `app~3^1`.
                        if (this.WriteLogOnFile(this.GetLogFilePath(logInfo, i), logItemInfo))
                        { isWrited = true; break; }
                    }
                }
                
                return isWrited;
            }
            catch (Exception)
            {
                // Exceptions from building the line or the path (a null `Message`, for example)
                // also end as false rather than propagating.
                return false;
            }
        }

        public bool ClearExpiredLogs(DateTime referenceDate)
        {
            try
            {
                DirectoryInfo logsDictory = new DirectoryInfo(this._settings.BaseLogsDirectoryPath);

                // A missing base folder means there is nothing to expire, which counts as success.
                if (!logsDictory.Exists)
                { return true; }

                // Searches every subfolder for names ending in the configured extension; fallback
                // and rotated files match too because they keep that extension.
                foreach (FileInfo file in logsDictory.GetFiles(string.Format("*{0}", this._settings.FileExtension), SearchOption.AllDirectories))
                {
                    // Age is measured in fractional days from the last write to `referenceDate`
                    // and must exceed retention strictly: with 90 days kept, a file written 90.5
                    // days earlier is removed and one written exactly 90 days earlier stays.
                    if (referenceDate.Subtract(file.LastWriteTime).TotalDays > this.parentLoggingService.Settings.LogsRetentionsDays) 
                    {
                        FilesUtils.TryToDelete(file.FullName);
                    }
                }

                // Runs after the file pass so that folders emptied just now are also removed.
                DirectoriesUtils.TryDeleteEmptiesSubDirectories(logsDictory.FullName);

                return true;
            }
            catch
            {
                return false;            
            }
        }
        #endregion

        #region Misc methods

        private bool WriteLogOnFile(string filePath, string msg)
        {
            try
            {
                // Checked before opening because `OpenOrCreate` would create the file and hide
                // whether a header is needed.
                bool fileExists = File.Exists(filePath);

                // `FileShare.Read` lets readers in but makes a second writer fail to open the
                // file; that failure returns false here and drives the retries in `PersistLog`.
                using (FileStream fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
                {
                    // Appends by moving to the end; `OpenOrCreate` alone would start writing at
                    // offset 0 and overwrite existing lines.
                    fileStream.Seek(0, SeekOrigin.End);

                    // The writer is not disposed, so the explicit `Flush` below is what moves its
                    // buffered text into the stream before the stream is closed.
                    StreamWriter sw = new StreamWriter(fileStream, Encoding.UTF8);

                    if (!fileExists)
                    {
                        sw.WriteLine(this.GetFileHeader());
                    }

                    sw.WriteLine(msg);

                    sw.Flush();
                }

                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Emits column titles under the same flags and in the same order as `GenerateLog`, so
        /// header and rows line up; with only date, time and severity on it gives
        /// `[DATE];[TIME];[TYPE];[MESSAGE]`, the message always last with no trailing ';'.
        /// </summary>
        protected string GetFileHeader()
        {
            StringBuilder sb = new StringBuilder();

            if (this.Settings.WriteLID)
            {
                sb.Append("[LID];");
            }

            if (this.Settings.WriteDate)
            {
                sb.Append("[DATE];");
            }

            if (this.Settings.WriteTime)
            {
                sb.Append("[TIME];");
            }

            if (this.Settings.WriteSeverity)
            {
                sb.Append("[TYPE];");
            }

            if (this.Settings.WriteContext)
            {
                sb.Append("[CONTEXT];");
            }
            
            if (this.Settings.WriteUsername)
            {
                sb.Append("[USER];");
            }
            
            if (this.Settings.WriteHostname)
            {
                sb.Append("[HOST];");
            }
            
            sb.Append("[MESSAGE]");

            return sb.ToString();
        }

        /// <summary>
        /// Splits on the bracket characters: text ending at '&lt;' becomes a plain section
        /// (possibly empty) and text ending at '&gt;' a marker section. For example,
        /// `app_&lt;LOG_DATE|yyyyMM&gt;` gives ("app_", plain) and ("LOG_DATE|yyyyMM", marker).
        /// Brackets are not paired, so `a&gt;b` yields ("a", marker) and ("b", plain).
        /// </summary>
        protected FormattedStringSection[] ParseStringForMarkers(string value)
        {
            if (value.IsEmpty())
            { return new FormattedStringSection[0]; }

            List<FormattedStringSection> resultItems = new List<FormattedStringSection>();

            StringBuilder temp = new StringBuilder();

            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];

                if (c == '<')
                {
                    resultItems.Add(new FormattedStringSection(temp.ToString(), false));
                    temp = new StringBuilder();
                    continue;
                }
                
                if (c == '>')
                {
                    resultItems.Add(new FormattedStringSection(temp.ToString(), true));
                    temp = new StringBuilder();
                    continue;                
                }

                temp.Append(c);
            }

            // A trailing empty remainder is dropped, so a template ending in '>' adds no extra
            // section.
            if (temp.Length > 0)
            {
                resultItems.Add(new FormattedStringSection(temp.ToString(), false));
            }

            return resultItems.ToArray();
        }

        protected string TryCreateAndGetsLogsDirectoryPath(ILogItem log)
        {
            string formattedLogsSubFolderPath = null;

            // A template with no '<' is used verbatim, which skips parsing on the common case.
            int isFormattedTest = this._settings.FormattedLogsSubFolderPath.IndexOf("<");
            if (isFormattedTest < 0)
            {
                formattedLogsSubFolderPath = this._settings.FormattedLogsSubFolderPath;
            }
            else
            {
                FormattedStringSection[] sections = this.ParseStringForMarkers(this.Settings.FormattedLogsSubFolderPath);

                StringBuilder sb = new StringBuilder();

                foreach (FormattedStringSection section in sections)
                {
                    if (section.IsFormatted)
                    {
                        // The first '|' marks a composed marker whose remainder is its format.
                        int compositeMarkerIndex = section.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
                        if (compositeMarkerIndex >= 0)
                        { sb.Append(this.GetComposedMarkerValue(log, section.Value, compositeMarkerIndex)); }
                        else
                        { sb.Append(this.GetSimpleMarkerValue(log, section.Value)); }
                    }
                    else
                    {
                        sb.Append(section.Value);
                    }
                }

                formattedLogsSubFolderPath = sb.ToString();
            }

            // The resolved subfolder is always placed under the base folder and recomputed per
            // item, so date-based folders follow each item's own timestamp.
            formattedLogsSubFolderPath = PathsUtils.CombineWinPath(this._settings.BaseLogsDirectoryPath, formattedLogsSubFolderPath);

            // Created here so that the `FileStream` in `WriteLogOnFile` only has to create the
            // file itself.
            DirectoriesUtils.TryToCreate(formattedLogsSubFolderPath);

            return formattedLogsSubFolderPath;
        }

        /// <summary>
        /// Resolves the file name template, without its extension, by the same marker rules as the
        /// folder path.
        /// </summary>
        protected string GetsBaseLogFileName(ILogItem log)
        {
            string formattedFileName = null;

            int isFormattedTest = this._settings.FileNameWithoutExtension.IndexOf("<");
            if (isFormattedTest < 0)
            {
                formattedFileName = this.Settings.FileNameWithoutExtension;
            }
            else
            {
                FormattedStringSection[] sections = this.ParseStringForMarkers(this.Settings.FileNameWithoutExtension);

                StringBuilder sb = new StringBuilder();

                foreach (FormattedStringSection section in sections)
                {
                    if (section.IsFormatted)
                    {
                        int compositeMarkerIndex = section.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
                        if (compositeMarkerIndex >= 0)
                        { sb.Append(this.GetComposedMarkerValue(log, section.Value, compositeMarkerIndex)); }
                        else
                        { sb.Append(this.GetSimpleMarkerValue(log, section.Value)); }
                    }
                    else
                    {
                        sb.Append(section.Value);
                    }
                }

                formattedFileName = sb.ToString();
            }

            return formattedFileName;
        }

        protected string GetSimpleMarkerValue(ILogItem log, string value)
        {
            string result = null;

            // An unknown name is returned as-is without its brackets, so `<FOO>` becomes `FOO`.
            // `ID` is null until `Initialize` has run.
            switch (value.ToUpper())
            {
                case SimpleMarkers.ID: { result = this.ID; break; }
                case SimpleMarkers.LOG_TYPE: { result = log.LogType.ToString(); break; }
                // This is `Environment.UserName`, whereas the USER column in `GenerateLog` uses
                // the Windows identity name, which includes the domain.
                case SimpleMarkers.USERNAME: { result = System.Environment.UserName; break; }
                case SimpleMarkers.HOSTNAME: { result = System.Environment.MachineName; break; }
                default: { result = value; break; }
            }
            
            return result;
        }

        protected string GetComposedMarkerValue(ILogItem log, string value, int groupMarkerIndex)
        {
            // Splits at the first '|': `LOG_DATE|yyyy-MM` gives the marker `LOG_DATE` and the
            // format `yyyy-MM`.
            string marker = value.Substring(0, groupMarkerIndex);
            string markerSettings = value.Substring(groupMarkerIndex + 1, value.Length - groupMarkerIndex - 1);

            string result = null;

            switch (marker.ToUpper())
            {
                // Uses the invariant culture so that file and folder names do not vary with the
                // machine's locale, unlike the date and time columns in `GenerateLog`.
                case ComposedMarkers.LOG_DATE: { result = log.DateAndTime.ToString(markerSettings, System.Globalization.CultureInfo.InvariantCulture); break; }
                // An unknown composed marker returns its whole text, including the '|' and the
                // format.
                default: { result = value; break; }
            }
            
            return result;
        }

        protected string GetLogFilePath(ILogItem logItem)
        {
            return this.GetLogFilePath(logItem, null);
        }
        
        protected string GetLogFilePath(ILogItem logItem, int? logIndex)
        {
            string fileName = this.GetsBaseLogFileName(logItem);

            if (logIndex.HasValue)
            {
                // Fallback files get a `~N` suffix before the extension, for example `app~2`.
                fileName = string.Format("{0}~{1}", fileName, logIndex.Value.ToString());
            }

            string logsDictoryPath = this.TryCreateAndGetsLogsDirectoryPath(logItem);
            
            var currentFile = new FileInfo(PathsUtils.CombineWinPath(logsDictoryPath, string.Format("{0}{1}", fileName, this._settings.FileExtension)));

            int lidRotationIndex = 1;

            // Size rotation: while the candidate exists and is strictly larger than the limit, try
            // `name^1`, `name^2`, and so on. If `app` and `app^1` are both over the limit and
            // `app^2` does not exist, `app^2` is returned. Size is checked only before writing, so
            // one line can push a file past the limit.
            while (currentFile.Exists && currentFile.Length > this._settings.MaximumFileSizeInBytes)
            {
                currentFile = new FileInfo(PathsUtils.CombineWinPath(logsDictoryPath, string.Format("{0}^{1}{2}", fileName, lidRotationIndex.ToString(), this._settings.FileExtension)));
                lidRotationIndex++;
            }

            return currentFile.FullName;
        }

        /// <summary>
        /// Builds the row with the same flags and order as `GetFileHeader`, each enabled column
        /// followed by ';' and the message last.
        /// </summary>
        protected string GenerateLog(ILogItem log)
        {
            var sb = new StringBuilder();
            
            if (this.Settings.WriteLID)
            { 
                sb.AppendFormat("{0};", this._ID); 
            }
            
            if (this.Settings.WriteDate)
            {
                // Date and time use the configured formats with the current culture.
                sb.AppendFormat("{0};", log.DateAndTime.ToString(this.Settings.LogDateFormat));
            }
            
            if (this.Settings.WriteTime)
            {
                sb.AppendFormat("{0};", log.DateAndTime.ToString(this.Settings.LogTimeFormat));
            }

            if (this.Settings.WriteSeverity)
            {
                switch (log.LogType)
                {
                    case LogTypes.Fatal: { sb.Append("FATAL;"); break; }
                    case LogTypes.Error: { sb.Append("ERROR;"); break; }
                    case LogTypes.Info: { sb.Append("INFO;"); break; }
                    case LogTypes.Warning: { sb.Append("WARNING;"); break; }
                    case LogTypes.Debug: { sb.Append("DEBUG;"); break; }
                }
            }

            if (this.Settings.WriteContext)
            {
                // Context text holding ';', a quote or a line break is quoted as the message is.
                string context = log.ContextData.NotNull().Replace("\"", "\"\"");
                sb.AppendFormat(context.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0 ? "\"{0}\";" : "{0};", context);
            }

            if (this.Settings.WriteUsername)
            {
                sb.AppendFormat("{0};", WindowsIdentity.GetCurrent().Name);
            }

            if (this.Settings.WriteHostname)
            {
                sb.AppendFormat("{0};", System.Environment.MachineName);
            }

            string cleanedMessage = log.Message;

            // The separator is replaced first when a replacement is configured, so a message then
            // needs quoting only for quotes or line breaks.
            if (this.Settings.ReplacementStringWhenEqualToFieldsSeparator != null)
            {
                cleanedMessage = cleanedMessage.Replace(";", this.Settings.ReplacementStringWhenEqualToFieldsSeparator);
            }
            
            // Quotes are doubled, CSV style: `say "hi"` becomes `say ""hi""`, which then contains
            // '"' and is wrapped as `"say ""hi"""`.
            cleanedMessage = cleanedMessage.Replace("\"", "\"\"");

            // A message still containing ';', a quote or a line break is wrapped in quotes so it
            // stays one field. '\r' is removed and '\n' is kept inside the quotes.
            if (cleanedMessage.IndexOf(';') >= 0 || cleanedMessage.IndexOf('"') >= 0 || cleanedMessage.IndexOf("\r") >= 0 || cleanedMessage.IndexOf("\n") >= 0)
            {
                cleanedMessage = cleanedMessage.Replace("\r", "");

                cleanedMessage = string.Format(@"""{0}""", cleanedMessage.Trim());
            }

            // Trims again because a message that needed no quoting has not yet been trimmed; a
            // null `Message` throws at the `Replace` above, and `PersistLog` turns that into
            // false.
            sb.Append(cleanedMessage.Trim());
            
            return sb.ToString();
        }

        #endregion

    }

    
}
