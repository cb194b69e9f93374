namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests
{
    /// <summary>
    /// Defines structure for client requests.
    /// </summary>
    public interface IAppenderClientRequest
    {
        /// <summary>
        /// Compile request contents to a new instance of (<see cref="ClientTaskRequest" />).
        /// </summary>
        /// <returns></returns>
        ClientTaskRequest ToTask();
        /// <summary>
        /// Validates fields values;
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        bool Validate(out string errorMessage);
    }
}
