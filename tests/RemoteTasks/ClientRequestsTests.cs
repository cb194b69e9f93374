/*
 * Checks that each kind of client request becomes a Basic-module task on the service reached
 * through StandIn.Shared, is announced on the clipboard, and can be fetched back with its
 * attachments, module files, settings and status history. All clipboard work runs on one
 * long-lived STA thread fed through a blocking queue, and announcements are awaited by pumping
 * that thread's WPF dispatcher. OnStaThread and PumpUntil are also used by the legacy tool tests.
 * Each test clears the clipboard before it ends so the next one starts from a known state.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using Braranex.Aves.RemoteTasks.Client;
using Braranex.Aves.RemoteTasks.DTOs;
using Braranex.Aves.RemoteTasks.DTOs.Requests;
using Braranex.Aves.RemoteTasks.ServerConnector;
using Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests;
using Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.Archiviation;
using Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.Files;
using Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.HelpDeskNavigation;
using Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.MailTo;
using Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.NavigateTo;
using Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.NewsNavigation;
using Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.ShowFile;
using Braranex.Aves.RemoteTasks.ServerConnector.ClientRequests.ShowMessage;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Xunit;

namespace Braranex.Tests.RemoteTasks
{
    public class ClientRequestsTests
    {
        /// <summary>
        /// Builds one request per kind name and turns it into a task; only ShowFile and
        /// DownloadFiles take the given files, and any other name, UploadFiles included, falls to
        /// the upload request.
        /// </summary>
        private static ClientTaskRequest Task(string kind, string[] files)
        {
            switch (kind)
            {
                case "ShowMessage": return ShowMessageRequest.GetNew("Title", "Message", MessageTypes.Alert).ToTask();
                case "ShowFile": return new ShowFileRequest(files, new[] { ".tmp" }).ToTask();
                case "MailTo": return new MailToRequest(new[] { "a@example.com" }, "Subject", "Body").ToTask();
                case "NavigateTo": return new NavigateToRequest("http://localhost/page").ToTask();
                case "HelpDeskNavigation": return new HelpDeskNavigationRequest("http://localhost/hd", "user", "pass").ToTask();
                case "NewsNavigation": return new NewsNavigationRequest("http://localhost/news").ToTask();
                case "Archiviation": return new ArchiviationRequest(new CustomArchiviationConfig(), "/archive", "name", true).ToTask();
                case "DownloadFiles": return new DownloadFilesRequest("Save", files).ToTask();
                default: return new UploadFilesRequest("Choose", "/uploaded", false).ToTask();
            }
        }

        /// <summary>Runs the calling thread's dispatcher until the condition holds or the time is up.</summary>
        internal static bool PumpUntil(Func<bool> condition, int timeoutMs)
        {
            // Each round waits about 100 ms, so the time is checked between rounds and the limit
            // can be passed by up to one round.
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < timeoutMs)
            {
                // PushFrame runs the dispatcher until the background-priority timer clears
                // Continue, so work queued to this thread, such as clipboard updates, runs while
                // the test waits.
                var frame = new DispatcherFrame();
                new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Background, (s, e) => { ((DispatcherTimer)s).Stop(); frame.Continue = false; }, Dispatcher.CurrentDispatcher).Start();
                Dispatcher.PushFrame(frame);
            }
            // The condition is checked once more so a result reached in the last round still
            // counts.
            return condition();
        }

        /// <summary>
        /// Unbounded, so Add never blocks the caller.
        /// </summary>
        private static readonly System.Collections.Concurrent.BlockingCollection<Action> _staWork = new System.Collections.Concurrent.BlockingCollection<Action>();

        /// <summary>
        /// Runs the action on the one STA thread that all clipboard work of the tests shares: under
        /// Mono's X11 clipboard, a thread that owned the clipboard must stay alive to answer for it.
        /// </summary>
        internal static void OnStaThread(Action action)
        {
            // Only code under this lock sets _staThread, so a single STA thread is created even
            // when tests call in parallel.
            lock (_staWork)
            {
                if (_staThread == null)
                {
                    // The thread runs queued actions one at a time for the life of the run, so
                    // actions from different tests never overlap; as a background thread it does
                    // not keep the run alive.
                    _staThread = new Thread(() => { foreach (var work in _staWork.GetConsumingEnumerable()) { work(); } }) { IsBackground = true };
                    _staThread.SetApartmentState(ApartmentState.STA);
                    _staThread.Start();
                }
            }
            Exception error = null;
            var done = new ManualResetEventSlim();
            // Exceptions are caught on the STA thread so its loop keeps serving, and done is set
            // in every case so a failed action still releases the caller.
            _staWork.Add(() => { try { action(); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
            // A timeout fails the test while the action may still be running on the STA thread.
            Assert.True(done.Wait(120000));
            // The error is rethrown on the caller's thread with the same message and the original
            // as inner exception.
            if (error != null) { throw new Exception(error.Message, error); }
        }

        private static Thread _staThread;

        /// <summary>
        /// Gives the ART.RQ entry as a string, or null when the clipboard has no such format.
        /// </summary>
        private static string clipboardRequest() { return Clipboard.ContainsData("ART.RQ") ? Clipboard.GetData("ART.RQ") as string : null; }

        [Theory]
        [InlineData("ShowMessage", "SHOW_MESSAGE")]
        [InlineData("ShowFile", "SHOW")]
        [InlineData("MailTo", "MAIL_TO")]
        [InlineData("NavigateTo", "NAVIGATE_TO")]
        [InlineData("HelpDeskNavigation", "HELPDESK_NAVIGATE_TO")]
        [InlineData("NewsNavigation", "NEWS_NAVIGATE_TO")]
        [InlineData("Archiviation", "ARCHIVE")]
        [InlineData("DownloadFiles", "DOWNLOAD_FILES")]
        [InlineData("UploadFiles", "UPLOAD_FILES")]
        public void EachClientRequest_IsAppendedAndAnnouncedOnTheClipboard(string kind, string operation)
        {
            OnStaThread(() =>
            {
                var standIn = StandIn.Shared;
                using (var connector = standIn.Connector())
                using (var dir = new TempDir())
                {
                    // Clearing first removes any announcement left by an earlier test.
                    ClientTasksServicesUtils.FreeClipboard();
                    // Two large files give ShowFile and DownloadFiles something to upload.
                    var files = new[] { dir.Write("document.pdf", TempDir.Large("content")), dir.Write("second.pdf", TempDir.Large("second")) };
                    var token = connector.AcquireAuthenticationToken(StandIn.Username, StandIn.Password);
                    var task = Task(kind, files);

                    connector.AppendClientTask(token, task);

                    // The token has exactly one task, keyed by its task ID.
                    var record = standIn.TasksOf(token).Single();
                    Assert.Equal("Basic", record.Value.ModuleName);
                    Assert.Equal(operation, record.Value.OperationName);
                    Assert.True(record.Value.Confirmed);
                    // Only ShowFile and DownloadFiles carry attachments; each is compared with the
                    // copy the service stored under the task ID.
                    Assert.Equal(kind == "ShowFile" || kind == "DownloadFiles" ? 2 : 0, task.Attachments.Count);
                    foreach (var file in task.Attachments) { Assert.Equal(File.ReadAllText(file), File.ReadAllText(standIn.Attachment(record.Key, Path.GetFileName(file)))); }

                    // The announcement can appear after AppendClientTask returns, so the
                    // dispatcher is pumped until an entry other than empty is there.
                    Assert.True(PumpUntil(() => clipboardRequest() != null && clipboardRequest() != "empty", 5000));
                    Assert.Contains("<TaskID>" + record.Key + "</TaskID>", clipboardRequest());
                    // The first announcement names this task and is not a check request.
                    Assert.Contains("<IsCheckRequest>false</IsCheckRequest>", clipboardRequest());

                    ClientTasksServicesUtils.FreeClipboard();
                    // After FreeClipboard the entry reads empty; a check request carrying the
                    // service URI then replaces it.
                    Assert.Equal("empty", clipboardRequest());
                    Assert.True(PumpUntil(() => (clipboardRequest() ?? "").Contains("<IsCheckRequest>true</IsCheckRequest>"), 5000));
                    Assert.Contains("<ServiceUri>" + standIn.ServiceUri + "</ServiceUri>", clipboardRequest());
                    // Cleared again so no announcement outlives the test.
                    ClientTasksServicesUtils.FreeClipboard();
                }
            });
        }

        [Fact]
        public void InvalidClientRequests_GiveTheirValidationReason()
        {
            // Each invalid request fails in ToTask with a message naming its rule: empty message
            // text, no To recipients, a blank navigation path, a null archive name and an empty
            // upload destination.
            Assert.Contains("Message property", Assert.Throws<RequestValidationException>(() => ShowMessageRequest.GetNew("T", "", MessageTypes.Info).ToTask()).Message);
            Assert.Contains("To recipient", Assert.Throws<RequestValidationException>(() => new MailToRequest(new[] { "a@example.com" }, "S", "B") { ToRecipients = new System.Collections.Generic.List<string>() }.ToTask()).Message);
            Assert.Contains("PathToNavigate", Assert.Throws<RequestValidationException>(() => new NavigateToRequest("x") { PathToNavigate = " " }.ToTask()).Message);
            Assert.Contains("ArchiveName property", Assert.Throws<RequestValidationException>(() => new ArchiviationRequest(new CustomArchiviationConfig(), "/a", null, false).ToTask()).Message);
            Assert.Contains("ServerDestinationPath", Assert.Throws<RequestValidationException>(() => new UploadFilesRequest("T", "", false).ToTask()).Message);
            // A file to show that does not exist is rejected already by the constructor.
            Assert.Throws<ArgumentException>(() => new ShowFileRequest(new[] { "/nonexistent.pdf" }, null));
        }

        [Fact]
        public void ClientTask_IsFetchedWithItsFileAndModuleAndItsStatusRecorded()
        {
            OnStaThread(() =>
            {
                var standIn = StandIn.Shared;
                using (var connector = standIn.Connector())
                using (var dir = new TempDir())
                {
                    // The Sample module's 1_0 files are copied into the service's data folder,
                    // with a notes file added, so the module can be served.
                    var moduleDir = Path.Combine(standIn.Data.Path, "modules", "Sample", "1_0");
                    Directory.CreateDirectory(moduleDir);
                    foreach (var file in Directory.GetFiles(Path.Combine(TasksModules.TasksModulesTests.ModulesDir, "Sample", "1_0"))) { File.Copy(file, Path.Combine(moduleDir, Path.GetFileName(file)), true); }
                    File.WriteAllText(Path.Combine(moduleDir, "notes.txt"), TempDir.Large("Sample module notes"));
                    // GetClientSettings later returns this file's content.
                    File.WriteAllText(Path.Combine(standIn.Data.Path, "clientSettings.xml"), "<settings />");
                    var token = connector.AcquireAuthenticationToken(StandIn.Username, StandIn.Password);
                    connector.AppendClientTask(token, new DownloadFilesRequest("Save", new[] { dir.Write("report.txt", TempDir.Large("report body")), dir.Write("second.txt", TempDir.Large("second body")) }).ToTask());
                    var taskID = standIn.TasksOf(token).Single().Key;

                    var task = connector.GetClientTask(new GetClientTaskDTO { AuthorizationToken = token, TaskID = taskID });
                    Assert.Equal(ResultCodes.OK, task.Header.ResultCode);
                    Assert.Equal("DOWNLOAD_FILES", task.OperationName);
                    // The serialized parameters are loaded into a new collection to read
                    // dialogTitle, which must be the title given to the request.
                    Assert.Equal("Save", new Braranex.Aves.RemoteTasks.TasksModules.TaskModuleOperationParametersCollection().With(p => p.LoadFromSerializedValue(task.ParametersSerialized)).GetValue("dialogTitle", null));
                    // Names are sorted ordinally so the order the service returns them in does not
                    // matter.
                    Assert.Equal(new[] { "report.txt", "second.txt" }, task.Attachments.Select(a => a.FileName).OrderBy(n => n, StringComparer.Ordinal));
                    // An unknown task ID gives InvalidTaskId in the header.
                    Assert.Equal(ResultCodes.InvalidTaskId, connector.GetClientTask(new GetClientTaskDTO { AuthorizationToken = token, TaskID = "missing" }).Header.ResultCode);

                    foreach (var name in new[] { "report", "second" })
                    {
                        // Each attachment is streamed by file name and disposed after it is read.
                        using (var download = connector.DownloadClientTaskAttachment(new DownloadClientTaskAttachmentDTO { AuthorizationToken = token, TaskID = taskID, FileName = name + ".txt" }))
                        {
                            Assert.Equal(ResultCodes.OK, download.Header.ResultCode);
                            Assert.Equal(TempDir.Large(name + " body"), new StreamReader(download.FileStream).ReadToEnd());
                        }
                    }

                    var module = connector.GetClientTaskModule(new GetClientTaskModuleDTO { AuthorizationToken = token, ModuleName = "Sample", ModuleVersion = new TaskModuleCompactVersionDTO(1, 0) });
                    Assert.Equal(ResultCodes.OK, module.Header.ResultCode);
                    // The module listing must hold the dll copied from the Sample folder and the
                    // added notes file.
                    Assert.Equal(new[] { "Sample.Module.dll", "notes.txt" }, module.Files.Select(f => f.FileName).OrderBy(n => n, StringComparer.Ordinal));
                    using (var download = connector.DownloadClientTaskModuleAttachment(new DownloadClientTaskModuleAttachmentDTO { AuthorizationToken = token, ModuleName = "Sample", ModuleVersion = new TaskModuleCompactVersionDTO(1, 0), FileName = "notes.txt" }))
                    {
                        Assert.Equal(TempDir.Large("Sample module notes"), new StreamReader(download.FileStream).ReadToEnd());
                    }
                    // A module name with no folder gives TaskModuleNotAvailable.
                    Assert.Equal(ResultCodes.TaskModuleNotAvailable, connector.GetClientTaskModule(new GetClientTaskModuleDTO { AuthorizationToken = token, ModuleName = "Other", ModuleVersion = new TaskModuleCompactVersionDTO(1, 0) }).Header.ResultCode);

                    Assert.Equal(ResultCodes.OK, connector.UpdateTaskExecutionStatus(new ClientTaskExecutionStatusUpdateDTO(token, taskID, TaskExecutionStatus.TaskReceivedFromClient, "received")).Header.ResultCode);
                    // TryUpdateTaskExecutionStatus returns false for an unknown task rather than
                    // throwing, and the history keeps only the two accepted updates in order.
                    Assert.True(connector.TryUpdateTaskExecutionStatus(token, taskID, TaskExecutionStatus.TaskExecutionSucceeded, "done"));
                    Assert.False(connector.TryUpdateTaskExecutionStatus(token, "missing", TaskExecutionStatus.TaskExecutionSucceeded, "done"));
                    Assert.Equal(new[] { TaskExecutionStatus.TaskReceivedFromClient, TaskExecutionStatus.TaskExecutionSucceeded }, standIn.TasksOf(token)[taskID].Statuses.ToArray());
                    Assert.Equal("<settings />", connector.GetClientSettings().SerializedUpdatesSettings);
                    // Clears the announcement left by AppendClientTask.
                    ClientTasksServicesUtils.FreeClipboard();
                }
            });
        }
    }

    internal static class Fluent
    {
        /// <summary>
        /// Runs the action on the value and returns the same value, so an object can be created and
        /// loaded within one expression.
        /// </summary>
        public static T With<T>(this T value, Action<T> action) { action(value); return value; }
    }
}
