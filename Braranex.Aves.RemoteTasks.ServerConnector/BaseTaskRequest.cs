/*
 * Holds the identity of a remote module operation (module name, major and minor version, operation
 * name) and three containers for configuration values, call parameters and attached file paths.
 * The identity is fixed at construction and exposed read-only. The containers are created empty
 * with each instance and handed out by reference, so callers fill a request by adding to
 * Configuration, Parameters and Attachments after constructing it.
 */
using System;
using System.Collections.Generic;

using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector
{
    public abstract class BaseTaskRequest
    {
        protected String _ModuleName;
        protected Int32 _ModuleMajorVersion;
        protected Int32 _ModuleMinorVersion;
        protected String _OperationName;

        /// <summary>
        /// Field initializers run before the constructor body, so every derived request starts with
        /// non-null, empty collections.
        /// </summary>
        protected TaskModuleOperationParametersCollection _ModuleConfiguration = new TaskModuleOperationParametersCollection();
        protected TaskModuleOperationParametersCollection _Parameters = new TaskModuleOperationParametersCollection();
        protected List<String> _AttachedFiles = new List<String>();

        public BaseTaskRequest(String moduleName, Int32 moduleMajorVersion, Int32 moduleMinorVersion, String operationName)
        {
            this._ModuleName = moduleName;
            this._ModuleMajorVersion = moduleMajorVersion;
            this._ModuleMinorVersion = moduleMinorVersion;
            this._OperationName = operationName;
        }



        #region properties



        public String ModuleName
        {
            get { return this._ModuleName; }
        }

        public Int32 ModuleMajorVersion
        {
            get { return this._ModuleMajorVersion; }
        }

        public Int32 ModuleMinorVersion
        {
            get { return this._ModuleMinorVersion; }
        }

        public String OperationName
        {
            get { return _OperationName; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so adding a path here changes what the request
        /// carries.
        /// </summary>
        public List<String> Attachments
        {
            get { return this._AttachedFiles; }
        }

        public TaskModuleOperationParametersCollection Configuration
        {
            get { return this._ModuleConfiguration; }
        }

        public TaskModuleOperationParametersCollection Parameters
        {
            get { return this._Parameters; }
        }

        #endregion
    }
}
