namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.Archiviation
{
	using System.Collections.Generic;
	using System.Linq;

	using Braranex.Aves.RemoteTasks.TasksModules;

    /// <summary>
    /// Custom configuration of the archiviation operation when executed on server. <br />
    /// This configuration can be specified for archiviation operations only on server, you can implementing your custom server archiviation configuration or using the other official built in objects that implements this interface like CustomArchiviationConfig <br />
    /// This instance can be provided as configuration for a requests only if the decorated ArchiviationOperationIdentificationInfo provides a CustomConfigurationPossibility that allows it.
    /// </summary>
    public class CustomArchiviationConfig : IArchiviationConfig, IRequestConfig
    {
		/// <summary>
		/// This config adds no operation parameters, and its Validate always succeeds.
		/// </summary>
		public CustomArchiviationConfig()
		{

		}

		#region IArchiviationConfig Members

		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;
			return true;
		}

		#endregion

		#region IRequestConfig Members

		public TaskModuleOperationParameter[] ToModuleOperationParameters()
		{
			List<TaskModuleOperationParameter> discoveredParameters = new List<TaskModuleOperationParameter>();

			return discoveredParameters.ToArray();
		}

		#endregion
	}
}
