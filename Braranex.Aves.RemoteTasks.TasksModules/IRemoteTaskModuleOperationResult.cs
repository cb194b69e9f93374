/*
 * Outcome of an operation: a result code with an error message, the output parameters, and the log
 * items the module produced while running.
 */
using System.Collections.Generic;

using Braranex.SDK.Logging;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
    public interface IRemoteTaskModuleOperationResult
    {
        TaskModuleOperationResultCodes ResultCode { get; set; }
        string ErrorMessage { get; set; }

        TaskModuleOperationParametersCollection Parameters { get; set; }


        IEnumerable<ILogItem> TaskModuleLogsItems { get; }
    }
}
