namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests
{
    /// <summary>
    /// Defines structure for server requests.
    /// </summary>
    public interface IServerRequest
    {
        /// <summary>
        /// Compile request contents to a new instance of (<see cref="ServerTaskRequest" />).
        /// </summary>
        /// <returns></returns>
        ServerTaskRequest ToTask();
        /// <summary>
        /// Validates fields values;
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        bool Validate(out string errorMessage);
    }
}
