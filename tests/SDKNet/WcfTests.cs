/*
 * Hosts an echo service over net.tcp and basic HTTP with the WCF host factories, calls it through
 * the matching client proxies, and checks the HTTP URL existence helper against local servers.
 * Each test uses its own port, so hosts that stay open cannot collide with later tests. Client
 * proxies are aborted after their call. The URL checks use LocalHttpServer, which can be given an
 * answer callback to fake an authentication challenge.
 */
using System;
using System.ServiceModel;
using Braranex.SDK.Net;
using Braranex.SDK.Net.WCF;
using Xunit;

namespace Braranex.Tests.SDKNet
{
    [ServiceContract]
    public interface IEchoService
    {
        [OperationContract]
        string Echo(string text);
    }

    /// <summary>
    /// Prefixes the text so a reply is told apart from the request.
    /// </summary>
    public class EchoService : IEchoService
    {
        public string Echo(string text) { return "echo:" + text; }
    }

    public class WcfTests
    {
        /// <summary>
        /// The host and the client run in one process. Raising the thread pool minimum gives both
        /// of them threads at once instead of waiting for the pool to grow.
        /// </summary>
        static WcfTests() { System.Threading.ThreadPool.SetMinThreads(32, 32); }

        [Fact]
        public void TcpService_IsCalledByItsTcpClient()
        {
            // The hosts stay open: aborting a net.tcp host under Mono can end the process from a listener thread.
            ServiceHostFactory.GetNewAsTcpService<IEchoService>(typeof(EchoService), "net.tcp://localhost:50411/echo", "tcp", false, true, true);
            // The client address ends with a slash that the host address lacks. The call still
            // reaches the same endpoint.
            var client = ClientProxyFactory.CreateNewTcpClient<IEchoService>("net.tcp://localhost:50411/echo/", BindingFactory.GetTcpBinding(false, null), null);
            Assert.Equal("echo:tcp", client.Echo("tcp"));
            ((ICommunicationObject)client).Abort();
        }

        [Fact]
        public void BasicHttpService_IsCalledByItsHttpClient()
        {
            ServiceHostFactory.GetNewAsBasicHttpService<IEchoService>(typeof(EchoService), "http://localhost:50412/echo", "http", "http://localhost:50412/meta", false, true, true);
            var client = ClientProxyFactory.CreateNewBasicHttpClient<IEchoService>("http://localhost:50412/echo", BindingFactory.GetBasicHttpBinding(false), null);
            Assert.Equal("echo:http", client.Echo("http"));
            ((ICommunicationObject)client).Abort();
        }

        [Fact]
        public void HttpService_WithoutAMetadataAddress_IsHostedAndCalled()
        {
            // The endpoint is built by hand and no metadata address is set, to show the host opens
            // without one.
            var settings = new ServiceHostCreationSettings { OpenAfterCreation = true, Endpoints = new EndpointsCollection() };
            settings.Endpoints.AddEndpoint(new Uri("http://localhost:50415/echo"), "http", BindingFactory.GetBasicHttpBinding(false));
            ServiceHostFactory.CreateNew<IEchoService>(typeof(EchoService), settings);
            var client = ClientProxyFactory.CreateNewBasicHttpClient<IEchoService>("http://localhost:50415/echo", BindingFactory.GetBasicHttpBinding(false), null);
            Assert.Equal("echo:plain", client.Echo("plain"));
            ((ICommunicationObject)client).Abort();
        }

        [Fact]
        public void CheckUrlExistence_KeepsTheProxyCredentialsFromTheCheckedServer()
        {
            // The proxy is bypassed for the local server, which asks for authentication.
            var proxy = new ProxySettings(false, true, "http://localhost:50417/", new System.Net.NetworkCredential("proxyUser", "proxyPassword"));
            var authorizations = new System.Collections.Generic.List<string>();
            using (var dir = new TempDir())
            using (var server = new LocalHttpServer(dir.Path, 50416, context =>
            {
                // Every request is recorded, including any retry that carries credentials.
                authorizations.Add(context.Request.Headers["Authorization"]);
                // A request with an Authorization header is left to the normal file handling. A
                // request without one gets a 401 Basic challenge.
                if (context.Request.Headers["Authorization"] != null) { return false; }
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"target\"");
                return true;
            }))
            {
                dir.Write("page", "x");
                Exception error;
                // The page is only reachable with credentials, and the proxy credentials are not
                // offered to the target, so the check answers false.
                Assert.False(HttpHelpers.CheckUrlExistence(server.Url + "page", proxy, out error));
            }
            Assert.NotEmpty(authorizations);
            // Every request arrived without an Authorization header, so the proxy credentials
            // never reached the checked server.
            Assert.All(authorizations, Assert.Null);
        }

        [Fact]
        public void CheckUrlExistence_AnswersFalseForAUrlNotServed()
        {
            Exception error;
            using (var dir = new TempDir())
            using (var server = new LocalHttpServer(dir.Path, 50413))
            {
                dir.Write("page.xml", "<a/>");
                Assert.True(HttpHelpers.CheckUrlExistence(server.Url + "page.xml", null, null, out error));
                Assert.False(HttpHelpers.CheckUrlExistence(server.Url + "missing.xml", null, null, out error));
                // A 404 from the server is reported as a WebException in the out error.
                Assert.IsType<System.Net.WebException>(error);
            }
            // Nothing listens on this port, so the connection failure also answers false.
            Assert.False(HttpHelpers.CheckUrlExistence("http://localhost:50414/", null, null, out error));
        }
    }
}
