using System;
using System.IO;
using System.ServiceModel;
using Braranex.Aves.RemoteTasks.Client;
using Braranex.Aves.RemoteTasks.ServerConnector;

namespace Braranex.Tests.RemoteTasks
{
    /// <summary>
    /// The stand-in of the remote tasks service, hosted once in the test process (Mono's net.tcp
    /// listener can fail after its host is aborted, so it is never stopped), with a connector to it.
    /// </summary>
    public sealed class StandIn
    {
        private static readonly Lazy<StandIn> _shared = new Lazy<StandIn>(() => new StandIn(50501, Username, Password));
        public static StandIn Shared { get { return _shared.Value; } }

        /// <summary>One that accepts the credentials the data-capture service sends.</summary>
        private static readonly Lazy<StandIn> _forDataCapture = new Lazy<StandIn>(() => new StandIn(50511, "guestClient", "<password>"));
        public static StandIn ForDataCapture { get { return _forDataCapture.Value; } }
        public const string Username = "operator", Password = "s3cret";
        private readonly ServiceHost _host;
        public TempDir Data { get; private set; }
        public int[] Ports { get; private set; }
        public string ServiceUri { get; private set; }
        public string StreamingServiceUri { get; private set; }
        public Braranex.Stubs.RemoteTasksService.RemoteTasksService Service { get { return (Braranex.Stubs.RemoteTasksService.RemoteTasksService)_host.SingletonInstance; } }

        private StandIn(int port, string username, string password)
        {
            Data = new TempDir();
            Ports = new[] { port, port + 1 };
            _host = Braranex.Stubs.RemoteTasksService.RemoteTasksService.Open(Ports[0], Ports[1], username, password, Data.Path);
            ServiceUri = Braranex.Aves.RemoteTasks.WCF.Utils.GetExternalServiceUri("net.tcp://localhost:" + Ports[0]);
            StreamingServiceUri = Braranex.Aves.RemoteTasks.WCF.Utils.GetExternalStreamingServiceUri("net.tcp://localhost:" + Ports[0]);
        }

        public ExternalServiceConnector Connector()
        {
            return ExternalServiceConnector.GetNew(AvesRequestsServiceConnectorSettings.GetNew("Tests", "1.0", ServiceUri, StreamingServiceUri, null, "SCHEMA", "COMPANY"));
        }

        public string Attachment(string taskID, string fileName) { return Path.Combine(Data.Path, "attachments", taskID, fileName); }

        /// <summary>The names of the files saved for the task, none when it has no attachments folder.</summary>
        public string[] Attachments(string taskID)
        {
            var dir = Attachment(taskID, "");
            return Directory.Exists(dir) ? Array.ConvertAll(Directory.GetFiles(dir), Path.GetFileName) : new string[0];
        }

        /// <summary>The tasks begun with the token, by their IDs.</summary>
        public System.Collections.Generic.Dictionary<string, Braranex.Stubs.RemoteTasksService.RemoteTasksService.TaskRecord> TasksOf(string token)
        {
            return System.Linq.Enumerable.ToDictionary(System.Linq.Enumerable.Where(Service.Tasks, t => t.Value.AuthorizationToken == token), t => t.Key, t => t.Value);
        }
    }
}
