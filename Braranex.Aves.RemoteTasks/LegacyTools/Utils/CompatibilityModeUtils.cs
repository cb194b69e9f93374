namespace Braranex.Aves.RemoteTasks.LegacyTools.Utils
{
	using System.Linq;
	using System.Diagnostics;
	using Braranex.SDK.CommonsUtils;

	public static class CompatibilityModeUtils
	{
        /// <summary>
        /// Arguments are joined with single spaces and not quoted, so an argument holding spaces
        /// reaches the program split in two.
        /// </summary>
        public static void ExecArchiviaDoc(string progDirPath, params string[] args)
        {
			// Choose the exec name
			string appPath = PathsUtils.CombineWinPath(progDirPath, "ArchiviaDoc.Engine.exe");
			
			// Create the Process Start Info
			ProcessStartInfo processInfo = new ProcessStartInfo(appPath, string.Join(" ", args));
			
			// Execute and wait for the remote program to finish
			using (var proc = System.Diagnostics.Process.Start(processInfo))
			// Waits at most 600000 ms, ten minutes; on timeout the method returns while the
			// program keeps running, and the exit code is never read.
			proc.WaitForExit(600000);
        }

        public static void ExecVisualizzaDoc(string progDirPath, params string[] args)
        {
			// Choose the exec name
			string appPath = PathsUtils.CombineWinPath(progDirPath, "VisualizzaDoc.Engine.exe");

			// Create the Process Start Info
			ProcessStartInfo processInfo = new ProcessStartInfo(appPath, string.Join(" ", args));

			// Execute and wait for the remote program to finish
			using (var proc = System.Diagnostics.Process.Start(processInfo))
			// Viewing waits at most 300000 ms, five minutes.
			proc.WaitForExit(300000);
        }

        public static void ExecStampa(string progDirPath, params string[] args)
        {
			// Choose the exec name
			string appPath = PathsUtils.CombineWinPath(progDirPath, "Stampa.Engine.exe");

			// Create the Process Start Info
			ProcessStartInfo processInfo = new ProcessStartInfo(appPath, string.Join(" ", args));

			// Execute and wait for the remote program to finish
			using (var proc = System.Diagnostics.Process.Start(processInfo))
			proc.WaitForExit(600000);
        }

        public static void ExecNaviga(string progDirPath, params string[] args)
        {
			// Choose the exec name
			string appPath = PathsUtils.CombineWinPath(progDirPath, "Naviga.Engine.exe");

			// Create the Process Start Info
			ProcessStartInfo processInfo = new ProcessStartInfo(appPath, string.Join(" ", args));

			// Execute and wait for the remote program to finish
			using (var proc = System.Diagnostics.Process.Start(processInfo))
			// Waits at most 60000 ms, one minute.
			proc.WaitForExit(60000);
        }

        public static void ExecNews(string progDirPath, params string[] args)
        {
			// Choose the exec name
			string appPath = PathsUtils.CombineWinPath(progDirPath, "News.Engine.exe");

			// Create the Process Start Info
			ProcessStartInfo processInfo = new ProcessStartInfo(appPath, string.Join(" ", args));

			// Execute and wait for the remote program to finish
			using (var proc = System.Diagnostics.Process.Start(processInfo))
			proc.WaitForExit(60000);
        }
	}
}
