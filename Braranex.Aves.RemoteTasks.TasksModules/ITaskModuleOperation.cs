/*
 * Declares a module operation. Execute takes a context, two parameter collections (configuration
 * and parameters) and attachments. It returns a type bound to ITaskModuleOperationResult, which
 * carries a code, an error message and output parameters.
 */
namespace Braranex.Aves.RemoteTasks.TasksModules
{
    /// <summary>
    /// An old-style module operation, run through TasksModulesManagementServiceCompatibility.
    /// </summary>
    public interface ITaskModuleOperation<TExecResponse> where TExecResponse : ITaskModuleOperationResult
    {
        string GetInfo();

        TExecResponse Execute(
            ITaskModuleOperationContext context,
            ITaskModuleOperationParametersCollection config,
            ITaskModuleOperationParametersCollection parameters,
            TaskModuleOperationAttachment[] attachments);
    }

    public interface ITaskModuleOperationResult
    {
        TaskModuleOperationResultCodes ResultCode { get; set; }
        string ErrorMessage { get; set; }

        /// <summary>
        /// The output is the concrete collection class, while Execute's inputs take the interface.
        /// </summary>
        TaskModuleOperationParametersCollection Parameters { get; set; }
    }
}
