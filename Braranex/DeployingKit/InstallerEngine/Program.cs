/*
 * Waits for the process given by -pid to end, then either cleans the temporary installation data
 * (-c) or installs the package from -s into -d, returning 0 on success and 1 on failure. Install
 * logs are always printed and, with -l, appended to a log file.
 */
using System;
using System.Diagnostics;
using System.IO;
using Braranex.DeployingKit.SupportLibrary;
using Braranex.DeployingKit.SupportLibrary.Exceptions;
using Braranex.DeployingKit.SupportLibrary.Installation;

namespace Braranex.DeployingKit.InstallerEngine
{
    /// <summary>
    /// Started by UpdatingService with [-l] -s="unpack dir" -d="destination" -pid=N -pn="name", or by
    /// InstallationService with -c -pid=N -pn="name": waits for that process to end, then installs
    /// the package or (with -c) cleans the temporary installation data.
    /// </summary>
    internal static class Program
    {
        private const int PROCESS_WAIT_TIMEOUT = 300000;

        private static int Main(string[] args)
        {
            bool logging = false, clean = false;
            string source = null, destination = null;
            int pid = 0;
            // Unknown switches, such as -pn, are skipped; quotes left around path values are
            // trimmed.
            foreach (var arg in args)
            {
                if (arg == "-l") logging = true;
                else if (arg == "-c") clean = true;
                else if (arg.StartsWith("-s=")) source = arg.Substring(3).Trim('"');
                else if (arg.StartsWith("-d=")) destination = arg.Substring(3).Trim('"');
                else if (arg.StartsWith("-pid=")) pid = int.Parse(arg.Substring(5));
            }

            // Runs before either mode, outside the try below, so a wait timeout ends the program
            // with an uncaught exception.
            waitForProcessExit(pid);

            // -c takes precedence over -s and -d: nothing is installed.
            if (clean) { return Utils.TryCleanTemporaryInstallationData() ? 0 : 1; }

            var service = new InstallationService(new InstallationServiceSettings() { SourcePackageDirectoryPath = source, DestinationPath = destination });
            try
            {
                service.Install();
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            finally
            {
                // Runs after the return value is set, so logs are printed on success and on
                // failure alike.
                foreach (var log in service.Logs) { Console.WriteLine(log); }
                // The file goes into the unpack directory's parent, for example
                // …\Braranex\Updates\Unpack gives …/Braranex/Updates/InstallerEngine.log once
                // backslashes become the local separator.
                if (logging) { File.AppendAllLines(Path.Combine(Path.GetDirectoryName(Braranex.DeployingKit.SupportLibrary.Constants.Installer.TempInstallationDataDirPath.Replace('\\', Path.DirectorySeparatorChar)), "InstallerEngine.log"), System.Linq.Enumerable.Select(service.Logs, l => l.ToString())); }
            }
        }

        /// <summary>
        /// Polls, since Process.WaitForExit does not wait for a process that another one started under Mono.
        /// </summary>
        private static void waitForProcessExit(int pid)
        {
            var watch = Stopwatch.StartNew();
            while (processIsRunning(pid))
            {
                if (watch.ElapsedMilliseconds > PROCESS_WAIT_TIMEOUT) { throw new AppProcessWaitTimeoutReachedException("The application process did not end in time"); }
                // Checks again every 200 ms until the process ends or the timeout passes.
                System.Threading.Thread.Sleep(200);
            }
        }

        private static bool processIsRunning(int pid)
        {
            // An ArgumentException means no process has that id, which counts as ended.
            try { return !Process.GetProcessById(pid).HasExited; }
            catch (ArgumentException) { return false; }
        }
    }
}
