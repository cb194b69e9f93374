// Part of the stand-in for the remote tasks service: see Program.cs.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Braranex.Stubs.RemoteTasksService
{
    /// <summary>
    /// Lets a service and its streaming service share the one port their clients are given, as on
    /// Windows: Mono's net.tcp listeners cannot share a port, so each listens on a private one, and
    /// this reads the address (the "via" record) a client's connection opens with and forwards the
    /// connection to the listener of that address.
    /// </summary>
    internal static class PortSharer
    {
        public static void Start(int publicPort, Func<string, int> privatePortOfAddress)
        {
            var listener = new TcpListener(IPAddress.Loopback, publicPort);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    // A thread of its own for each connection: it is held as long as the connection lives.
                    var client = listener.AcceptTcpClient();
                    new Thread(() => forward(client, privatePortOfAddress)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>A free port on this machine, for a private listener.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void forward(TcpClient client, Func<string, int> privatePortOfAddress)
        {
            try
            {
                var input = client.GetStream();
                var preamble = new MemoryStream();
                // version record (3 bytes), mode record (2 bytes), then the via record: its type,
                // its length as a 7-bit encoded integer and the address in UTF-8
                for (int i = 0; i < 6; i++) { preamble.WriteByte(readByte(input)); }
                int length = 0, shift = 0;
                byte b;
                do { b = readByte(input); preamble.WriteByte(b); length |= (b & 0x7F) << shift; shift += 7; } while ((b & 0x80) != 0);
                var address = new byte[length];
                for (int read = 0; read < length;) { int n = input.Read(address, read, length - read); if (n <= 0) { throw new EndOfStreamException(); } read += n; }
                preamble.Write(address, 0, length);

                var server = new TcpClient("127.0.0.1", privatePortOfAddress(Encoding.UTF8.GetString(address)));
                var output = server.GetStream();
                output.Write(preamble.ToArray(), 0, (int)preamble.Length);
                new Thread(() => pump(input, output, client, server)) { IsBackground = true }.Start();
                pump(output, input, client, server);
            }
            catch (Exception) { client.Close(); }
        }

        private static byte readByte(Stream stream)
        {
            int b = stream.ReadByte();
            if (b < 0) { throw new EndOfStreamException(); }
            return (byte)b;
        }

        private static void pump(Stream from, Stream to, TcpClient client, TcpClient server)
        {
            try { from.CopyTo(to); }
            catch (Exception) { }
            finally { client.Close(); server.Close(); }
        }
    }
}
