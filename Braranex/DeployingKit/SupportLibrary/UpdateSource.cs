using Braranex.DeployingKit.SupportLibrary.Enums;
using System;

namespace Braranex.DeployingKit.SupportLibrary
{
    /// <summary>
    /// Represents an update source uri. 
    /// This is an abstract class and may not be instantiated directly.
    /// </summary>
    public abstract class UpdateSource
    {
        string _Uri;
        PackageSourceTypes _SourceType;
        string _PackageSummaryFileUri;

        /// <summary> 
        /// Gets the update source uri.
        /// </summary>
        public string Uri { get { return _Uri; } }
        /// <summary> 
        /// Gets the update source type.
        /// </summary>
        public PackageSourceTypes SourceType { get { return _SourceType; } }
        /// <summary>
        /// Gets the package summary file uri of the update source.
        /// </summary>
        public string PackageSummaryFilePath
        {
            get
            {
                // The path is built on first read, not in the constructor. Calling the abstract
                // generator from this constructor would run the derived override before the
                // derived constructor body. If the generator returns null, it runs again on every
                // read.
                if (_PackageSummaryFileUri == null)
                {
                    _PackageSummaryFileUri = this.generatePackageSummaryFilePath();
                }

                return _PackageSummaryFileUri;
            }
        }

        /// <summary>
        /// Initializes a new instance of UpdateSource class with the specified uri.
        /// </summary>
        /// <param name="uri">String representing the update source uri</param>
        public UpdateSource(string uri)
        {
            // The uri is stored as given, with no null or format check. Derived classes combine it
            // with file names later.
            _Uri = uri;
            // The source type is computed once here and never updated afterwards.
            _SourceType = getSourceTypeFromUri(uri);
        }

        /// <summary>
        /// Returns the type of the update source in the specified uri.
        /// </summary>
        /// <param name="uri">Uri to locate the update source</param>
        /// <returns>PackageSourceTypes value indicating the type of the update source</returns>
        private static PackageSourceTypes getSourceTypeFromUri(string uri)
        {
            // Every uri, including null, currently yields Unknown.
            return PackageSourceTypes.Unknown;
        }

        /// <summary>
        /// Generates the package summary file path of the update source.
        /// </summary>
        /// <returns>Package summary file path of the update source</returns>
        protected abstract string generatePackageSummaryFilePath();
        /// <summary>
        /// Generate the absolute uri of the specified version update file.
        /// </summary>
        /// <param name="packageVersion">Version of the package to update</param>
        /// <returns>The absolute uri of the specified version update file</returns>
        public abstract System.Uri GetPackageUri(Version packageVersion);
    }
}
