using System;

namespace Braranex.Aves.RemoteTasks.TasksModules.ModulesReferences.Server
{
    /// <summary>
    /// Any use of this class fails to compile because of the Obsolete error flag.
    /// </summary>
    [Obsolete("Non utilizzare questa classe: Utilizzare quella presente in: Braranex.Aves.RemoteTasks.TasksModules.TasksModulesReferences.Server", true)]
    public static class DataCaptureModule
    {
        private static ModuleOperationIdentificationInfo _dataCaptureOperation;
        public static ModuleOperationIdentificationInfo DataCaptureOperation { get { return _dataCaptureOperation; } }

        static DataCaptureModule()
        {
            // This single operation shares the values 1 and 0 with the other server modules.
            _dataCaptureOperation = new ModuleOperationIdentificationInfo("DataCapture", 1, 0, "DATA_CAPTURE");
        }
    }
}
