using System;

namespace Braranex.Aves.RemoteTasks.TasksModules.ModulesReferences.Server
{
    /// <summary>
    /// Any use of this class fails to compile because of the Obsolete error flag.
    /// </summary>
    [Obsolete("Non utilizzare questa classe: Utilizzare quella presente in: Braranex.Aves.RemoteTasks.TasksModules.TasksModulesReferences.Server", true)]
    public static class MyFaxModule
    {
        private static ModuleOperationIdentificationInfo _sendFaxOperation;
        public static ModuleOperationIdentificationInfo SendFaxOperation { get { return _sendFaxOperation; } }

        static MyFaxModule()
        {
            // The module name "MyFax" with code "SEND_FAX" forms the identifier.
            _sendFaxOperation = new ModuleOperationIdentificationInfo("MyFax", 1, 0, "SEND_FAX");
        }
    }
}
