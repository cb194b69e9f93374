namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests
{
    /// <summary>
    /// Interface to implement to generate a client request based on the basic request type
    /// </summary>
    public interface IClientRequest
    {

        /// <summary>
        /// Converts a ClientRequest to a ClientTaskRequest.
        /// </summary>
        /// <returns></returns>
        ClientTaskRequest ToTask();
        /// <summary>
        /// Indicates if the client request is correctly filled
        /// </summary>
        /// <param name="errorMessage">In case validation fails informs some detailed reason of what went wrong.</param>
        /// <returns></returns>
        bool Validate(out string errorMessage);
    }
}
