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

        public TaskStatusChangedEventArgs(string taskId, DTOs.TaskExecutionStatus status) 
        {
            this._TaskId = taskId;
            this._Status = status;
        }
    }
}
