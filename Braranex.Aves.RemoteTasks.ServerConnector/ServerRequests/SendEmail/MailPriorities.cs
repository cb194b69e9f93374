namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail
{
    /// <summary>
    /// Defines possible priorities values for an email to send.
    /// </summary>
    public enum MailPriorities
    {
        /// <summary>
        /// Low priority.
        /// </summary>
        Low = -1,
        /// <summary>
        /// Normal priority. This is the default.
        /// </summary>
        Normal,
        /// <summary>
        /// High priority.
        /// </summary>
        High
    }
}
