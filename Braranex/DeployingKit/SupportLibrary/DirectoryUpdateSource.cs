using System;
using System.IO;
using Braranex.SDK.CommonsUtils;


namespace Braranex.DeployingKit.SupportLibrary
{
	/// <summary>
	/// Fornisce un'origine di aggiornamenti implementata su directory locale o condivisa di rete
	/// </summary>
	public class DirectoryUpdateSource : UpdateSource
	{
		public DirectoryUpdateSource(String uri)
			: base(uri)
		{
		}

		/// <summary>
		/// The summary file sits directly in the source folder.
		/// </summary>
		protected override string generatePackageSummaryFilePath()
		{
			return PathsUtils.CombineWinPath(this.Uri, "updateSummary.xml");
		}

		public override System.Uri GetPackageUri(Version packageVersion)
		{
			// Path costruction
			string ver = String.Format("{0}_{1}_{2}_{3}", packageVersion.Major.ToString(), packageVersion.Minor.ToString(), packageVersion.Build.ToString(), packageVersion.Revision.ToString());
			return new Uri(PathsUtils.CombineWinPath(this.Uri, ver, "package.deploy"));
		}
	}

}
