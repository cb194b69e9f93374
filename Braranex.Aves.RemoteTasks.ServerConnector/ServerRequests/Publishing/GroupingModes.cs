namespace Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.Publishing
{
    /// <summary>
    /// Determines possible publication grouping modes.
    /// </summary>
    public enum GroupingModes
    {
        /// <summary>
        /// Indicates publication is not grouped.
        /// </summary>
        NotGrouped = 0,
        /// <summary>
        /// Indicates publication is grouped per month.
        /// </summary>
        PerMonth = 11,
        /// <summary>
        /// Indicates publication is grouped per year.
        /// </summary>
        PerYear = 12
    }
}
