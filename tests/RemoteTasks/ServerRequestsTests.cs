/*
 * Sends every kind of server request through a connector and checks what reaches the service: the
 * module and operation it is filed under, its serialised parameters and each attachment's content.
 * Request builds a valid request of the named kind from a list of files, with Mail and Fax filling
 * in the recipients and other fields that validation demands. ToTask turns a request into a task
 * and runs its validation. The negative tests therefore call it and read the reason from the
 * RequestValidationException message.
 */
using System;
using System.IO;
using System.Linq;
using Braranex.Aves.RemoteTasks.ServerConnector;
using Braranex.Aves.RemoteTasks.ServerConnector.Entities;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests;
using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.Archiviation;
using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.ArchivesDeletion;
using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.DataCapture;
using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.Publishing;
using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendEmail;
using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.SendFax;
using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.UploadFiles;
using Xunit;

namespace Braranex.Tests.RemoteTasks
{
    public class ServerRequestsTests
    {
        /// <summary>Each server request, valid, with the files it attaches: both where it takes several, else the first.</summary>
        internal static IServerRequest Request(string kind, params string[] files)
        {
            // Kinds that take one attachment use only the first file. An empty files array fails
            // here with an index error before any request is built.
            var file = files[0];
            var sender = new EMailAddress("Office", "office@example.com");
            // UploadFiles and any unrecognised kind fall through to the default branch.
            switch (kind)
            {
                case "DataCapture": return new DataCaptureRequest("KEY", file);
                case "SendSmtpMail": return Mail(new SendSmtpMailRequest(new SmtpMailCarrierConfig { SmtpServerHost = "smtp.example.com" }, "OP1"), sender, files);
                case "SendKpnqMail": return Mail(new SendKpnqMailRequest(new KpnqMailCarrierConfig { PublishDirectory = "/pub", SmtpServerHost = "smtp.example.com" }, "OP1"), sender, files);
                case "SendDigitalDoxMail": return Mail(new SendDigitalDoxMailRequest(new DigitalDoxMailCarrierConfig { PublishDirectory = "/pub", SmtpServerHost = "smtp.example.com" }, "OP1"), sender, files);
                // The fax carriers take a single attachment through AttachmentFilePath, while the
                // mail carriers take the whole list.
                case "SendFaxDigitalDox": return Fax(new DigitalDoxFaxCarrierConfig { PublishDirectory = "/pub" }, file);
                case "SendFaxKpnq": return Fax(new KpnqFaxCarrierConfig { PublishDirectory = "/pub" }, file);
                case "SendFaxMyFax": return Fax(new MyFaxFaxCarrierConfig { SmtpServerHost = "smtp.example.com", Sender = sender }, file);
                case "Publish": return new PublishRequest(new CustomPublishConfig(GroupingModes.PerMonth, "/published"), "OP1") { AttachmentFilePath = file };
                // Archiviation takes every file, while ArchiveDeletion takes none of them and
                // needs only its folder, subfolder and file name.
                case "Archiviation": return new ArchiviationRequest(new CustomArchiviationConfig(), false, "/archive", "name", files);
                case "ArchiveDeletion": return new ArchiveDeletionRequest("/archive", "2026", "name.zip");
                default: return new UploadFilesRequest("OP1") { DestinationPath = "/uploaded", AttachmentFilesPaths = files };
            }
        }

        /// <summary>
        /// Fills in the fields that mail validation checks. The sender is assigned as given, so a
        /// null sender yields a request that ToTask refuses.
        /// </summary>
        private static SendMailRequest Mail(SendMailRequest request, EMailAddress sender, string[] files)
        {
            request.Sender = sender;
            request.Recipients.Add(new EMailAddress("Customer", "customer@example.com"));
            request.Subject = "Invoice";
            request.Body = "See the attachment";
            // Attachments are appended to the request's existing list instead of replacing it.
            request.AttachmentsFilesPath.AddRange(files);
            return request;
        }

        private static SendFaxRequest Fax(IFaxCarrierConfig config, string file)
        {
            var request = new SendFaxRequest(config, "OP1") { AttachmentFilePath = file };
            // Adds one recipient, with the number split into country, area and number parts in
            // that order.
            request.Recipients.Add(new FaxAddress("Customer", "39", "02", "123456"));
            return request;
        }

        /// <summary>
        /// Each row pairs a request kind with the module and operation name the service must record
        /// for it.
        /// </summary>
        [Theory]
        [InlineData("DataCapture", "DataCapture", "DATA_CAPTURE")]
        [InlineData("SendSmtpMail", "Basic", "SEND_MAIL")]
        [InlineData("SendKpnqMail", "AvesToService", "SEND_KPNQ_MAIL")]
        [InlineData("SendDigitalDoxMail", "AvesToService", "SEND_DOX_MAIL")]
        [InlineData("SendFaxDigitalDox", "AvesToService", "SEND_DOX_FAX")]
        [InlineData("SendFaxKpnq", "AvesToService", "SEND_KPNQ_FAX")]
        [InlineData("SendFaxMyFax", "MyFax", "SEND_FAX")]
        [InlineData("Publish", "Basic", "PUBLISH")]
        [InlineData("Archiviation", "Basic", "ARCHIVE")]
        [InlineData("ArchiveDeletion", "Basic", "DELETE_ARCHIVE")]
        [InlineData("UploadFiles", "Basic", "UPLOAD_FILES")]
        public void EachServerRequest_ReachesTheServiceWithItsAttachment(string kind, string module, string operation)
        {
            var standIn = StandIn.Shared;
            using (var connector = standIn.Connector())
            using (var dir = new TempDir())
            {
                // Two files are written so that multi-attachment kinds have more than one to send.
                // Each file's content names the kind, which keeps the files of different rows
                // apart.
                var files = new[] { dir.Write("document.pdf", TempDir.Large("content of " + kind)), dir.Write("second.pdf", TempDir.Large("second of " + kind)) };
                var token = connector.AcquireAuthenticationToken(StandIn.Username, StandIn.Password);
                // This task is the reference: the recorded parameters and attachments of both sent
                // tasks are compared against it.
                var task = Request(kind, files).ToTask();
                Exception error;

                // Two tasks go out under one token, one sent and waited for and one only appended,
                // so TasksOf(token) must hold exactly two records.
                Assert.True(connector.AppendServerTaskAndWaitExecution(token, task, out error));
                Assert.True(connector.AppendServerTask(token, Request(kind, files).ToTask(), out error));

                Assert.Equal(2, standIn.TasksOf(token).Count);
                foreach (var record in standIn.TasksOf(token))
                {
                    Assert.Equal(module, record.Value.ModuleName);
                    Assert.Equal(operation, record.Value.OperationName);
                    // Parameters must arrive unchanged, compared through their serialised text.
                    Assert.Equal(task.Parameters.Serialize(), record.Value.ParametersSerialized);
                    Assert.Equal(task.Attachments.Count, standIn.Attachments(record.Key).Length);
                    // Attachments are matched by file name: each local file's text must equal the
                    // stored copy with the same name.
                    foreach (var file in task.Attachments) { Assert.Equal(File.ReadAllText(file), File.ReadAllText(standIn.Attachment(record.Key, Path.GetFileName(file)))); }
                }
                // Pins the attachment count per kind. ArchiveDeletion has 0. The fax kinds,
                // DataCapture and Publish take only the first file, so they have 1. The mail
                // kinds, Archiviation and UploadFiles send both, so they have 2; for example,
                // SendFaxMyFax gives 1 and SendSmtpMail gives 2.
                Assert.Equal(kind == "ArchiveDeletion" ? 0 : kind.StartsWith("SendFax") || kind == "DataCapture" || kind == "Publish" ? 1 : 2, task.Attachments.Count);
            }
        }

        [Fact]
        public void InvalidServerRequests_GiveTheirValidationReason()
        {
            var missing = "/nonexistent/file.pdf";
            // The message spans several lines, and its last line holds the reason for the failure.
            Assert.Equal("SmtpServerHost property cannot be null or empty", Assert.Throws<RequestValidationException>(() => new SendSmtpMailRequest(new SmtpMailCarrierConfig(), "OP").ToTask()).Message.Split('\n').Last());
            Assert.Contains("PublishDirectory property", Assert.Throws<RequestValidationException>(() => new SendKpnqMailRequest(new KpnqMailCarrierConfig(), "OP").ToTask()).Message);
            // A path to a file that does not exist is refused, as the later checks also show for
            // data capture and uploads.
            Assert.Contains("AttachmentFilePath property", Assert.Throws<RequestValidationException>(() => new SendFaxRequest(new KpnqFaxCarrierConfig { PublishDirectory = "/p" }, "OP") { AttachmentFilePath = missing }.ToTask()).Message);
            Assert.Contains("file path is invalid", Assert.Throws<RequestValidationException>(() => new DataCaptureRequest("KEY", missing).ToTask()).Message);
            Assert.Contains("CaptureKey property", Assert.Throws<RequestValidationException>(() => new DataCaptureRequest("", missing).ToTask()).Message);
            // An empty file list is refused, since archiving needs at least one attachment.
            Assert.Contains("at least one attachment", Assert.Throws<RequestValidationException>(() => new ArchiviationRequest(new CustomArchiviationConfig(), false, "/a", "n", new string[0]).ToTask()).Message);
            Assert.Contains("DestinationDirectoryPath", Assert.Throws<RequestValidationException>(() => new PublishRequest(new CustomPublishConfig(), "OP").ToTask()).Message);
            Assert.Contains("invalid or not existent", Assert.Throws<RequestValidationException>(() => new UploadFilesRequest("OP") { AttachmentFilesPaths = new[] { missing } }.ToTask()).Message);
            // An empty archive path is refused with a "cannot be empty" reason.
            Assert.Contains("cannot be empty", Assert.Throws<RequestValidationException>(() => new ArchiveDeletionRequest("").ToTask()).Message);
        }

        [Fact]
        public void MailRequest_WithoutASender_IsRefusedByItsValidation()
        {
            // Built with a null sender and no files; the assertion looks for the sender check in
            // the reason.
            var request = Mail(new SendSmtpMailRequest(new SmtpMailCarrierConfig { SmtpServerHost = "smtp.example.com" }, "OP1"), null, new string[0]);
            Assert.Contains("Sender property", Assert.Throws<RequestValidationException>(() => request.ToTask()).Message);
        }

        [Fact]
        public void RequestValidationException_CaughtAsAnException_GivesItsReason()
        {
            // The exception is held as a plain Exception to show that its Message carries the
            // reason without a cast.
            Exception error = Assert.Throws<RequestValidationException>(() => new DataCaptureRequest("", "/nonexistent/file.pdf").ToTask());
            Assert.Contains("CaptureKey property", error.Message);
        }
    }
}
