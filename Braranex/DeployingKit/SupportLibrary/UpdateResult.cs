namespace Braranex.DeployingKit.SupportLibrary
{
    /// <summary>
    /// Represents a container for a results returned while updating/installing a package. 
    /// </summary>
    public class UpdateResult
    {
        /// <summary>
        /// The result is set once in the constructor and has no setter, so an UpdateResult cannot
        /// change after it is built.
        /// </summary>
        UpdateResults _Result;

        /// <summary>
        /// Gets the result of updating/installing process.
        /// </summary>
        public UpdateResults Result { get { return _Result; } }

        /// <summary>
        /// Initializes a new instance of UpdateResult class with the specified result.
        /// </summary>
        /// <param name="result">Result of updating/installing process</param>
        public UpdateResult(UpdateResults result)
        {
            // The value is stored without validation. Any integer cast to UpdateResults is
            // accepted.
            _Result = result;
        }

        /// <summary>
        /// Enumerates all possibile results of a updating process
        /// </summary>
        public enum UpdateResults
        {
            /// <summary>
            /// Unexpected error occurred while updating.
            /// </summary>
            UnexpectedError = 0,
            /// <summary>
            /// No updates were available.
            /// </summary>
            NoAvailableUpdates = 1,
            /// <summary>
            /// Package source is invalid or the package to update/install can't be downloaded because of an error while connecting to the specified source.
            /// </summary>
            UnreacheblePackageSource = 2,
            /// <summary>
            /// Installation process completed succesfully.
            /// </summary>
            CompletedSuccesfully = 3,
            /// <summary>
            /// An application exit request has been received during the installation process.
            /// </summary>
            ApplicationExitRequested = 4,
            /// <summary>
            /// Installation process was cancelled.
            /// </summary>
            UpdateCancelled = 5,
            /// <summary>
            /// Another installation is in progress and a new update couldn't be started.
            /// </summary>
            AnotherInstallationIsInProgress = 6
        }
    }
}
