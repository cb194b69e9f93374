// Stand-in for the remote tasks service, a server of the product that commands other machines and
// is not part of this back end. It hosts the four service contracts on net.tcp on localhost and
// keeps what it is sent in memory and in a data folder, so that the connectors can be run against it.
using System;
using System.Linq;
using System.Threading;

namespace Braranex.Stubs.RemoteTasksService
{
    public static class Program
    {
        /// <summary>
        /// RemoteTasksService.exe EXTERNAL_PORT EXTERNAL_STREAMING_PORT INTERNAL_PORT INTERNAL_STREAMING_PORT
        /// USERNAME PASSWORD DATA_DIR: serves until Enter.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 7)
            {
                Console.Error.WriteLine("usage: RemoteTasksService.exe EXTERNAL_PORT EXTERNAL_STREAMING_PORT INTERNAL_PORT INTERNAL_STREAMING_PORT USERNAME PASSWORD DATA_DIR");
                return 2;
            }

            var host = RemoteTasksService.Open(args.Take(4).Select(int.Parse).ToArray(), args[4], args[5], args[6]);
            foreach (var endpoint in host.Description.Endpoints) { Console.WriteLine("listening on " + endpoint.Address.Uri); }

            // Without a console (stdin at its end), it serves until it is killed.
            if (Console.ReadLine() == null) { Thread.Sleep(Timeout.Infinite); }
            host.Abort();
            return 0;
        }
    }
}
