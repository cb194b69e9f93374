using System;

namespace Braranex.DeployingKit.SupportLibrary
{
    /// <summary>
    /// Represents a container for results returned while checking updates. 
    /// </summary>
    public class UpdatesCheckResult
    {
        /// <summary>
        /// Initializes a new instance of UpdatesCheckResult class with the specified result.
        /// </summary>
        /// <param name="result">Result of updates checking process</param>
        public UpdatesCheckResult(UpdatesCheckResults result)
        {
            // The version properties are not set here. They keep null and false until internal
            // code assigns them.
            this.Result = result;
        }

        /// <summary> 
        /// Result of updates checking process. 
        /// </summary>
        public UpdatesCheckResults Result { get; internal set; }
        /// <summary>
        /// Next version available for upgrade, 
        /// null, if updates checking returned anything except NewVersionAvailable results.
        /// </summary>
        public Version NextAvailableVersion { get; internal set; }
        /// <summary>
        /// Latest version available for upgrade, 
        /// null, if updates checking returned anything except NewVersionAvailable results.
        /// </summary>
        public Version LatestAvailableVersion { get; internal set; }
        /// <summary>
        /// A value indicationg that next version available for upgrade is hidden,
        /// false, if updates checking returned anything except NewVersionAvailable results.
        /// </summary>
        public bool NextAvailableVersionIsHidden { get; internal set; }

        /// <summary>
        /// Enumerates all possibile results of a updates checking process
        /// </summary>
        public enum UpdatesCheckResults
        {
            /// <summary>
            /// Unexpected error occurred while checking for updates.
            /// </summary>
            UnexpectedError = -1,
            /// <summary>
            /// No updates available.
            /// </summary>
            NoAvailableUpdates = 0,
            /// <summary>
            /// New version available.
            /// </summary>
            NewVersionAvailable = 1,
            /// <summary>
            /// Updates source is invalid or updates can't be downloaded because of an error while connecting to the specified source.
            /// </summary>
            UpdatesSourceNotReacheable = 2,
            /// <summary>
            /// Updates checking process was cancelled.
            /// </summary>
            UpdatesCheckCancelled = 3,
            /// <summary>
            /// The latest package version available is lower than the installed one.
            /// </summary>
            RollbackToLatestVersion = 4
        }
    }
}
