using System;
using System.IO;
using System.Threading;
using Braranex.SDK.Logging;

namespace Braranex.Aves.RemoteTasks.Client.DataCapture
{
    /// <summary>
    /// Aves.RemoteTasks.DataCaptureService.exe SETTINGS_DIR: runs the data-capture service with the
    /// settings of SETTINGS_DIR (Aves.RemoteTasks.DataCaptureSettings.xml, written with its defaults
    /// when missing) and its logs in SETTINGS_DIR/Log, until Enter or Ctrl+C.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Aves.RemoteTasks.DataCaptureService.exe SETTINGS_DIR");
                Environment.Exit(2);
            }

            var logs = LoggingService.GetNew(LogVerbosityLevels.Verbose);
            logs.AddAppender(CsvFileLogAppender.GetNew(Path.Combine(args[0], "Log"), "DataCapture_<LOG_DATE|yyyyMMdd>.csv"));

            var service = DataCaptureService.GetNew(new DataCaptureServiceSettings(logs, args[0], null));
            service.Start();
            Console.WriteLine("Data capture service started with the settings of " + service.SettingsPath);

            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stopped.Set(); };
            new Thread(() => { if (Console.ReadLine() != null) { stopped.Set(); } }) { IsBackground = true }.Start();
            stopped.WaitOne();

            service.Stop();
            Console.WriteLine("Data capture service stopped");
            logs.Dispose();
            // The connectors' callback channels can leave threads running: they end with the process.
            Environment.Exit(0);
        }
    }
}
