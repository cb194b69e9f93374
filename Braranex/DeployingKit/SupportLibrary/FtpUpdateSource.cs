/*
 * Describes an update source on an FTP location. It builds the summary-file and package addresses
 * by joining URL segments onto the base URI, and keeps the optional credentials and proxy passed
 * to its constructors.
 */
using System;
using System.IO;
using System.Net;
using Braranex.SDK.CommonsUtils;


namespace Braranex.DeployingKit.SupportLibrary
{
	/// <summary>
	/// Fornisce un'origine di aggiornamenti implementata su servizio FTP
	/// </summary>
	public class FtpUpdateSource : UpdateSource
	{
		private ICredentials _Credentials = null;
		public ICredentials Credentials { get { return _Credentials; } }

		private IWebProxy _Proxy = null;
		public IWebProxy Proxy { get { return _Proxy; } }

		public FtpUpdateSource(String uri, ICredentials credentials, IWebProxy proxy)
			: base(uri)
		{
			_Credentials = credentials;
			_Proxy = proxy;
		}

		public FtpUpdateSource(String uri, ICredentials credentials)
			: base(uri)
		{
			_Credentials = credentials;
			_Proxy = null;
		}

		public FtpUpdateSource(String uri)
			: base(uri)
		{
			_Credentials = null;
			_Proxy = null;
		}

		protected override string generatePackageSummaryFilePath()
		{
			return PathsUtils.CombineUrl(this.Uri, "updateSummary.xml");
		}

		public override System.Uri GetPackageUri(Version packageVersion)
		{
			// Path costruction
			string ver = String.Format("{0}_{1}_{2}_{3}", packageVersion.Major.ToString(), packageVersion.Minor.ToString(), packageVersion.Build.ToString(), packageVersion.Revision.ToString());
			return new Uri(PathsUtils.CombineUrl(this.Uri, ver, "package.deploy"));
		}
	}
}
