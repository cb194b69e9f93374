/*
 * Concrete task request with no state of its own. It is built either from a
 * ModuleOperationIdentificationInfo, whose four identity values go into the base fields, or from
 * those four values passed directly.
 */
using System;

using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector
{
    public class ClientTaskRequest : BaseTaskRequest
    {
        public ClientTaskRequest(ModuleOperationIdentificationInfo operationID)
            : base(operationID.ModuleName, operationID.ModuleMajorVersion, operationID.ModuleMinorVersion, operationID.OperationName)
        {
        }

        public ClientTaskRequest(String moduleName, Int32 moduleMajorVersion, Int32 moduleMinorVersion, String operationName)
            : base(moduleName, moduleMajorVersion, moduleMinorVersion, operationName)
        {
        }
    }
}
