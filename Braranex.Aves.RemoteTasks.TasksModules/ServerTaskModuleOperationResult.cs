/*
 * Serializable result of a server-side task module operation, pairing a result code with an error
 * message stored in inherited members.
 */
using System;
using Braranex.Aves.RemoteTasks;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
    [Serializable()]
    public class ServerTaskModuleOperationResult : TaskModuleOperationResult
    {
        public ServerTaskModuleOperationResult()
        {

        }
        /// <summary>
        /// Sets both values at construction, whereas the parameterless constructor leaves them as
        /// the base class sets them.
        /// </summary>
        public ServerTaskModuleOperationResult(TaskModuleOperationResultCodes resultCode, string errorMessage)
        {
            ResultCode = resultCode;
            ErrorMessage = errorMessage;
        }
    }
}
