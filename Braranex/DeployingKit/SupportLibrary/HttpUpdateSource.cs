using Braranex.DeployingKit.SupportLibrary.Enums;
using Braranex.SDK.CommonsUtils;
using System;
using System.Net;

namespace Braranex.DeployingKit.SupportLibrary
{
    /// <summary>
    /// Represents an update source uri accessible through HTTP or HTTPS protocol.
    /// </summary>
    public class HttpUpdateSource : UpdateSource
    {
        /// <summary>
        /// Both fields stay null unless a constructor is given them. A null value means the request
        /// uses no explicit login or no explicit proxy.
        /// </summary>
        private ICredentials _Credentials;
        private IWebProxy _Proxy;

        /// <summary>
        /// Gets update source credentials.
        /// </summary>
        public ICredentials Credentials { get { return _Credentials; } }
        /// <summary>
        /// Gets update source proxy.
        /// </summary>
        public IWebProxy Proxy { get { return _Proxy; } }

        /// <summary>
        /// Initializes a new instance of UpdateSource class with the specified uri, credentials and proxy.
        /// </summary>
        /// <param name="uri">String representing the update source uri</param>
        /// <param name="credentials">ICredentials used to access the update source</param>
        /// <param name="proxy">IWebProxy used to access the update source</param>
        public HttpUpdateSource(string uri, ICredentials credentials, IWebProxy proxy) 
            : base(uri)
        {
            // Both values are stored as given, with no null check. Callers may pass null for
            // either one.
            this._Credentials = credentials;
            this._Proxy = proxy;
        }

        /// <summary>
        /// Initializes a new instance of UpdateSource class with the specified uri and credentials.
        /// </summary>
        /// <param name="uri">String representing the update source uri</param>
        /// <param name="credentials">ICredentials used to access the update source</param>
        public HttpUpdateSource(string uri, ICredentials credentials)
            : base(uri)
        {
            this._Credentials = credentials;
            this._Proxy = null;
        }

        /// <summary>
        /// Initializes a new instance of UpdateSource class with the specified uri.
        /// </summary>
        /// <param name="uri">String representing the update source uri</param>
        public HttpUpdateSource(string uri) : base(uri)
        {
            this._Credentials = null;
            this._Proxy = null;
        }

        protected override string generatePackageSummaryFilePath()
        {
            return PathsUtils.CombineUrl(this.Uri, "updateSummary.xml");
        }

        /// <summary>
        /// Generate the absolute uri of the specified version update file.
        /// </summary>
        /// <param name="packageVersion">Version of the package to update</param>
        /// <returns>The absolute uri of the specified version update file</returns>
        public override System.Uri GetPackageUri(Version packageVersion)
        {
            string versionFolder = string.Format("{0}_{1}_{2}_{3}",
                packageVersion.Major.ToString(),
                packageVersion.Minor.ToString(),
                packageVersion.Build.ToString(),
                packageVersion.Revision.ToString());

            // packageVersion must not be null, since its parts are read above. The System.Uri
            // constructor throws if the combined string is not an absolute uri.
            return new System.Uri(PathsUtils.CombineUrl(this.Uri, versionFolder, "package.deploy"));
        }
    }
}
