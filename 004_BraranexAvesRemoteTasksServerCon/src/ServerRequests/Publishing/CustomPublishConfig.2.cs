using System;
using System.Collections.Generic;
using System.Linq;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.Publishing
{
    /// <summary>
    /// Defines configuration used for a publishing process using to be validated remote task module to operate.
    /// </summary>
    public class CustomPublishConfig : IPublishConfig
    {
        #region Define Properties
        /// <summary>
        /// Required by PublishRequest.Validate, although this class's own Validate does not check
        /// it.
        /// </summary>
        public string DestinationDirectoryPath { get; set; }

        /// <summary>
        /// Gets the characteristic destination infra is supposed to be.
        /// </summary>
        public GroupingModes GroupingMode { get; set; }
        #endregion

        #region Implements IPublishConfig
        /// <summary>
        /// Validates field values.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Validate(out string errorMessage)
        {
            // Always succeeds; path and grouping checks are made by the caller.
            errorMessage = String.Empty;

            
            return true;
        }

        /// <summary>
        /// Convert fields to (<see cref="TaskModuleOperationParameter"/>[]).
        /// </summary>
        /// <returns></returns>
        public TaskModuleOperationParameter[] ToModuleOperationParameters()
        {
            var lsParameters = new List<TaskModuleOperationParameter>();

            // A null path is left out entirely instead of being sent as an empty value.
            if (this.DestinationDirectoryPath != null)
                lsParameters.Add(new TaskModuleOperationParameter("destinationDirectoryPath", this.DestinationDirectoryPath));

            // Grouping values are numbered 0, 11 and 12, so an undefined cast value adds no
            // groupingMode parameter.
            switch (this.GroupingMode)
            {
                case GroupingModes.NotGrouped:
                    lsParameters.Add(new TaskModuleOperationParameter("groupingMode", "NOT_GROUPED"));
                    break;
                case GroupingModes.PerMonth:
                    lsParameters.Add(new TaskModuleOperationParameter("groupingMode", "PER_MONTH"));
                    break;
                case GroupingModes.PerYear:
                    lsParameters.Add(new TaskModuleOperationParameter("groupingMode", "PER_YEAR"));
                    break;
            }


            
            return lsParameters.ToArray();
        }

        #endregion
    }
}
