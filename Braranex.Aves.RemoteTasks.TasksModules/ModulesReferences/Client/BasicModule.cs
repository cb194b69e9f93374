/*
 * Exposes fixed identifiers for the client operations of module "Basic" as getter-only static
 * properties. The static constructor builds all eleven once, before the class is first used, and
 * nothing assigns them later, so each property returns the same instance on every read. Adding an
 * operation takes three edits: a field, a property and a line in the static constructor.
 */
using System;


namespace Braranex.Aves.RemoteTasks.TasksModules
{
    public static partial class TasksModulesReferences { public static partial class Client {
    /// <summary>
    /// Shares its name with the server BasicModule, so the nesting class is what distinguishes
    /// them.
    /// </summary>
    public static class BasicModule
    {
        /// <summary>
        /// No field has an initializer. Each is null only until the static constructor runs, which
        /// the runtime does before any member is first accessed, so callers never see null.
        /// </summary>
        private static ModuleOperationIdentificationInfo _archiviationOperation;
        public static ModuleOperationIdentificationInfo ArchiveOperation { get { return _archiviationOperation; } }

        private static ModuleOperationIdentificationInfo _copyToOperation;
        public static ModuleOperationIdentificationInfo CopyToOperation { get { return _copyToOperation; } }

        private static ModuleOperationIdentificationInfo _printOperation;
        public static ModuleOperationIdentificationInfo PrintOperation { get { return _printOperation; } }

        private static ModuleOperationIdentificationInfo _showMessageOperation;
        public static ModuleOperationIdentificationInfo ShowMessageOperation { get { return _showMessageOperation; } }

        private static ModuleOperationIdentificationInfo _showOperation;
        public static ModuleOperationIdentificationInfo ShowOperation { get { return _showOperation; } }

        private static ModuleOperationIdentificationInfo _navigateToOperation;
        public static ModuleOperationIdentificationInfo NavigateToOperation { get { return _navigateToOperation; } }

        private static ModuleOperationIdentificationInfo _mailToOperation;
        public static ModuleOperationIdentificationInfo MailToOperation { get { return _mailToOperation; } }

        private static ModuleOperationIdentificationInfo _uploadFilesOperation;
        public static ModuleOperationIdentificationInfo UploadFilesOperation { get { return _uploadFilesOperation; } }

        private static ModuleOperationIdentificationInfo _downloadFilesOperation;
        public static ModuleOperationIdentificationInfo DownloadFilesOperation { get { return _downloadFilesOperation; } }

        private static ModuleOperationIdentificationInfo _helpDeskNavigationToOperation;
        public static ModuleOperationIdentificationInfo HelpDeskNavigationToOperation { get { return _helpDeskNavigationToOperation; } }

        private static ModuleOperationIdentificationInfo _newsNavigationToOperation;
        public static ModuleOperationIdentificationInfo NewsNavigationToOperation { get { return _newsNavigationToOperation; } }

        /// <summary>
        /// All client operations share module "Basic" with the values 1 and 3; "ARCHIVE" and
        /// "UPLOAD_FILES" reuse the server codes under different numbers.
        /// </summary>
        static BasicModule()
        {
            // Every call passes the same module name and the same two numbers, so only the
            // operation code tells the operations apart, and a new operation needs a code not used
            // here. If any line here throws, the runtime reports a TypeInitializationException on
            // this and every later access to the class.
            _archiviationOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "ARCHIVE");
            // The property is named CopyToOperation, but the wire code is just "COPY".
            _copyToOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "COPY");
            _printOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "PRINT");
            _showMessageOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "SHOW_MESSAGE");
            _showOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "SHOW");
            _navigateToOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "NAVIGATE_TO");
            _mailToOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "MAIL_TO");
            _uploadFilesOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "UPLOAD_FILES");
            _downloadFilesOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "DOWNLOAD_FILES");
            // These two codes put a prefix before NAVIGATE_TO, so they stay distinct from the
            // plain NAVIGATE_TO operation.
            _helpDeskNavigationToOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "HELPDESK_NAVIGATE_TO");
            _newsNavigationToOperation = new ModuleOperationIdentificationInfo("Basic", 1, 3, "NEWS_NAVIGATE_TO");
        }
    }
    } }
}
