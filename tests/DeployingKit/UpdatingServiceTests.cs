/*
 * Tests update checks and package installation against package folders built during the test.
 * WriteSource publishes an update summary of three versions, one of them hidden, with zipped
 * packages. A local HTTP server, a local FTP server or the plain directory serves these.
 * UpdatingService compares them with the current version taken from the assembly it is given. The
 * update test runs a separate client process, so installing can finish after that caller ends.
 * InstallationService tests build an unpacked package folder directly and check each script
 * action's effect on the destination.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Braranex.DeployingKit.SupportLibrary;
using Braranex.DeployingKit.SupportLibrary.Exceptions;
using Braranex.DeployingKit.SupportLibrary.Installation;
using Ionic.Zip;
using Xunit;

namespace Braranex.Tests.DeployingKit
{
    public class UpdatingServiceTests
    {
        /// <summary>
        /// The {0} slot receives the Version elements, so a test can publish any list, including an
        /// empty one.
        /// </summary>
        private const string Summary = "<?xml version=\"1.0\" encoding=\"utf-8\"?><PackageSummary FileVersion=\"1\"><Name>App</Name><Versions>{0}</Versions></PackageSummary>";
        private const string Versions = "<Version Value=\"1.2.0.0\" /><Version Value=\"1.0.0.0\" /><Version Value=\"1.1.0.0\" Hidden=\"true\" />";

        /// <summary>
        /// The destination must exist and Data is copied without clearing it. *.tmp files in the
        /// destination and the obsolete folder are deleted, and /bin/touch runs last with {0} as
        /// its arguments. Callers that format {0} with a file path get a marker file that appears
        /// only after the last action ran; unformatted, the literal {0} is passed.
        /// </summary>
        internal const string Script = "<?xml version=\"1.0\" encoding=\"utf-8\"?><installationScript version=\"1.0\">" +
            "<prerequisites><destinationMustExists>true</destinationMustExists></prerequisites><installationProcedure>" +
            "<copyDataOnDestination><clearDestinationBeforeCopy>false</clearDestinationBeforeCopy></copyDataOnDestination>" +
            "<deleteFiles><directoryPath>?DESTINATION_DIR_PATH?</directoryPath><searchPattern>*.tmp</searchPattern></deleteFiles>" +
            "<deleteDirectory><path>obsolete</path></deleteDirectory>" +
            "<runExecutable><filePath>/bin/touch</filePath><arguments>{0}</arguments></runExecutable>" +
            "</installationProcedure></installationScript>";

        /// <summary>Writes updateSummary.xml and a package.deploy for each version into the folder.</summary>
        internal static void WriteSource(string dir, string script, params string[] versions)
        {
            // The summary always lists the three versions from Versions, but packages exist only
            // for the versions passed in, and none when that list is empty.
            File.WriteAllText(Path.Combine(dir, "updateSummary.xml"), string.Format(Summary, Versions));
            var engine = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeployingKit.InstallerEngine.exe");
            foreach (var version in versions)
            {
                var versionDir = Path.Combine(dir, version.Replace('.', '_'));
                Directory.CreateDirectory(versionDir);
                using (var zip = new ZipFile())
                {
                    zip.AddEntry("installScript.xml", System.Text.Encoding.UTF8.GetBytes(script));
                    zip.AddEntry("Data/app.txt", System.Text.Encoding.UTF8.GetBytes("version " + version));
                    zip.AddEntry("Data/sub/b.txt", new byte[] { 1, 2, 3 });
                    // The installer engine executable is added under Data next to the payload
                    // files.
                    zip.AddFile(engine, "Data");
                    zip.Save(Path.Combine(versionDir, "package.deploy"));
                }
            }
        }

        private static UpdatingService NewService(UpdateSource source, string destination)
        {
            // The test assembly is passed as the one whose version the service treats as current.
            return new UpdatingService(source, destination, typeof(UpdatingServiceTests).Assembly);
        }

        [Fact]
        public void CheckForUpdates_NamesNextAndLatestVersionFromEachSource()
        {
            using (var dir = new TempDir())
            using (var http = new LocalHttpServer(dir.Path, 50311))
            using (var ftp = new LocalFtpServer(dir.Path, 50321))
            {
                WriteSource(dir.Path, Script);
                // The three kinds of source read the same folder and must report the same next and
                // latest versions.
                foreach (UpdateSource source in new UpdateSource[] { new HttpUpdateSource(http.Url), new FtpUpdateSource(ftp.Url), new DirectoryUpdateSource(dir.Path) })
                {
                    using (var service = NewService(source, dir.Path))
                    {
                        var result = service.CheckForUpdates();
                        Assert.Equal(UpdatesCheckResult.UpdatesCheckResults.NewVersionAvailable, result.Result);
                        Assert.Equal(new Version(1, 1, 0, 0), result.NextAvailableVersion);
                        Assert.True(result.NextAvailableVersionIsHidden);
                        Assert.Equal(new Version(1, 2, 0, 0), result.LatestAvailableVersion);
                    }
                }

                // Without the summary the two sources report different results: the HTTP source
                // reports the source unreachable, and the directory source reports an unexpected
                // error.
                File.Delete(Path.Combine(dir.Path, "updateSummary.xml"));
                using (var service = NewService(new HttpUpdateSource(http.Url), dir.Path))
                {
                    Assert.Equal(UpdatesCheckResult.UpdatesCheckResults.UpdatesSourceNotReacheable, service.CheckForUpdates().Result);
                }
                using (var service = NewService(new DirectoryUpdateSource(dir.Path), dir.Path))
                {
                    Assert.Equal(UpdatesCheckResult.UpdatesCheckResults.UnexpectedError, service.CheckForUpdates().Result);
                }
            }
        }

        [Fact]
        public void CheckForUpdatesAsync_RaisesUpdatesCheckCompleted()
        {
            using (var dir = new TempDir())
            using (var service = NewService(new DirectoryUpdateSource(dir.Path), dir.Path))
            {
                WriteSource(dir.Path, Script);
                var completed = new ManualResetEventSlim();
                UpdatesCheckResult result = null;
                // The handler runs on whatever thread completes the check, so the result is handed
                // over through the event that the test waits on.
                service.UpdatesCheckCompleted += (s, e) => { result = e.CheckResult; completed.Set(); };
                service.CheckForUpdatesAsync();
                Assert.True(completed.Wait(10000));
                Assert.Equal(new Version(1, 2, 0, 0), result.LatestAvailableVersion);
            }
        }

        [Theory]
        [InlineData("http")]
        [InlineData("ftp")]
        [InlineData("dir")]
        public void UpdateToLatestVersion_InstallsOnceTheCallerHasEnded(string kind)
        {
            using (var dir = new TempDir())
            using (var http = new LocalHttpServer(dir.Path, 50312))
            using (var ftp = new LocalFtpServer(dir.Path, 50322))
            {
                var source = dir.Combine("source");
                Directory.CreateDirectory(source);
                var destination = dir.Combine("dest");
                WriteSource(source, string.Format(Script, Path.Combine(destination, "ran.txt")), "1.1.0.0", "1.2.0.0");
                // The destination starts with a .tmp file and an obsolete folder, which the
                // script's delete actions must remove.
                dir.Write("dest/old.tmp", "old");
                dir.Write("dest/obsolete/x.txt", "x");
                // HTTP and FTP address the source subfolder under the served root, while the
                // directory kind uses the folder path itself.
                var uri = kind == "http" ? http.Url + "source/" : kind == "ftp" ? ftp.Url + "source/" : source;

                // The test executable's update command does the work in its own process and prints
                // its progress, a closing notice and the result.
                var client = Process.Start(new ProcessStartInfo("mono", "Braranex.Tests.exe update " + kind + " \"" + uri + "\" \"" + destination + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
                // The output is read to the end before WaitForExit so that a full output pipe
                // cannot block the child.
                var output = client.StandardOutput.ReadToEnd();
                Assert.True(client.WaitForExit(60000));

                Assert.Contains("progress 3 20", output);
                Assert.Contains("closing", output);
                Assert.Contains("result CompletedSuccesfully", output);
                // ran.txt may appear only after the client has exited, hence the wait; the
                // client's output is shown if it never does.
                Assert.True(Wait.Until(() => File.Exists(Path.Combine(destination, "ran.txt")), 30000), output);
                // the next version after the current 1.0.0.0 is installed, not the latest 1.2.0.0
                Assert.Equal("version 1.1.0.0", File.ReadAllText(Path.Combine(destination, "app.txt")));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(destination, "sub", "b.txt")));
                // The .tmp file and the obsolete folder must be gone, which shows that both delete
                // actions ran against the destination.
                Assert.False(File.Exists(Path.Combine(destination, "old.tmp")));
                Assert.False(Directory.Exists(Path.Combine(destination, "obsolete")));
                // the -c run removes the unpacked package once the installing engine has ended
                var unpack = Braranex.DeployingKit.SupportLibrary.Constants.Installer.TempInstallationDataDirPath.Replace('\\', '/');
                Assert.True(Wait.Until(() => !Directory.GetDirectories(unpack).Any(d => File.Exists(Path.Combine(d, "~TODELETE"))), 30000));
            }
        }

        [Fact]
        public void Install_WithAMissingDestination_FailsWithItsLogsAndTouchesNothing()
        {
            using (var dir = new TempDir())
            {
                // The package is valid, but the destination does not exist.
                dir.Write("pkg/package/installScript.xml", Script);
                dir.Write("pkg/package/Data/app.txt", "new");
                var destination = dir.Combine("missing");
                var service = new InstallationService(new InstallationServiceSettings() { SourcePackageDirectoryPath = dir.Combine("pkg"), DestinationPath = destination });

                // Install fails during initialization, yet its logs must already hold the first
                // step, and the destination must not be created.
                Assert.Throws<PackageInstallationInitializationFailed>(() => service.Install());
                Assert.Contains(service.Logs, l => l.Message == "Collecting data...");
                Assert.False(Directory.Exists(destination));
            }
        }

        [Fact]
        public void Install_WithTheDestinationGoneBeforeThePrerequisitesCheck_FailsWithThatCheck()
        {
            using (var dir = new TempDir())
            {
                dir.Write("pkg/package/Data/app.txt", "new");
                dir.Write("script.xml", Script);
                Directory.CreateDirectory(dir.Combine("dest"));
                // mkfifo makes installScript.xml a named pipe, so reading it and the shell's open
                // for writing each block until the other side arrives.
                Process.Start("mkfifo", dir.Combine("pkg", "package", "installScript.xml")).WaitForExit();
                // the script's pipe opens once Install has found the destination, which then goes
                Process.Start(new ProcessStartInfo("sh", "-c \"exec 3>pkg/package/installScript.xml && rmdir dest && cat script.xml >&3\"") { UseShellExecute = false, WorkingDirectory = dir.Path });
                var service = new InstallationService(new InstallationServiceSettings() { SourcePackageDirectoryPath = dir.Combine("pkg"), DestinationPath = dir.Combine("dest") });

                // The destination existed when Install began, so the failure now comes from the
                // prerequisites check and not from initialization.
                Assert.Throws<PackagePrerequisitesCheckFailedException>(() => service.Install());
                Assert.False(Directory.Exists(dir.Combine("dest")));
            }
        }

        [Fact]
        public void RecurrentUpdatesCheck_RunsOnItsIntervalUntilStopped()
        {
            using (var dir = new TempDir())
            using (var service = NewService(new DirectoryUpdateSource(dir.Path), dir.Path))
            {
                WriteSource(dir.Path, Script);
                int checks = 0;
                service.UpdatesCheckCompleted += (s, e) => Interlocked.Increment(ref checks);
                // The timer must report running at once, and with 0 as the argument the first
                // completed check is expected within 20 seconds.
                service.StartRecurrentUpdatesCheck(0);
                Assert.True(service.UpdatesCheckTimerIsRunning);
                Assert.True(Wait.Until(() => checks > 0, 20000));
                service.StopRecurrentUpdatesCheck();
                Assert.False(service.UpdatesCheckTimerIsRunning);
                var seen = checks;
                // After stopping, a 16-second wait must see no further completed check, so the
                // timer must not fire again once stopped.
                Thread.Sleep(16000);
                Assert.Equal(seen, checks);
            }
        }
    
        [Theory]
        [InlineData("<Version Value=\"1.0.0.0\" /><Version Value=\"1.1.0.0\" MinimumRequiredVersion=\"1.0.5.0\" /><Version Value=\"1.2.0.0\" />", UpdatesCheckResult.UpdatesCheckResults.NewVersionAvailable, "1.1.0.0", "1.2.0.0")]
        [InlineData("<Version Value=\"0.9.0.0\" /><Version Value=\"1.0.0.0\" />", UpdatesCheckResult.UpdatesCheckResults.NoAvailableUpdates, null, "1.0.0.0")]
        [InlineData("<Version Value=\"0.8.0.0\" /><Version Value=\"0.9.0.0\" />", UpdatesCheckResult.UpdatesCheckResults.RollbackToLatestVersion, null, "0.9.0.0")]
        [InlineData("", UpdatesCheckResult.UpdatesCheckResults.NoAvailableUpdates, null, null)]
        public void CheckForUpdates_ChoosesTheVersionFromTheSummary(string versions, UpdatesCheckResult.UpdatesCheckResults expected, string next, string latest)
        {
            using (var dir = new TempDir())
            using (var service = NewService(new DirectoryUpdateSource(dir.Path), dir.Path))
            {
                File.WriteAllText(dir.Combine("updateSummary.xml"), string.Format(Summary, versions));
                var result = service.CheckForUpdates();
                Assert.Equal(expected, result.Result);
                // Versions are compared as strings so that an expected null matches a missing
                // version.
                Assert.Equal(next, result.NextAvailableVersion == null ? null : result.NextAvailableVersion.ToString());
                Assert.Equal(latest, result.LatestAvailableVersion == null ? null : result.LatestAvailableVersion.ToString());
            }
        }

        [Fact]
        public void InstallationScript_ParsesEveryActionKind()
        {
            // Only deleteDirectory gets ignoreErrors and an id, so the other actions keep their
            // defaults.
            var script = InstallationScript.GetNewFromXml(string.Format(Script, "/tmp/x").Replace("<deleteDirectory>", "<deleteDirectory ignoreErrors=\"true\" id=\"d1\">"));
            Assert.True(script.Prerequisites.DestinationMustExists);
            // Actions must keep the document's order, checked through their class names.
            Assert.Equal(new[] { "CopyDataOnDestination", "DeleteFiles", "DeleteDirectory", "RunExecutable" }, script.InstallationProcedure.Select(a => a.GetType().Name));
            var run = (Braranex.DeployingKit.SupportLibrary.Installation.InstallationActions.RunExecutable)script.InstallationProcedure[3];
            Assert.Equal("/bin/touch", run.FilePath);
            Assert.Equal("/tmp/x", run.Arguments);
            Assert.True(script.InstallationProcedure[2].IgnoreErrors);
            Assert.Equal("d1", script.InstallationProcedure[2].ID);
            Assert.False(script.InstallationProcedure[3].IgnoreErrors);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Install_ResolvesTokensAndStopsOnAFailedActionUnlessItIgnoresErrors(bool ignoreErrors)
        {
            using (var dir = new TempDir())
            {
                dir.Write("pkg/package/Data/app.txt", "new");
                dir.Write("pkg/package/old.log", "x");
                dir.Write("dest/keep.log", "x");
                // deleteFiles runs first, on the package folder reached through the ?PACKAGE_DIR?
                // token. runExecutable then fails on a file that does not exist.
                // copyDataOnDestination comes last, so it runs only when that failure is ignored.
                dir.Write("pkg/package/installScript.xml", "<installationScript><installationProcedure>" +
                    "<deleteFiles><directoryPath>?PACKAGE_DIR?\\package</directoryPath><searchPattern>*.log</searchPattern></deleteFiles>" +
                    "<runExecutable ignoreErrors=\"" + ignoreErrors.ToString().ToLower() + "\"><filePath>missing.exe</filePath></runExecutable>" +
                    "<copyDataOnDestination /></installationProcedure></installationScript>");
                var service = new InstallationService(new InstallationServiceSettings() { SourcePackageDirectoryPath = dir.Combine("pkg"), DestinationPath = dir.Combine("dest") });

                if (ignoreErrors) { service.Install(); }
                else { Assert.ThrowsAny<Exception>(() => service.Install()); }

                // The *.log deletion hits the package folder and not the destination, so keep.log
                // must survive.
                Assert.False(File.Exists(dir.Combine("pkg", "package", "old.log")));
                Assert.True(File.Exists(dir.Combine("dest", "keep.log")));
                // app.txt reaches the destination only when the failed action ignores errors and
                // the procedure goes on. The error is logged in both cases.
                Assert.Equal(ignoreErrors, File.Exists(dir.Combine("dest", "app.txt")));
                Assert.Contains(service.Logs, l => l.LogType == LogInfo.LogTypes.ErrorLog);
            }
        }
    }
}
