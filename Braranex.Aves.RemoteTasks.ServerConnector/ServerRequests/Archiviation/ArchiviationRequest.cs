/*
 * Describes a request to archive a set of files into a named archive under a directory, and
 * converts it into a ServerTaskRequest for the server's archive operation. ToTask runs Validate
 * first and throws RequestValidationException with its message on failure, so no task is built
 * from an incomplete request. The file paths become task attachments, the config object supplies
 * the Configuration values, and the directory and archive name become Parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.Archiviation
{
    public class ArchiviationRequest : IServerRequest
    {
        public IArchiviationConfig Config
        {
            get;
            set;
        }

        public String ArchiviationDirectoryPath
        {
            get;
            set;
        }

        public String ArchiveName 
        { 
            get; 
            set; 
        }

        public IEnumerable<String> FilesToArchivePaths 
        { 
            get; 
            set; 
        }

        public Boolean IsPrintArchiviation
        {
            get;
            set;
        }

        public ArchiviationRequest(IArchiviationConfig config, Boolean isPrintArchiviation, String archiviationDirectoryPath, String archiveName, IEnumerable<String> filesToArchivePaths)
        {
            // A null config is rejected here, but the public setter can clear it later, which is
            // why Validate checks Config again.
            if (config == null)
                throw new ArgumentException("Config parameter cannot be empty");

            this.Config = config;
            this.IsPrintArchiviation = isPrintArchiviation;
            this.ArchiveName = archiveName;
            this.ArchiviationDirectoryPath = archiviationDirectoryPath;
            this.FilesToArchivePaths = filesToArchivePaths;
        }

        #region IServerRequest Members

        public ServerTaskRequest ToTask()
        {
            String errMsg;
            if (!this.Validate(out errMsg))
                throw new RequestValidationException(errMsg);

            // The operation identity comes from the shared references table, so every task built
            // here targets the same module operation whatever the request's own properties hold.
            ModuleOperationIdentificationInfo operationDef = TasksModulesReferences.Server.BasicModule.ArchiveOperation;

            ServerTaskRequest ret = new ServerTaskRequest(operationDef);

            if(this.FilesToArchivePaths != null)
            {
                foreach (String attachedFile in this.FilesToArchivePaths)
                    ret.Attachments.Add(attachedFile);
            }

            // Whatever the config's ToModuleOperationParameters returns is copied into
            // Configuration, so the names of those entries are chosen by the config
            // implementation.
            ret.Configuration.SetValuesRange(Config.ToModuleOperationParameters());
            ret.Parameters.SetValue("archiviationDirectoryPath", ArchiviationDirectoryPath);
            ret.Parameters.SetValue("archiveName", this.ArchiveName);

            return ret;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so errorMessage reports one problem
        /// only. The order is a null Config, then the config's own Validate (its message passed
        /// through unchanged), then an empty ArchiveName, then an empty directory path, then a null
        /// or empty file list. For example, a request with an empty ArchiveName and no files fails
        /// with the ArchiveName message.
        /// </summary>
        public Boolean Validate(out String errorMessage)
        {
            errorMessage = String.Empty;

            if (this.Config == null)
            {
                errorMessage = "Config property cannot be null";
                return false;
            }

            if (!this.Config.Validate(out errorMessage))
                return false;
            if (this.ArchiveName.IsEmpty())
            {
                errorMessage = "ArchiveName property cannot be null or empty";
                return false;
            }
            if (this.ArchiviationDirectoryPath.IsEmpty())
            {
                errorMessage = "ArchiviationDirectoryPath property cannot be null or empty";
                return false;
            }
            if (this.ArchiviationDirectoryPath.IsEmpty() || this.FilesToArchivePaths == null || this.FilesToArchivePaths.Count() == 0)
            {
                errorMessage = String.Format("You must specifiy at least one attachment file");
                return false;
            }

            return true;
        }

        #endregion
    }
}
