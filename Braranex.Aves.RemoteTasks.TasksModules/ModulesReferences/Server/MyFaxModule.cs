/*
 * Publishes the single "MyFax" send-fax operation identifier through a read-only static property,
 * whose field the static constructor fills on first use of the class.
 */
using System;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
    public static partial class TasksModulesReferences { public static partial class Server {
    public static class MyFaxModule
    {
        private static ModuleOperationIdentificationInfo _sendFaxOperation;
        /// <summary>
        /// Every read returns the same instance.
        /// </summary>
        public static ModuleOperationIdentificationInfo SendFaxOperation { get { return _sendFaxOperation; } }

        static MyFaxModule()
        {
            // The module name "MyFax" with code "SEND_FAX" forms the identifier.
            _sendFaxOperation = new ModuleOperationIdentificationInfo("MyFax", 1, 0, "SEND_FAX");
        }
    }
    } }
}
