using Braranex.Aves.RemoteTasks.TasksModules;

namespace Braranex.Aves.RemoteTasks.ServerConnector
{
    /// <summary>
    /// Common contract for carrier and publishing configurations: validate first, then export
    /// values as named module parameters.
    /// </summary>
    public interface IRequestConfig
    {
        bool Validate(out string errorMessage);

        TaskModuleOperationParameter[] ToModuleOperationParameters();
    }
}
