/*
 * Describes the process that launched a legacy tool: its Process object, a process type and a
 * connection id. Each of these can be set only from within this assembly.
 */
using System.Diagnostics;

namespace Braranex.Aves.RemoteTasks.LegacyTools
{
    public class LegacyToolParentProcessInfo
    {
        /// <summary>
        /// NotAvailable is 0, the default enum value, so a new instance reports it until
        /// ProcessType is set.
        /// </summary>
        public enum ProcessTypes
        {
            NotAvailable = 0, 
            Abal = 1, 
            AvesNet = 2,
            Others = 10
        }

        private Process _processInfo;
        public Process ProcessInfo
        {
            get { return _processInfo; }
            internal set { _processInfo = value; }
        }

        private ProcessTypes _processType;
        public ProcessTypes ProcessType
        {
            get { return _processType; }
            internal set { _processType = value; }
        }

        private string _avesConnectionID;
        public string AvesConnectionID
        {
            get { return _avesConnectionID; }
            internal set { _avesConnectionID = value; }
        }

        /// <summary>
        /// True once a Process has been assigned; ProcessType plays no part in this check.
        /// </summary>
        public bool ProcessIsAvailable
        {
            get { return this._processInfo != null; }
        }


        public LegacyToolParentProcessInfo() { }
    }
}
