/*
 * Exercises the remote-task client plumbing end to end, along with the small entity and settings
 * types around it. A real server task is driven over net.tcp through the internal clients of both
 * host factories. A token is acquired with XTea-encrypted credentials, an UPLOAD_FILES task is
 * begun, a three-byte attachment is streamed and the task is confirmed. The duplex callback is
 * then awaited before the saved file and the token release are checked. E-mail and fax address
 * parsing is checked, and the settings classes go through XmlSerializer with their serialised text
 * edited in between, to show how loading normalises or refuses values.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Xml.Serialization;
using Braranex.Aves.RemoteTasks.DTOs;
using Braranex.Aves.RemoteTasks.DTOs.Requests;
using Braranex.Aves.RemoteTasks.DTOs.Results;
using Braranex.Aves.RemoteTasks.ServerConnector.Entities;
using Braranex.Aves.RemoteTasks.ServerConnector.Settings;
using Braranex.Aves.RemoteTasks.SharedSettings;
using Braranex.Aves.RemoteTasks.WCF.Contracts;
using Braranex.SDK.Security;
using Xunit;
using Connector = Braranex.Aves.RemoteTasks.ServerConnector;
using Wcf = Braranex.Aves.RemoteTasks.WCF;

namespace Braranex.Tests.RemoteTasks
{
    public class HostFactoriesAndEntitiesTests
    {
        /// <summary>
        /// Duplex callback handed to the client through an InstanceContext. The service reports
        /// status changes here, and the event lets the test thread block until the first report
        /// arrives.
        /// </summary>
        private class Callback : IInternalRequestsServiceCallback
        {
            public readonly System.Threading.ManualResetEventSlim Called = new System.Threading.ManualResetEventSlim();
            public TaskExecutionStatus Status;
            /// <summary>
            /// Status is stored before the event is set, so a thread released by Called.Wait always
            /// reads the reported value. Every call overwrites Status, and the event stays set once
            /// signalled.
            /// </summary>
            public void OnTaskExecutionStatusChanged(OnTaskExecutionStatusChangedDTO response) { Status = response.Status; Called.Set(); }
        }

        /// <summary>Begins a server task on the internal service, uploads a file to it on the internal streaming one and confirms it.</summary>
        private static void runInternalTask(IInternalRequestsServiceWithCallback client, IInternalStreamingRequestsService streamingClient, Callback callback)
        {
            var encryptor = EncryptorFactory.CreateEncryptor(EncryptionTypes.XTea);
            // The service returns a token only for credentials encrypted the way it expects. The
            // same token is then passed to every later call of the task.
            var token = client.AcquireAuthenticationToken(new AcquireAuthorizationTokenDTO(new AuthenticationDataDTO
            {
                EncryptedUsername = encryptor.Encrypt(StandIn.Username, "CREDENTIALS_ENCRYPTION_KEY_PLACEHOLDER"),
                EncryptedPassword = encryptor.Encrypt(StandIn.Password, "CREDENTIALS_ENCRYPTION_KEY_PLACEHOLDER")
            }, new AuthenticationContextDTO())).ReleasedToken;
            // Begin only registers the task under the Basic module, version 1.1, and returns its
            // ID; the task does not run until it is confirmed.
            var taskID = client.BeginServerTask(new BeginServerTaskDTO { AuthorizationToken = token, ModuleName = "Basic", ModuleVersion = new TaskModuleCompactVersionDTO(1, 1), OperationName = "UPLOAD_FILES" }).TaskID;
            // FileLength is 3 to match the three bytes in the stream, and the later check on the
            // saved file shows they read back as ABC. The upload goes through the streaming
            // client, which is separate from the duplex one.
            var upload = streamingClient.UploadServerTaskAttachment(new UploadServerTaskAttachmentDTO { AuthorizationToken = token, TaskID = taskID, FileName = "internal.txt", FileLength = 3, FileStream = new MemoryStream(new byte[] { 65, 66, 67 }) });
            Assert.Equal(ResultCodes.OK, upload.Header.ResultCode);
            // Confirmation comes after the upload, so the attachment is already in place when
            // execution starts.
            Assert.Equal(ResultCodes.OK, client.ConfirmServerTask(new ConfirmServerTaskDTO { AuthorizationToken = token, TaskID = taskID }).Header.ResultCode);
            // Waits at most 10000 ms for the callback; on a timeout Wait returns false and the
            // test fails here instead of hanging.
            Assert.True(callback.Called.Wait(10000));
            Assert.Equal(TaskExecutionStatus.TaskExecutionSucceeded, callback.Status);
            Assert.Equal("ABC", File.ReadAllText(StandIn.Shared.Attachment(taskID, "internal.txt")));
            // The token is released last, once execution has been observed.
            Assert.Equal(ResultCodes.OK, client.ReleaseAuthenticationToken(new ReleaseAuthorizationTokenDTO(token)).Header.ResultCode);
        }

        [Fact]
        public void InternalClientsOfBothHostFactories_ReachTheServiceOverTcp()
        {
            var standIn = StandIn.Shared;
            // Both URIs point at the same host and port, Ports[1]; only the service path added by
            // the two Utils helpers differs.
            string uri = Wcf.Utils.GetInternalServiceUri("net.tcp://localhost:" + standIn.Ports[1]), streamingUri = Wcf.Utils.GetInternalStreamingServiceUri("net.tcp://localhost:" + standIn.Ports[1]);

            var callback = new Callback();
            var settings = new Wcf.ClientHostFactorySettings(uri, streamingUri, new InstanceContext(callback));
            runInternalTask(Wcf.ClientHostFactory.CreateInternalRequestsClient(settings, null), Wcf.ClientHostFactory.CreateInternalStreamingRequestsClient(settings, null), callback);

            // A fresh Callback is needed because its event stays set after the first run, so a
            // reused one would let the second Wait pass before that task finishes.
            callback = new Callback();
            var connectorSettings = new Connector.ClientHostFactorySettings(uri, streamingUri, new InstanceContext(callback));
            runInternalTask(Connector.ClientHostFactory.CreateInternalRequestsClient(connectorSettings, null), Connector.ClientHostFactory.CreateInternalStreamingRequestsClient(connectorSettings, null), callback);
        }

        [Fact]
        public void Addresses_ParseAndPrint()
        {
            // The display name is everything before the angle-bracketed address, and ToString
            // rebuilds the same form.
            var mail = EMailAddress.Parse("Mario Rossi <mario.rossi@example.com>");
            Assert.Equal("Mario Rossi", mail.DisplayName);
            Assert.Equal("mario.rossi@example.com", mail.Address);
            Assert.Equal("Mario Rossi <mario.rossi@example.com>", mail.ToString());
            // With no display name the address prints bare, without brackets.
            Assert.Equal("plain@example.com", EMailAddress.Parse("plain@example.com").ToString());
            Assert.Equal("mario.rossi@example.com", mail.CreateDTO().Address);
            // Whitespace-only input gives null instead of throwing, and a trailing space after the
            // closing bracket is tolerated.
            Assert.Null(EMailAddress.Parse(" "));
            Assert.Equal("mario.rossi@example.com", EMailAddress.Parse("Mario Rossi <mario.rossi@example.com> ").Address);

            // Parsing strips the plus sign and the parentheses, leaving country code 39, area code
            // 02 and number 1234567 as separate fields.
            var fax = FaxAddress.Parse("Office <+39 (02) 1234567>");
            Assert.Equal(new[] { "Office", "39", "02", "1234567" }, new[] { fax.DisplayName, fax.CountryCode, fax.AreaCode, fax.FaxNumber });
            Assert.Equal("Office <+39 (02) 1234567>", fax.ToString());
            // The constructor normalises its parts: "+39" prints with a single plus, "(0 2)"
            // becomes "(02)" and "123-45.67" becomes "1234567". With no display name there are no
            // angle brackets.
            Assert.Equal("+39 (02) 1234567", new FaxAddress("+39", "(0 2)", "123-45.67").ToString());
            // The tasks-modules entity of the same name parses and prints the same text.
            var modulesFax = Braranex.Aves.RemoteTasks.TasksModules.Entities.FaxAddress.Parse("Office <+39 (02) 1234567>");
            Assert.Equal("Office", modulesFax.DisplayName);
            Assert.Equal("Office <+39 (02) 1234567>", modulesFax.ToString());
        }

        /// <summary>
        /// Serialises with XmlSerializer, lets the caller rewrite the XML text, then deserialises
        /// it, so loading can be tested with values the properties would not hold. Each edit is a
        /// plain string Replace, so if the exact element text is absent nothing changes and the
        /// default value is read back.
        /// </summary>
        private static T roundTrip<T>(T value, Func<string, string> edit)
        {
            var serializer = new XmlSerializer(typeof(T));
            var writer = new StringWriter();
            serializer.Serialize(writer, value);
            return (T)serializer.Deserialize(new StringReader(edit(writer.ToString())));
        }

        [Fact]
        public void Settings_LoadFromAndSaveToXmlWithTheirDefaultsAndNormalisedValues()
        {
            // The spaced, lower-case " high " is kept as HIGH, while the negative duration -3 is
            // not kept and reads back as 7.
            var settings = roundTrip(new SettingsInfo(), x => x.Replace("<LogsVerbosity>MEDIUM</LogsVerbosity>", "<LogsVerbosity> high </LogsVerbosity>").Replace("<LogsDuration>7</LogsDuration>", "<LogsDuration>-3</LogsDuration>"));
            Assert.Equal("net.tcp://localhost:55001", settings.General.ServiceUri);
            Assert.Equal("HIGH", settings.Logs.LogsVerbosity);
            Assert.Equal(7, settings.Logs.LogsDuration);
            // A verbosity outside the known values falls back to MEDIUM.
            Assert.Equal("MEDIUM", roundTrip(new SettingsInfo(), x => x.Replace("<LogsVerbosity>MEDIUM</LogsVerbosity>", "<LogsVerbosity>verbose</LogsVerbosity>")).Logs.LogsVerbosity);

            // Values set in code are normalised the same way, so "minimal " is saved and loaded as
            // MINIMAL.
            var logs = roundTrip(new LogsSettingsInfo { LogsDuration = 30, LogsVerbosity = "minimal " }, x => x);
            Assert.Equal(30, logs.LogsDuration);
            Assert.Equal("MINIMAL", logs.LogsVerbosity);
            Assert.Equal("NORMAL", roundTrip(new LogsSettingsInfo(), x => x.Replace("<Verbosity>NORMAL</Verbosity>", "<Verbosity>VERBOSE</Verbosity>")).LogsVerbosity);

            // The edited CheckInterval of 5 replaces the serialised 30 and survives the load,
            // while UseDefaultCredentials keeps its default of true.
            var updates = roundTrip(new SoftwareUpdatesSettingsInfo(), x => x.Replace("<CheckInterval>30</CheckInterval>", "<CheckInterval>5</CheckInterval>"));
            Assert.Equal(5, updates.CheckInterval);
            Assert.True(updates.UseDefaultCredentials);
            Assert.Contains("<UpdateModality>", new StringWriter().With(w => new XmlSerializer(typeof(SoftwareUpdatesSettingsInfo)).Serialize(w, updates)).ToString());
        }
    }
}
