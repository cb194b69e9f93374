/*
 * Publishes fixed identifiers for the Basic module's archive, archive deletion, publish, send mail
 * and upload files operations, each exposed as a read-only static property.
 */
using System;

namespace Braranex.Aves.RemoteTasks.TasksModules
{
    public static partial class TasksModulesReferences { public static partial class Server {
    /// <summary>
    /// The Client class has a class with the same name.
    /// </summary>
    public static class BasicModule
    {
        private static ModuleOperationIdentificationInfo _archiviationOperation;
        /// <summary>
        /// The property name differs from its backing field _archiviationOperation; the identifier
        /// itself uses the code "ARCHIVE".
        /// </summary>
        public static ModuleOperationIdentificationInfo ArchiveOperation { get { return _archiviationOperation; } }

        private static ModuleOperationIdentificationInfo _archiveDeletionOperation;
        public static ModuleOperationIdentificationInfo ArchiveDeletionOperation { get { return _archiveDeletionOperation; } }

        private static ModuleOperationIdentificationInfo _publishOperation;
        public static ModuleOperationIdentificationInfo PublishOperation { get { return _publishOperation; } }

        private static ModuleOperationIdentificationInfo _sendMailOperation;
        public static ModuleOperationIdentificationInfo SendMailOperation { get { return _sendMailOperation; } }

        private static ModuleOperationIdentificationInfo _uploadFilesOperation;
        public static ModuleOperationIdentificationInfo UploadFilesOperation { get { return _uploadFilesOperation; } }

        /// <summary>
        /// Runs once before any property is read; all five identifiers share the module name
        /// "Basic" and the same two numeric arguments, which differ from those in
        /// AvesToServiceModule, and are told apart only by their operation codes.
        /// </summary>
        static BasicModule()
        {
            _archiviationOperation = new ModuleOperationIdentificationInfo("Basic", 1, 1, "ARCHIVE");
            _archiveDeletionOperation = new ModuleOperationIdentificationInfo("Basic", 1, 1, "DELETE_ARCHIVE");
            _publishOperation = new ModuleOperationIdentificationInfo("Basic", 1, 1, "PUBLISH");
            _sendMailOperation = new ModuleOperationIdentificationInfo("Basic", 1, 1, "SEND_MAIL");
            _uploadFilesOperation = new ModuleOperationIdentificationInfo("Basic", 1, 1, "UPLOAD_FILES");
        }

    }
    } }
}
