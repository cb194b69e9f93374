/*
 * Turns a TaskModuleOperationResultResponseTask into a new server task request for the same module
 * operation. GetNew copies the task's configuration, parameters and attachments into the new
 * request, skipping each collection that is null. Any exception during the copy makes GetNew
 * return null instead of throwing.
 */
using System;
using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector
{
	//##############################################################################################################

	public class ServerTaskRequest: BaseTaskRequest
	{
		#region ##-CONSTRUCTOR STATIC-##

		public static ServerTaskRequest GetNew(TaskModuleOperationResultResponseTask task)
		{
			try
			{
				// A null task throws here; the catch below turns that into a null result.
				ServerTaskRequest moduleOperationTask = new ServerTaskRequest(task.OperationID);

				if (task.Configuration != null)
				{
					// The collection is put in a local because CopyTo takes it by ref, and a C#
					// property cannot be passed by ref.
					ITaskModuleOperationParametersCollection parameters = moduleOperationTask.Configuration;
					task.Configuration.CopyTo(ref parameters);
				}
				if (task.Parameters != null)
				{
					ITaskModuleOperationParametersCollection parameters = moduleOperationTask.Parameters;
					task.Parameters.CopyTo(ref parameters);
				}
				if (task.Attachments != null)
				{
					foreach (string attachment in task.Attachments)
						moduleOperationTask.Attachments.Add(attachment);
				}

				return moduleOperationTask;
			}
			catch (Exception)
			{
				// Callers must check for null, since no exception or message comes back.
				return null;
			}
		}

		#endregion

		#region ##-CONSTRUCTORS-##

		/// <summary>
		/// Splits the identification info into the four values the base constructor takes.
		/// </summary>
		public ServerTaskRequest(ModuleOperationIdentificationInfo operationID)
			: base(operationID.ModuleName, operationID.ModuleMajorVersion, operationID.ModuleMinorVersion, operationID.OperationName) { }

		public ServerTaskRequest(string moduleName, int moduleMajorVersion, int moduleMinorVersion, string operationName)
			: base(moduleName, moduleMajorVersion, moduleMinorVersion, operationName) { }
	
		#endregion
	}

	//##############################################################################################################
}
