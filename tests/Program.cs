using System;
using Braranex.DeployingKit.SupportLibrary;

namespace Braranex.Tests
{
    /// <summary>
    /// "update http|ftp|dir URI DESTINATION": runs an update as the application that asks for it,
    /// so that a test can let this calling process end before the installer engine goes on.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4 || args[0] != "update") { return 2; }
            UpdateSource source = args[1] == "http" ? new HttpUpdateSource(args[2]) : args[1] == "ftp" ? (UpdateSource)new FtpUpdateSource(args[2]) : new DirectoryUpdateSource(args[2]);
            using (var service = new UpdatingService(source, args[3]))
            {
                service.UpdateProgress += (s, e) => Console.WriteLine("progress {0} {1}", e.StepIndex, e.ProgressPercentage);
                service.ApplicationClosingRequired += (s, e) => Console.WriteLine("closing");
                var result = service.UpdateToLatestVersion(true, true);
                Console.WriteLine("result " + result.Result);
                Console.WriteLine(service.GetLogsAsText());
            }
            return 0;
        }
    }
}
