using System;
using Braranex.DeployingKit.SupportLibrary;

namespace Braranex.Tests
{
    /// <summary>
    /// "update http|ftp|dir URI DESTINATION": runs an update as the application that asks for it,
    /// so that a test can let this calling process end before the installer engine goes on.
    /// "legacy TITLE": initializes BasicMyApp as a legacy tool's program does (it needs an entry
    /// assembly), logs a line and shows its three message boxes, printing each caption as it closes it.
    /// "hda10": opens the helpdesk dialog as a client program does and prints its result code.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "legacy") { return legacy(args[1]); }
            if (args.Length == 1 && args[0] == "hda10") { Console.WriteLine("result " + Braranex.Aves.RemoteTasks.Client.PezziPazzi.HDA10.Execute("user", "password").ResultCode); return 0; }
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

        private static int legacy(string title)
        {
            Braranex.Aves.RemoteTasks.LegacyTools.BasicMyApp.Initialize(title);
            Console.WriteLine("prog " + Braranex.Aves.RemoteTasks.LegacyTools.BasicMyApp.AvesProgDirectoryPath);
            Console.WriteLine("logs " + Braranex.Aves.RemoteTasks.LegacyTools.BasicMyApp.AppLogsDirectoryPath);
            Console.WriteLine("temp " + Braranex.Aves.RemoteTasks.LegacyTools.BasicMyApp.AvesTempDirectoryPath);
            Braranex.Aves.RemoteTasks.LegacyTools.BasicMyApp.Logs.AppendInfo("legacy tool started");
            var closer = new System.Windows.Forms.Timer { Interval = 300 };
            closer.Tick += (s, e) =>
            {
                foreach (var form in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<System.Windows.Forms.Form>(System.Windows.Forms.Application.OpenForms)))
                {
                    Console.WriteLine("caption " + form.Text);
                    form.Close();
                }
            };
            closer.Start();
            Braranex.Aves.RemoteTasks.LegacyTools.BasicMyApp.ShowAlertMessage("alert");
            Braranex.Aves.RemoteTasks.LegacyTools.BasicMyApp.ShowInfoMessage("info");
            Braranex.Aves.RemoteTasks.LegacyTools.BasicMyApp.ShowErrorMessage("error");
            Braranex.Aves.RemoteTasks.LegacyTools.BasicMyApp.Dispose();
            return 0;
        }
    }
}
