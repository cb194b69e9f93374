using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Braranex.Aves.RemoteTasks.Client.DataCapture;
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.SDK.Logging;
using Braranex.Tests.RemoteTasks;
using Xunit;

namespace Braranex.Tests.DataCapture
{
    public class DataCaptureServiceTests
    {
        /// <summary>
        /// The service loads this file from its settings folder, and when the folder is empty it
        /// writes a disabled default under this name.
        /// </summary>
        private const string SettingsFileName = "Aves.RemoteTasks.DataCaptureSettings.xml";

        /// <summary>
        /// Builds one capture whose WCF endpoint is localhost on the given TCP port; the fragments
        /// are joined in order, so passing none gives an empty MonitorPaths element. Booleans are
        /// lowercased because bool.ToString gives True and False.
        /// </summary>
        private static string Settings(bool enabled, int port, params string[] monitorPaths)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><Settings Version=\"1.0\" Enabled=\"" + enabled.ToString().ToLower() + "\"><Captures><Capture CompanyCode=\"$$\">" +
                   "<WcfSettings HostingProtocol=\"Tcp\" HostName=\"localhost\" NetPort=\"" + port + "\" CustomSubPath=\"\" /><MonitorPaths>" + string.Concat(monitorPaths) + "</MonitorPaths></Capture></Captures></Settings>";
        }

        /// <summary>
        /// The search pattern is always *.txt, which is why a .csv in a watched folder is never
        /// picked up.
        /// </summary>
        private static string MonitorPath(bool enabled, string key, string path)
        {
            return "<MonitorPath Enabled=\"" + enabled.ToString().ToLower() + "\"><CaptureKey>" + key + "</CaptureKey><Path>" + path + "</Path><SearchPattern>*.txt</SearchPattern></MonitorPath>";
        }

        /// <summary>
        /// Deserializes the task's parameters and reads captureKey, with null passed as the default
        /// value.
        /// </summary>
        private static string CaptureKeyOf(Braranex.Stubs.RemoteTasksService.RemoteTasksService.TaskRecord task)
        {
            var parameters = new TaskModuleOperationParametersCollection();
            parameters.LoadFromSerializedValue(task.ParametersSerialized);
            return parameters.GetValue("captureKey", null);
        }

        [Fact]
        public void StartedFromItsProgram_UploadsTheWatchedFilesAndMovesThemIntoBackup()
        {
            var standIn = StandIn.ForDataCapture;
            using (var dir = new TempDir())
            {
                // before.txt is waiting at start, Backup already holds an again.txt for a later
                // name clash, and the .csv does not match the pattern.
                dir.Write("in1/before.txt", "before");
                dir.Write("in1/Backup/again.txt", "older");
                dir.Write("in2/ignored.csv", "not matching");
                dir.Write("settings/" + SettingsFileName, Settings(true, standIn.Ports[0], MonitorPath(true, "INVOICES", dir.Combine("in1")), MonitorPath(true, "ORDERS", dir.Combine("in2"))));
                int tasksBefore = standIn.Service.Tasks.Count;

                // stdin is redirected because an empty line written to it stops the program, and
                // stdout is kept for the stop message read at the end.
                var program = Process.Start(new ProcessStartInfo("mono", "Aves.RemoteTasks.DataCaptureService.exe \"" + dir.Combine("settings") + "\"")
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
                try
                {
                    // The initial file must be moved before the next files are written, so those
                    // arrive while the service is already watching.
                    Assert.True(Wait.Until(() => File.Exists(dir.Combine("in1", "Backup", "before.txt")), 30000));
                    dir.Write("in2/dropped.txt", TempDir.Large("dropped"));
                    dir.Write("in1/again.txt", "again");

                    // again.txt clashes with the older copy in Backup, so the new one is stored as
                    // again_1.txt and the older one is kept.
                    Assert.True(Wait.Until(() => File.Exists(dir.Combine("in2", "Backup", "dropped.txt")) && File.Exists(dir.Combine("in1", "Backup", "again_1.txt")), 30000));
                    Assert.Equal("older", File.ReadAllText(dir.Combine("in1", "Backup", "again.txt")));
                    Assert.Equal("again", File.ReadAllText(dir.Combine("in1", "Backup", "again_1.txt")));
                    Assert.True(File.Exists(dir.Combine("in2", "ignored.csv")));
                    // GetFiles looks only at the top level, so this checks that every .txt left
                    // in1 while Backup remains.
                    Assert.Empty(Directory.GetFiles(dir.Combine("in1")));

                    var tasks = standIn.Service.Tasks.Where(t => t.Value.ModuleName == "DataCapture").ToList();
                    // Three uploads are expected: before.txt and again.txt under INVOICES, and
                    // dropped.txt under ORDERS; Single below requires exactly one attachment per
                    // task.
                    Assert.Equal(tasksBefore + 3, tasks.Count);
                    var uploaded = tasks.Select(t => new { Key = CaptureKeyOf(t.Value), Files = standIn.Attachments(t.Key).Single() }).ToList();
                    Assert.Contains(uploaded, u => u.Key == "INVOICES" && u.Files == "before.txt");
                    Assert.Contains(uploaded, u => u.Key == "ORDERS" && u.Files == "dropped.txt");
                    Assert.Equal(TempDir.Large("dropped"), File.ReadAllText(standIn.Attachment(tasks.Single(t => CaptureKeyOf(t.Value) == "ORDERS").Key, "dropped.txt")));
                    Assert.Contains(uploaded, u => u.Key == "INVOICES" && u.Files == "again.txt");
                }
                finally
                {
                    // This runs in finally, so the process is stopped or killed even after a
                    // failed assertion. A process still running after 20 seconds also fails the
                    // test.
                    program.StandardInput.WriteLine();
                    if (!program.WaitForExit(20000)) { program.Kill(); Assert.True(false, "the program did not stop"); }
                }
                Assert.Contains("Data capture service stopped", program.StandardOutput.ReadToEnd());
            }
        }

        /// <summary>
        /// The log goes to Log/capture.log at verbose level, and logPath returns that path so the
        /// caller can read it after Stop.
        /// </summary>
        private static DataCaptureService Service(TempDir dir, out string logPath)
        {
            var logs = LoggingService.GetNew(LogVerbosityLevels.Verbose);
            logs.AddAppender(IndentedTabbedFileLogAppender.GetNew(dir.Combine("Log"), "capture.log"));
            logPath = dir.Combine("Log", "capture.log");
            return DataCaptureService.GetNew(new DataCaptureServiceSettings(logs, dir.Combine("settings"), null));
        }

        [Fact]
        public void MissingOrDisabledWatches_WatchNothing()
        {
            using (var dir = new TempDir())
            {
                // With no settings file, the service writes one with Enabled="false" and Start
                // leaves it unstarted.
                Directory.CreateDirectory(dir.Combine("settings"));
                string log;
                var service = Service(dir, out log);
                Assert.False(service.Settings.Enabled);
                Assert.Contains("Enabled=\"false\"", File.ReadAllText(dir.Combine("settings", SettingsFileName)));
                service.Start();
                Assert.False(service.IsStarted);

                // One enabled path does not exist, and one disabled path holds a file. After a
                // fixed wait the missing path must show in the log and the file must stay.
                dir.Write("settings/" + SettingsFileName, Settings(true, StandIn.ForDataCapture.Ports[0], MonitorPath(true, "A", dir.Combine("missing")), MonitorPath(false, "B", dir.Combine("off"))));
                dir.Write("off/file.txt", "stays");
                // A new instance is built to read the rewritten settings.
                service = Service(dir, out log);
                service.Start();
                System.Threading.Thread.Sleep(4000);
                service.Stop();
                Assert.Contains("'" + dir.Combine("missing") + "' da monitorare non esiste", File.ReadAllText(log));
                Assert.True(File.Exists(dir.Combine("off", "file.txt")));

                // With the whole capture disabled, even an enabled path is not watched.
                dir.Write("settings/" + SettingsFileName, Settings(false, StandIn.ForDataCapture.Ports[0], MonitorPath(true, "B", dir.Combine("off"))));
                service = Service(dir, out log);
                service.Start();
                System.Threading.Thread.Sleep(4000);
                service.Stop();
                Assert.True(File.Exists(dir.Combine("off", "file.txt")));
            }
        }

        [Fact]
        public void RefusedCredentials_AreLoggedAndTheFileStays()
        {
            using (var dir = new TempDir())
            {
                dir.Write("in/refused.txt", "data");
                dir.Write("settings/" + SettingsFileName, Settings(true, StandIn.Shared.Ports[0], MonitorPath(true, "KEY", dir.Combine("in"))));
                string log;
                var service = Service(dir, out log);
                service.Start();
                Assert.True(Wait.Until(() => File.Exists(log) && File.ReadAllText(log).Contains("errore recupero token autenticazione ART"), 20000));
                service.Stop();
                Assert.Contains("InvalidCredentialsException", File.ReadAllText(log));
                Assert.True(File.Exists(dir.Combine("in", "refused.txt")));
                Assert.False(Directory.Exists(dir.Combine("in", "Backup")));
            }
        }
    }
}
