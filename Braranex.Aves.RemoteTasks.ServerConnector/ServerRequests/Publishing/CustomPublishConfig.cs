/*
 * Holds publishing settings, a grouping mode and a destination directory, and turns them into
 * name/value pairs for a task's configuration. Validate requires only the destination directory;
 * the grouping mode is not checked there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.Publishing
{
    public class CustomPublishConfig : IPublishConfig
    {
        public GroupingModes GroupingMode
        {
            get;
            set;
        }

        public string DestinationDirectoryPath
        {
            get;
            set;
        }

        public CustomPublishConfig() { }

        public CustomPublishConfig(GroupingModes groupingMode, string destinationDirectoryPath)
        {
            this.GroupingMode = groupingMode;
            this.DestinationDirectoryPath = destinationDirectoryPath;
        }

        #region IRequestConfig Members

        public Boolean Validate(out String errorMessage)
        {
            errorMessage = String.Empty;

            if(this.DestinationDirectoryPath.IsEmpty())
            {
                errorMessage = "DestinationDirectoryPath property cannot be null or  empty";
                return false;
            }
  
            return true;
        }

        #endregion

        #region IPublishConfig Members

        public TaskModuleOperationParameter[] ToModuleOperationParameters()
        {
            List<TaskModuleOperationParameter> ret = new List<TaskModuleOperationParameter>();

            // Each known GroupingModes value maps to a fixed upper-case token. A value outside
            // these three cases adds no groupingMode entry, so the array then holds only
            // destinationDirectoryPath.
            switch(this.GroupingMode)
            {
                case GroupingModes.NotGrouped:
                    ret.Add(new TaskModuleOperationParameter("groupingMode", "NOT_GROUPED"));
                    break;
                case GroupingModes.PerMonth:
                    ret.Add(new TaskModuleOperationParameter("groupingMode", "PER_MONTH"));
                    break;
                case GroupingModes.PerYear:
                    ret.Add(new TaskModuleOperationParameter("groupingMode", "PER_YEAR"));
                    break;
            }
            // Added last whatever the grouping mode. With PerMonth, for example, the result is
            // groupingMode=PER_MONTH followed by destinationDirectoryPath.
            ret.Add(new TaskModuleOperationParameter("destinationDirectoryPath", this.DestinationDirectoryPath));

            return ret.ToArray();
        }

        #endregion
    }
}
