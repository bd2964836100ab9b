// Stand-in for the DM server: starts DmServer on a loopback prefix until Enter or the process ends.
using System;
using System.IO;
using System.Threading;

namespace DMServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: DMServer.exe <prefix, e.g. http://127.0.0.1:8089/dm/> <user> <password> [definitions.json]");
                return 2;
            }
            var definitions = args.Length > 3 ? args[3] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "definitions.json");
            using (var server = new DmServer(args[0], args[1], args[2], File.ReadAllText(definitions)))
            {
                server.Start();
                Console.WriteLine("DM server stand-in listening on " + args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
