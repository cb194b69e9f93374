/*
 * Holds what a CSV log appender needs: file location and name, size limit, columns and formats.
 * Outside subclasses, the static GetNew methods are the way to build one. The constructor checks
 * the two required strings, splits the file name from its extension and fills defaults. Path parts
 * are fixed after that, while columns, formats and the size limit stay settable.
 */
using System;
using System.IO;

using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Settings of a CsvFileLogAppender: where its files go, how they are named (the folder and the
    /// name may hold &lt;MARKER&gt; placeholders), their size limit and which columns are written.
    /// </summary>
    [Serializable]
    public class CsvFileLogAppenderSettings : ILogAppenderSettings, ICloneable
    {
        internal const string DEFAULT__FILE_EXTENSION = ".csv";

        /// <summary>
        /// Four-digit year, month and day joined by hyphens; the backslashes only mark the hyphens
        /// as literal text.
        /// </summary>
        internal const string DEFAULT__LOG_DATE_FORMAT = "yyyy\\-MM\\-dd";

        /// <summary>
        /// 24-hour time with milliseconds. Escaping the colons matters, as an unescaped ':' in a
        /// custom format is the culture's time separator.
        /// </summary>
        internal const string DEFAULT__LOG_TIME_FORMAT = "HH\\:mm\\:ss\\.fff";

        internal const string DEFAULT__MAXIMUM_FILE_SIZE = "50Mb";

        public static CsvFileLogAppenderSettings GetNew(string baseLogsDirectoryPath, string formattedFileName)
        {
            // The sub-folder is left out by passing string.Empty.
            return new CsvFileLogAppenderSettings(baseLogsDirectoryPath, string.Empty, formattedFileName);
        }

        public static CsvFileLogAppenderSettings GetNew(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
        {
            return new CsvFileLogAppenderSettings(baseLogsDirectoryPath, logFormattedSubFolderPath, formattedFileName);
        }

        /// <summary>
        /// The file name may carry its extension ("app.csv"); without one the files end in ".csv".
        /// </summary>
        protected CsvFileLogAppenderSettings(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
        {
            if (baseLogsDirectoryPath.IsEmpty()) { throw new ArgumentException("The parameter 'baseLogsDirectoryPath' cannot be empty"); }
            if (formattedFileName.IsEmpty()) { throw new ArgumentException("The parameter 'formattedFileName' cannot be empty"); }

            this.BaseLogsDirectoryPath = baseLogsDirectoryPath;
            this.FormattedLogsSubFolderPath = logFormattedSubFolderPath.NotNull();
            // Path.GetExtension takes only the part after the last dot. So "app.csv" gives ".csv"
            // and "app", "trace.v2.log" gives ".log" and "trace.v2", and a name with no dot is
            // kept whole.
            this.FileExtension = Path.GetExtension(formattedFileName).GetDefaultIfEmpty(DEFAULT__FILE_EXTENSION);
            this.FileNameWithoutExtension = formattedFileName.Substring(0, formattedFileName.Length - Path.GetExtension(formattedFileName).Length);
            // Set through the property rather than the field, so MaximumFileSizeInBytes is
            // computed as well.
            this.MaximumFileSize = DEFAULT__MAXIMUM_FILE_SIZE;
            this.LogDateFormat = DEFAULT__LOG_DATE_FORMAT;
            this.LogTimeFormat = DEFAULT__LOG_TIME_FORMAT;

            // Only these three columns start on; LID, context, username and hostname stay false
            // until set.
            this.WriteDate = true;
            this.WriteTime = true;
            this.WriteSeverity = true;
        }

        public string BaseLogsDirectoryPath { get; private set; }

        public string FormattedLogsSubFolderPath { get; private set; }

        public string FileNameWithoutExtension { get; private set; }

        public string FileExtension { get; private set; }

        public bool WriteLID { get; set; }

        public bool WriteDate { get; set; }

        public bool WriteTime { get; set; }

        public bool WriteSeverity { get; set; }

        public bool WriteContext { get; set; }

        public bool WriteUsername { get; set; }

        public bool WriteHostname { get; set; }

        public string LogDateFormat { get; set; }

        public string LogTimeFormat { get; set; }

        public string ReplacementStringWhenEqualToFieldsSeparator { get; set; }

        private string _MaximumFileSize;

        /// <summary>
        /// A size such as "50Mb" or "512Kb": a file larger than this rolls over to the next one.
        /// </summary>
        public string MaximumFileSize
        {
            get { return _MaximumFileSize; }
            set
            {
                // The byte count is computed first, so input that the parser rejects by throwing
                // leaves both values unchanged. The stored text is trimmed, while the parser gets
                // it as given.
                this.MaximumFileSizeInBytes = (long)FilesUtils.GetFileSizeInBytes(value);
                _MaximumFileSize = value.Trim();
            }
        }

        /// <summary>
        /// Changed only through the MaximumFileSize setter.
        /// </summary>
        public long MaximumFileSizeInBytes { get; private set; }

        public object Clone()
        {
            return ObjectsUtils.CloneObject(this);
        }
    }
}
