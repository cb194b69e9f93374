namespace Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.ShowMessage
{
    /// <summary>
    /// Message kind to show.
    /// </summary>
    public enum MessageTypes
    {
        /// <summary>
        /// Declared order gives the implicit values 0 to 3, so reordering changes any stored or
        /// transmitted numbers.
        /// </summary>
        Error,
        Alert,
        Info,
        Question
    }
}
