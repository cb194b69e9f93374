/*
 * Exposes one read-only static operation identifier, module "DataCapture" with code
 * "DATA_CAPTURE", built by the static constructor before the property is first read.
 */
using System;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
    public static partial class TasksModulesReferences { public static partial class Server {
    public static class DataCaptureModule
    {
        private static ModuleOperationIdentificationInfo _dataCaptureOperation;
        /// <summary>
        /// Returns the instance that the static constructor built, so every read yields the same
        /// object.
        /// </summary>
        public static ModuleOperationIdentificationInfo DataCaptureOperation { get { return _dataCaptureOperation; } }

        static DataCaptureModule()
        {
            // This single operation shares the values 1 and 0 with the other server modules.
            _dataCaptureOperation = new ModuleOperationIdentificationInfo("DataCapture", 1, 0, "DATA_CAPTURE");
        }
    }
    } }
}
