/*
 * Carries a task's identifier, its new execution status and an optional message as event data, set
 * only through the constructors and exposed through getter-only properties.
 */
using System;

namespace Braranex.Aves.RemoteTasks
{
    /// <summary>
    /// Immutable event data giving a task and the status it moved to.
    /// </summary>
    public class TaskStatusChangedEventArgs : EventArgs
    {
        private string _TaskId;
        public string TaskID
        {
            get { return _TaskId; }
        }

        private DTOs.TaskExecutionStatus _Status;
        public DTOs.TaskExecutionStatus Status
        {
            get { return _Status; }
        }

        private string _Message;
        /// <summary>
        /// Null when the two-argument constructor was used.
        /// </summary>
        public string Message
        {
            get { return _Message; }
        }

        public TaskStatusChangedEventArgs(string taskId, DTOs.TaskExecutionStatus status) 
        {
            this._TaskId = taskId;
            this._Status = status;
        }

        /// <summary>
        /// Chains to the two-argument constructor to set the identifier and status, then adds the
        /// message.
        /// </summary>
        public TaskStatusChangedEventArgs(string taskId, DTOs.TaskExecutionStatus status, string message)
            : this(taskId, status)
        {
            this._Message = message;
        }
    }
}
