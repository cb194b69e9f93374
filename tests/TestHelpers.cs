/*
 * Holds shared test helpers. TempDir makes a disposable scratch folder, LocalHttpServer serves
 * that folder over HTTP on one background thread, and LocalFtpServer runs a pyftpdlib script from
 * the folder as a child process. Wait.Until polls a condition, and the FTP server uses it to wait
 * until its port accepts connections. The servers take their root from a TempDir, so a test
 * normally disposes the server before the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

namespace Braranex.Tests
{
    /// <summary>A folder under the system temp folder, deleted on Dispose.</summary>
    public sealed class TempDir : IDisposable
    {
        public string Path { get; private set; }
        /// <summary>
        /// A new GUID in every name keeps parallel tests from sharing a folder.
        /// </summary>
        public TempDir() { Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "brx-" + Guid.NewGuid().ToString("N")); Directory.CreateDirectory(Path); }
        public string Combine(params string[] parts) { return System.IO.Path.Combine(Path, System.IO.Path.Combine(parts)); }
        /// <summary>
        /// Parent folders are created first, so a path such as "old/a.xml" works. The full path is
        /// returned for later checks.
        /// </summary>
        public string Write(string relativePath, string text)
        {
            var full = Combine(relativePath);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full));
            File.WriteAllText(full, text);
            return full;
        }
        /// <summary>
        /// Only IOException is ignored, so a folder still in use is left behind without failing the
        /// test.
        /// </summary>
        public void Dispose() { try { Directory.Delete(Path, true); } catch (IOException) { } }

        /// <summary>20,000 characters of the text repeated: more than a binding's default reader quotas let through.</summary>
        public static string Large(string text) { return new System.Text.StringBuilder().Insert(0, text + " ", 20000 / (text.Length + 1) + 1).ToString(0, 20000); }
    }

    /// <summary>
    /// Serves the files of a folder on localhost, with text/xml for .xml files; a request that the
    /// optional answer handles (returning true) gets its response from it instead.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _root;
        private readonly Func<HttpListenerContext, bool> _answer;
        public string Url { get; private set; }

        public LocalHttpServer(string root, int port, Func<HttpListenerContext, bool> answer = null)
        {
            _root = root;
            _answer = answer;
            Url = "http://localhost:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // Requests are served one at a time on a background thread, so the thread does not
            // keep the process alive.
            new Thread(serve) { IsBackground = true }.Start();
        }

        private void serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener is closed, which ends the loop.
                try { context = _listener.GetContext(); } catch (Exception) { return; }
                // The URL path is unescaped and joined under the root folder, so "/page.xml" maps
                // to root/page.xml.
                var path = System.IO.Path.Combine(_root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/')));
                // When the answer callback returns true, it has already set the response, and only
                // the Close below is left.
                if (_answer != null && _answer(context)) { }
                else if (File.Exists(path))
                {
                    var data = File.ReadAllBytes(path);
                    context.Response.ContentType = path.EndsWith(".xml") ? "text/xml" : "application/octet-stream";
                    context.Response.ContentLength64 = data.Length;
                    // A HEAD request gets the length and type but no body.
                    if (context.Request.HttpMethod != "HEAD") { context.Response.OutputStream.Write(data, 0, data.Length); }
                }
                else { context.Response.StatusCode = 404; }
                // Every response is closed, including those the callback set, so the client is
                // never left waiting.
                context.Response.Close();
            }
        }

        public void Dispose() { _listener.Close(); }
    }

    public static class Wait
    {
        /// <summary>Polls the condition until it holds or the timeout passes.</summary>
        public static bool Until(Func<bool> condition, int timeoutMs)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 100 ms.
            while (watch.ElapsedMilliseconds < timeoutMs)
            {
                if (condition()) { return true; }
                Thread.Sleep(100);
            }
            // One last check after the timeout, so a condition that turned true during the final
            // sleep still counts.
            return condition();
        }
    }

    /// <summary>
    /// An anonymous read-only FTP server on localhost (Debian's python3-pyftpdlib), in binary mode
    /// from the start: pyftpdlib refuses SIZE in ASCII mode, and Mono's FtpWebRequest asks SIZE first.
    /// </summary>
    public sealed class LocalFtpServer : IDisposable
    {
        /// <summary>
        /// The script takes the port as its first argument and the anonymous user's home folder as
        /// its second.
        /// </summary>
        private const string Server = "import sys\n" +
            "from pyftpdlib.authorizers import DummyAuthorizer\nfrom pyftpdlib.handlers import FTPHandler\nfrom pyftpdlib.servers import FTPServer\n" +
            "class Handler(FTPHandler):\n    def __init__(self, *a, **k):\n        FTPHandler.__init__(self, *a, **k)\n        self._current_type = 'i'\n" +
            "Handler.authorizer = DummyAuthorizer()\nHandler.authorizer.add_anonymous(sys.argv[2])\n" +
            "FTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()\n";
        private readonly Process _process;
        public string Url { get; private set; }

        public LocalFtpServer(string root, int port)
        {
            Url = "ftp://localhost:" + port + "/";
            // The script is written into the served root, so ftp.py itself is visible to clients.
            var script = System.IO.Path.Combine(root, "ftp.py");
            File.WriteAllText(script, Server);
            _process = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + script + "\" " + port + " \"" + root + "\"") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // Both output streams are read in the background, so the child's pipes never fill and
            // block it.
            _process.BeginErrorReadLine(); _process.BeginOutputReadLine();
            // Waits up to 10 s for the port to accept a TCP connection before the constructor
            // returns.
            Wait.Until(() => { try { using (new System.Net.Sockets.TcpClient("127.0.0.1", port)) { return true; } } catch (Exception) { return false; } }, 10000);
        }

        /// <summary>
        /// Errors are ignored, which covers a process that has already exited.
        /// </summary>
        public void Dispose() { try { _process.Kill(); } catch (Exception) { } }
    }
}
