/*
 * Publishes fixed identifiers for the fax and mail sending operations of the AvesToService module,
 * so callers can name an operation without building its identifier themselves.
 */
using System;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
    public static partial class TasksModulesReferences { public static partial class Server {
    /// <summary>
    /// The identifiers below can be compared against the other modules' ones.
    /// </summary>
    public static class AvesToServiceModule
    {
        private static ModuleOperationIdentificationInfo _sendDoxFaxOperation;
        /// <summary>
        /// Read-only: the backing fields are set only in the static constructor.
        /// </summary>
        public static ModuleOperationIdentificationInfo SendDoxFaxOperation { get { return _sendDoxFaxOperation; } }

        private static ModuleOperationIdentificationInfo _sendDoxMailOperation;
        public static ModuleOperationIdentificationInfo SendDoxMailOperation { get { return _sendDoxMailOperation; } }

        private static ModuleOperationIdentificationInfo _sendKpnqFaxOperation;
        public static ModuleOperationIdentificationInfo SendKpnqFaxOperation { get { return _sendKpnqFaxOperation; } }

        private static ModuleOperationIdentificationInfo _sendKpnqMailOperation;
        public static ModuleOperationIdentificationInfo SendKpnqMailOperation { get { return _sendKpnqMailOperation; } }

        /// <summary>
        /// Runs once before any property is first used; all four identifiers share the module name
        /// and the same two numeric arguments and differ only in their operation code, so changing
        /// a shared value here changes every one of them.
        /// </summary>
        static AvesToServiceModule()
        {
            _sendDoxFaxOperation = new ModuleOperationIdentificationInfo("AvesToService", 1, 0, "SEND_DOX_FAX");
            _sendDoxMailOperation = new ModuleOperationIdentificationInfo("AvesToService", 1, 0, "SEND_DOX_MAIL");
            _sendKpnqFaxOperation = new ModuleOperationIdentificationInfo("AvesToService", 1, 0, "SEND_KPNQ_FAX");
            _sendKpnqMailOperation = new ModuleOperationIdentificationInfo("AvesToService", 1, 0, "SEND_KPNQ_MAIL");
        }
    }
    } }
}
