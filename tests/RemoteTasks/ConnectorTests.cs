/*
 * Covers the connector's authentication tokens and its server-task calls, against StandIn.Shared
 * and against an address where no service listens. A token is refused by every call once it has
 * been released, and an unreachable service is reported through the out error instead of an
 * exception.
 */
using System;
using System.IO;
using System.Linq;
using Braranex.Aves.RemoteTasks.Client;
using Braranex.Aves.RemoteTasks.DTOs;
using Braranex.Aves.RemoteTasks.ServerConnector;
using Braranex.Aves.RemoteTasks.ServerConnector.RequestsExceptions;
using Braranex.Aves.RemoteTasks.ServerConnector.ServerRequests.DataCapture;
using Xunit;

namespace Braranex.Tests.RemoteTasks
{
    public class ConnectorTests
    {
        [Fact]
        public void Tokens_AreAcquiredAndReleased()
        {
            var standIn = StandIn.Shared;
            using (var connector = standIn.Connector())
            {
                // A wrong password raises InvalidCredentialsException and yields no token.
                Assert.Throws<InvalidCredentialsException>(() => connector.AcquireAuthenticationToken(StandIn.Username, "wrong"));
                var token = connector.AcquireAuthenticationToken(StandIn.Username, StandIn.Password);
                Assert.False(string.IsNullOrEmpty(token));
                connector.ReleaseAuthenticationToken(token);

                Exception error;
                // After release the token is refused with InvalidAuthenticationTokenException, and
                // releasing it a second time raises UnknownServiceRequestException.
                Assert.Throws<InvalidAuthenticationTokenException>(() => connector.AppendServerTask(token, new ServerTaskRequest("Basic", 1, 0, "X"), out error));
                Assert.Throws<UnknownServiceRequestException>(() => connector.ReleaseAuthenticationToken(token));
            }
        }

        [Fact]
        public void AppendServerTask_WithTheServiceUnreachable_ReturnsFalseWithTheError()
        {
            var uri = "net.tcp://localhost:50529"; // nothing listens there
            // The main and streaming service URIs are both derived from the one base address.
            using (var connector = ExternalServiceConnector.GetNew(AvesRequestsServiceConnectorSettings.GetNew("Tests", "1.0", Braranex.Aves.RemoteTasks.WCF.Utils.GetExternalServiceUri(uri), Braranex.Aves.RemoteTasks.WCF.Utils.GetExternalStreamingServiceUri(uri), null, "SCHEMA", "COMPANY")))
            {
                Exception error;
                // The failure comes back as false with the error in the out parameter, not as a
                // thrown exception.
                Assert.False(connector.AppendServerTask("token", new ServerTaskRequest("Basic", 1, 0, "X"), out error));
                Assert.NotNull(error);
            }
        }

        [Fact]
        public void AppendServerTaskAndWaitExecution_ReturnsOnceTheServiceCallsBack()
        {
            var standIn = StandIn.Shared;
            using (var connector = standIn.Connector())
            using (var dir = new TempDir())
            {
                var token = connector.AcquireAuthenticationToken(StandIn.Username, StandIn.Password);
                var file = dir.Write("capture.txt", TempDir.Large("captured data"));
                Exception error;

                // Returns true once the service has reported the execution, so the record checked
                // next already lists TaskExecutionSucceeded.
                Assert.True(connector.AppendServerTaskAndWaitExecution(token, new DataCaptureRequest("KEY1", file).ToTask(), out error));

                var task = standIn.TasksOf(token).Single();
                // DataCaptureRequest becomes a DataCapture module task with the DATA_CAPTURE
                // operation, and the service stored the file under the task ID.
                Assert.Equal("DataCapture", task.Value.ModuleName);
                Assert.Equal("DATA_CAPTURE", task.Value.OperationName);
                Assert.Contains(TaskExecutionStatus.TaskExecutionSucceeded, task.Value.Statuses);
                Assert.Equal(TempDir.Large("captured data"), File.ReadAllText(standIn.Attachment(task.Key, "capture.txt")));
            }
        }
    }
}
