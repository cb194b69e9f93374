/*
 * Fax carrier settings holding only a publish directory. Validate requires it to be non-empty, and
 * it is sent as the one publishDirPath configuration pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendFax
{
    public class KpnqFaxCarrierConfig : IFaxCarrierConfig
    {
        #region IRequestConfig Members

        public Boolean Validate(out String errorMessage)
        {
            errorMessage = String.Empty;

            if (this.PublishDirectory.IsEmpty())
            {
                errorMessage = "PublishDirectory property cannot be null or empty";
                return false;
            }

            return true;
        }

        #endregion

        #region IRequestConfig Members

        public TaskModuleOperationParameter[] ToModuleOperationParameters()
        {
            // Always a single-element array; the path string is passed unchanged.
            return new List<TaskModuleOperationParameter>()
            { 
                new TaskModuleOperationParameter("publishDirPath", this.PublishDirectory),
            }.ToArray();
        }

        #endregion

        public String PublishDirectory
        {
            get;
            set;
        }
    }
}
