/*
 * Exercises the legacy-tool code end to end on Mono under Linux: the command-line entry that sets
 * up folders, log and captions; the process-picker form; the helpers that classify a process by
 * its name and report on its parent; the engine launcher; the client host factory; and HDA10's
 * browser window. Processes get a chosen name by copying a system binary such as /bin/sleep under
 * that name into a TempDir and making it executable, so the code under test sees them by that
 * name. Form work runs on the shared STA thread from ClientRequestsTests, and every started
 * process is killed in a finally block so a failed assertion leaves no sleeper running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using Braranex.Aves.RemoteTasks.ClientTasksModules.Basic.UI.View;
using Braranex.Aves.RemoteTasks.Client.PezziPazzi;
using Braranex.Aves.RemoteTasks.LegacyTools;
using Braranex.Aves.RemoteTasks.LegacyTools.Forms;
using Braranex.Aves.RemoteTasks.LegacyTools.Utils;
using Braranex.Aves.RemoteTasks.LegacyTools.WCF.V1;
using Braranex.Aves.RemoteTasks.TasksModules;
using Braranex.Tests.RemoteTasks;
using Xunit;

namespace Braranex.Tests.LegacyTools
{
    public class LegacyToolsTests
    {
        /// <summary>Starts a copy of a system program under the given name, so that its process has that name.</summary>
        private static Process StartNamed(TempDir dir, string name, string program, string arguments)
        {
            // The copy keeps the program's behaviour while its file name, and so the process name
            // the code under test reads, becomes name; an existing copy of that name is
            // overwritten.
            var path = dir.Combine(name);
            File.Copy(program, path, true);
            // The chmod makes sure the copy can be started whatever mode File.Copy left on it.
            MakeExecutable(path);
            // With UseShellExecute false the file is started directly, so the returned Process
            // carries the PID of the named copy itself.
            return Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = false });
        }

        /// <summary>
        /// Blocks until chmod ends, so the file is executable before any caller starts it; the path
        /// is quoted so spaces in it do not split the argument.
        /// </summary>
        private static void MakeExecutable(string path) { Process.Start(new ProcessStartInfo("chmod", "+x \"" + path + "\"") { UseShellExecute = false }).WaitForExit(); }

        /// <summary>
        /// Searches every nested control, and Single throws unless exactly one has the name, so a
        /// renamed or duplicated control fails at the lookup.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control { return (T)parent.Controls.Find(name, true).Single(); }

        [Fact]
        public void BasicMyApp_InitializesItsFoldersAndLogAndShowsMessagesWithItsTitle()
        {
            // The trailing slash is trimmed so the expected prog line and the parent folder
            // computed below match what the program prints.
            var baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            // The old log is deleted first, so the INFO line found at the end must come from this
            // run.
            var log = Path.Combine(baseDir, "Log", "LegacyTools", "ArchiviaDoc.log");
            if (File.Exists(log)) { File.Delete(log); }
            // The entry runs in a separate Mono process with the legacy argument and the tool
            // name, because it sets up folders and log for its whole process; standard output is
            // captured to check what it printed.
            var program = Process.Start(new ProcessStartInfo("mono", "Braranex.Tests.exe legacy \"Archivia Doc\"") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = baseDir });
            // Output is read to the end before WaitForExit, so the child cannot block on a full
            // pipe while the test waits for it.
            var output = program.StandardOutput.ReadToEnd();
            Assert.True(program.WaitForExit(30000));

            Assert.Contains("prog " + baseDir + "\n", output);
            // The expected temp folder is the parent of the base directory joined by a backslash
            // to Temp, exactly as the program prints it.
            Assert.Contains("temp " + Directory.GetParent(baseDir).FullName + "\\Temp", output);
            // Exactly three whole lines must carry the caption with the tool name, so every
            // message shown used that title.
            Assert.Equal(3, output.Split('\n').Count(l => l == "caption Archivia Doc"));
            // The log line is tab-separated, with the level before the text.
            Assert.Contains("\tINFO\tlegacy tool started", File.ReadAllText(log));
        }

        [Fact]
        public void TestForm_ListsTheAvesProcessesAndReturnsTheChosenOne()
        {
            // The finally block sits inside the using, so the processes are killed before the
            // TempDir holding their copies is disposed.
            using (var dir = new TempDir())
            {
                // sleep 60 under the name wexa keeps a process of that name alive long enough for
                // the form to list it.
                var wexa = StartNamed(dir, "wexa", "/bin/sleep", "60");
                // Declared outside the lambda so the finally block can kill it even when an
                // assertion fails after it started.
                Process avesnet = null;
                try
                {
                    // An exception in the form code is rethrown here by OnStaThread, so the
                    // finally block still runs.
                    ClientRequestsTests.OnStaThread(() =>
                    {
                        using (var form = new TestForm())
                        {
                            // The list is checked straight after Show, so it must already be
                            // filled when the form is first shown.
                            form.Show();
                            var list = Find<ListView>(form, "ProcsList");
                            // Items read as the PID followed by a label in brackets; the wexa copy
                            // is listed while no avesnet process runs yet.
                            Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.Text == wexa.Id + " (WEXA ABAL)");
                            Assert.DoesNotContain(list.Items.Cast<ListViewItem>(), i => i.Text.EndsWith("(Aves.Net)"));

                            // Started only after the first listing, so its appearance proves that
                            // the refresh link reads the processes again.
                            avesnet = StartNamed(dir, "avesnet", "/bin/sleep", "60");
                            var link = Find<LinkLabel>(form, "UpdateProcsListLink");
                            // OnLinkClicked is protected, so reflection raises the click on the
                            // first link as a user would.
                            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                            Assert.Contains(list.Items.Cast<ListViewItem>(), i => i.Text == avesnet.Id + " (Aves.Net)");

                            // Clearing every selection makes the next click take the path with
                            // nothing chosen.
                            foreach (ListViewItem item in list.Items) { item.Selected = false; }
                            string caption = null;
                            // PerformClick blocks inside the modal message box, so this WinForms
                            // timer, fired from the box's message loop on the same thread, records
                            // the title and closes the box, letting the click return.
                            var closer = new Timer { Interval = 300 };
                            // The box is found as the one open form other than the test form;
                            // Single fails if none or several are open.
                            closer.Tick += (s, e) => { closer.Stop(); var box = Application.OpenForms.Cast<Form>().Single(f => f != form); caption = box.Text; box.Close(); };
                            closer.Start();
                            Find<Button>(form, "UseSelectedAvesBtn").PerformClick();
                            // With nothing chosen the form only warns: it stays visible and its
                            // DialogResult stays None.
                            Assert.Equal("Selezione del processo", caption);
                            Assert.True(form.Visible);
                            Assert.Equal(DialogResult.None, form.DialogResult);

                            // Matching on the PID and a space picks the wexa item without relying
                            // on its label.
                            list.Items.Cast<ListViewItem>().Single(i => i.Text.StartsWith(wexa.Id + " ")).Selected = true;
                            Find<RadioButton>(form, "SimulateAbalRequestRadio").Checked = true;
                            Find<Button>(form, "UseSelectedAvesBtn").PerformClick();
                            // With a process chosen and the simulate option set, the same button
                            // closes the form with OK and exposes both choices.
                            Assert.Equal(DialogResult.OK, form.DialogResult);
                            Assert.Equal(wexa.Id, form.SelectedProcess.Id);
                            Assert.True(form.SimulateAbalRequest);
                        }
                    });
                }
                finally
                {
                    // avesnet is null when the test failed before starting it.
                    wexa.Kill();
                    if (avesnet != null) { avesnet.Kill(); }
                }
            }
        }

        [Fact]
        public void LegacyToolsUtils_GivesAProcessInfoAndItsParents()
        {
            using (var dir = new TempDir())
            {
                // The trailing true keeps the shell from replacing itself with sleep, so sleep
                // runs as a child of the process named wexa.
                var wexa = StartNamed(dir, "wexa", "/bin/sh", "-c \"sleep 60; true\"");
                var avesnet = StartNamed(dir, "avesnet", "/bin/sleep", "60");
                try
                {
                    // The children file in /proc lists the sleep only once the shell has forked
                    // it, so it is polled for up to five seconds.
                    Assert.True(Wait.Until(() => File.ReadAllText("/proc/" + wexa.Id + "/task/" + wexa.Id + "/children").Trim() != "", 5000));
                    // The first PID listed is the sleep child.
                    int child = int.Parse(File.ReadAllText("/proc/" + wexa.Id + "/task/" + wexa.Id + "/children").Trim().Split(' ')[0]);

                    // Given the child, the helper reports on its parent: the wexa shell is
                    // classified Abal, and its connection ID is ABAL_ followed by its PID.
                    var parent = LegacyToolsUtils.GetParentProcessInfoFromParentProcess(child);
                    Assert.Equal(LegacyToolParentProcessInfo.ProcessTypes.Abal, parent.ProcessType);
                    Assert.Equal("ABAL_" + wexa.Id, parent.AvesConnectionID);
                    // A process named avesnet gets NET_ followed by its PID.
                    Assert.Equal("NET_" + avesnet.Id, LegacyToolsUtils.GetProcessInfo(avesnet.Id).AvesConnectionID);
                    // The sleep child itself has a plain name, so it is Others and has no
                    // connection ID.
                    var other = LegacyToolsUtils.GetProcessInfo(child);
                    Assert.Equal(LegacyToolParentProcessInfo.ProcessTypes.Others, other.ProcessType);
                    Assert.Null(other.AvesConnectionID);
                    // A default-constructed info reports no process available.
                    Assert.False(new LegacyToolParentProcessInfo().ProcessIsAvailable);
                }
                finally { wexa.Kill(); avesnet.Kill(); }
            }
        }

        [Fact]
        public void LegacyToolsUtils_GivesAnEmptyInfoWhenTheProcessHasEnded()
        {
            var ended = Process.Start(new ProcessStartInfo("/bin/true") { UseShellExecute = false });
            // After the wait no process runs under that PID, so the lookup gives an info with no
            // process available.
            Assert.True(ended.WaitForExit(5000));
            Assert.False(LegacyToolsUtils.GetParentProcessInfoFromParentProcess(ended.Id).ProcessIsAvailable);
        }

        [Fact]
        public void CompatibilityModeUtils_RunsTheEngineWithTheArgumentsAndWaitsForIt()
        {
            using (var dir = new TempDir())
            {
                // The shell script named like the engine sleeps a second before writing its
                // arguments, and args.txt is read right after ExecNaviga returns, so the assertion
                // holds only if ExecNaviga waits for the engine to end.
                File.WriteAllText(dir.Combine("Naviga.Engine.exe"), "#!/bin/sh\nsleep 1\necho \"$@\" > \"" + dir.Combine("args.txt") + "\"\n");
                MakeExecutable(dir.Combine("Naviga.Engine.exe"));

                // The first argument is the folder holding the engine; the rest are passed to it
                // in order.
                CompatibilityModeUtils.ExecNaviga(dir.Path, "-url", "http://localhost/page");

                // The arguments arrive as separate words in their given order.
                Assert.Equal("-url http://localhost/page", File.ReadAllText(dir.Combine("args.txt")).Trim());
            }
        }

        [Fact]
        public void ClientHostFactoryService_NeedsAnAvailableParentAndAbortsItsFactories()
        {
            using (var factory = new ClientHostFactoryService())
            {
                // A callback built with null is enough for the InstanceContext the factory takes.
                var context = new InstanceContext(new LegacyToolsServiceCallback(null));
                // Both a null parent info and an info whose process is not available are rejected
                // with ArgumentException.
                Assert.Throws<ArgumentException>(() => factory.CreateLegacyToolsClient(context, null));
                Assert.Throws<ArgumentException>(() => factory.CreateLegacyToolsClient(context, new LegacyToolParentProcessInfo()));
                // Under Mono a named-pipe duplex channel cannot be made, so the factory gives no client.
                Assert.Null(factory.CreateLegacyToolsClient(context, LegacyToolsUtils.GetProcessInfo(Process.GetCurrentProcess())));
            }
        }

        [Fact]
        public void HDA10_OpensTheLimitedBrowserOnItsOwnThreadUntilItCloses()
        {
            // Both values are set on the closer thread and read only after Join, which makes the
            // writes visible here.
            LimitedBrowser browser = null;
            string[] wired = null;
            // HDA10.Execute blocks until its browser closes, so a second thread waits for the
            // window, inspects it and closes it.
            var closer = new System.Threading.Thread(() =>
            {
                // OpenForms is polled for up to 20 seconds because the window is built on HDA10's
                // own thread.
                Assert.True(Wait.Until(() => Application.OpenForms.OfType<LimitedBrowser>().Any(), 20000));
                browser = Application.OpenForms.OfType<LimitedBrowser>().Single();
                // The controls belong to the browser's UI thread, so they are read and the form
                // closed through Invoke.
                browser.Invoke((Action)(() =>
                {
                    // Only buttons whose image is 16 pixels wide are kept, so the list names the
                    // toolbar buttons that received their icons, in this fixed order.
                    wired = new[] { browser.BackField, browser.forwardField, browser.stopField, browser.refreshField, browser.printField }
                        .Where(b => b.Image != null && b.Image.Width == 16).Select(b => b.Name).ToArray();
                    browser.Close();
                }));
            });
            closer.Start();

            var result = HDA10.Execute("user", "password");

            // Join confirms the closer has finished, so browser and wired are set.
            Assert.True(closer.Join(30000));
            Assert.Equal(TaskModuleOperationResultCodes.OK, result.ResultCode);
            Assert.Equal("Aves HelpDesk", browser.Text);
            Assert.True(browser.TopMost);
            // All five toolbar buttons must have their icons.
            Assert.Equal(new[] { "BackField", "forwardField", "stopField", "refreshField", "printField" }, wired);
        }

        [Fact]
        public void HDA10_ReportsADialogThatCannotBeBuiltAsItsResult()
        {
            // The hda10 mode of the test executable runs in a child process, so the missing
            // display affects only that process, which prints the result code.
            var info = new ProcessStartInfo("mono", "Braranex.Tests.exe hda10") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            // With no DISPLAY the form cannot be built; the child must still report a result code.
            info.EnvironmentVariables.Remove("DISPLAY"); // a session without a display: the form cannot be built
            var program = Process.Start(info);
            Assert.True(program.WaitForExit(30000));
            // The child printed Exception as the result code, so Execute returned a result instead
            // of ending the process with an error.
            Assert.Equal("result Exception", program.StandardOutput.ReadToEnd().Trim());
        }
    }
}
