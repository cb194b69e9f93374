/*
 * Holds the options for writing logs to a Windows event log: the log and source names, which
 * columns to write, the overflow policy, and the maximum size kept as text and in bytes. Instances
 * come only from `GetNew`, whose constructor rejects empty names and turns on date, time and
 * severity by default. `Clone` delegates the copy to `ObjectsUtils.CloneObject`.
 */
using System;
using System.Diagnostics;

using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Logging
{
    [Serializable]
    public class EventLogAppenderSettings: ILogAppenderSettings, ICloneable
    {
        #region Constants

        internal const string DEFAULT__MAXIMUM_FILE_SIZE = "50Mb";

        /// <summary>
        /// Equals 50 × 1024 × 1024, matching the text default below.
        /// </summary>
        internal const int DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES = 52428800; // 50 Mb

        internal const int DEFAULT__RETENTIONS_DAYS = 90;

        #endregion

        #region Constructors

        public static EventLogAppenderSettings GetNew(string eventLogName, string eventSource)
        {
            return new EventLogAppenderSettings(eventLogName, eventSource);
        }

        #endregion


        #region Public properties

        public bool WriteLID { get; set; }

        public bool WriteDate { get; set; }

        public bool WriteTime { get; set; }

        public bool WriteSeverity { get; set; }

        public bool WriteUsername { get; set; }

        public bool WriteHostname { get; set; }
                
        #endregion
    
        #region Public protperties
    
        public string EventSource
        { 
            get
            {
                return this._EventSource;
            } 
        }

        public OverflowAction OverflowPolicy
        {
            get
            {
                return this._OverflowPolicy;
            }

            set
            {
                this._OverflowPolicy = value;
            }
        }

        public string MaximumEventLogSize
        {
            get
            {
                return this._MaximumEventLogSize;
            }

            set
            {
                // The byte count is computed before either field is assigned, so a value the
                // parser rejects by throwing leaves both unchanged; the text form is stored
                // trimmed.
                this._MaximumEventLogSizeInBytes = (long)FilesUtils.GetFileSizeInBytes(value);
                this._MaximumEventLogSize = value.Trim();
            }
        }

        public long MaximumEventLogSizeInBytes
        {
            get
            {
                return this._MaximumEventLogSizeInBytes;
            }
        }
        #endregion

       #region Protected atributes

        protected string _EventLogName = string.Empty;

        protected string _EventSource = string.Empty;

        /// <summary>
        /// The text and byte defaults describe the same size, so both getters agree before the
        /// setter is ever used.
        /// </summary>
        protected string _MaximumEventLogSize = DEFAULT__MAXIMUM_FILE_SIZE;

        protected long _MaximumEventLogSizeInBytes = DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES;

        /// <summary>
        /// By default, when the log is full, older entries are overwritten.
        /// </summary>
        protected OverflowAction _OverflowPolicy = OverflowAction.OverwriteOlder;

       #endregion

        #region Constructors

        /// <summary>
        /// Names are validated with `IsEmpty` before anything is stored, so a constructed instance
        /// always has both.
        /// </summary>
        protected EventLogAppenderSettings(string eventLogName, string eventSource)
        {
            if (eventLogName.IsEmpty()) { throw new ArgumentException("The parameter 'eventLogName' cannot be empty"); }
            if (eventSource.IsEmpty()) { throw new ArgumentException("The parameter 'eventSource' cannot be empty"); }

            this._EventLogName = eventLogName;
            this._EventSource = eventSource;

            this.WriteLID = false;
            this.WriteDate = true;
            this.WriteTime = true;
            this.WriteSeverity = true;
            this.WriteUsername = false;
            this.WriteHostname = false;
        }

        #endregion

        #region Misc methods

        public object Clone()
        {
            return ObjectsUtils.CloneObject(this);
        }

        #endregion
    }
}
