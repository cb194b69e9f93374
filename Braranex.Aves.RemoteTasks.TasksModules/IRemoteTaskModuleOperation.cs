/*
 * Contract for one executable operation of a task module: Execute receives the request context,
 * the configuration and parameter collections and the attachments, and returns a typed result.
 */
namespace Braranex.Aves.RemoteTasks.TasksModules
{
    public interface IRemoteTaskModuleOperation<TExecResponse> where TExecResponse : IRemoteTaskModuleOperationResult
    {
        string GetInfo();
        TExecResponse Execute(
            ITaskModuleOperationContext context,
            ITaskModuleOperationParametersCollection config,
            ITaskModuleOperationParametersCollection parameters, 
            TaskModuleOperationAttachment[] attachments);
    }
}
