// Stand-in for the remote tasks service, a server of the product that commands other machines and
// is not part of this back end. It hosts the four service contracts on net.tcp on localhost and
// keeps what it is sent in memory and in a data folder, so that the connectors can be run against it.
using System;
using System.Threading;

namespace Braranex.Stubs.RemoteTasksService
{
    public static class Program
    {
        /// <summary>
        /// RemoteTasksService.exe EXTERNAL_PORT INTERNAL_PORT USERNAME PASSWORD DATA_DIR: serves until Enter.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 5)
            {
                Console.Error.WriteLine("usage: RemoteTasksService.exe EXTERNAL_PORT INTERNAL_PORT USERNAME PASSWORD DATA_DIR");
                return 2;
            }

            var host = RemoteTasksService.Open(int.Parse(args[0]), int.Parse(args[1]), args[2], args[3], args[4]);
            Console.WriteLine("listening on net.tcp://localhost:{0}/ (art.external/v1, art.external_streamed/v1) and net.tcp://localhost:{1}/ (art.internal/v1, art.internal_streamed/v1)", args[0], args[1]);

            // Without a console (stdin at its end), it serves until it is killed.
            if (Console.ReadLine() == null) { Thread.Sleep(Timeout.Infinite); }
            // Its listeners' threads end with the process.
            Environment.Exit(0);
            return 0;
        }
    }
}
