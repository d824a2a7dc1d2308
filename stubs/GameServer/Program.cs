// Stand-in for the game's Photon server: console entry point; runs until killed (Ctrl+C, SIGTERM) or a "quit" line on stdin.
using System;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5055;
            var server = new GameServer();
            server.Start(port);
            Console.WriteLine("listening on 127.0.0.1:" + server.Port);

            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.Set();
            // End of stdin does not stop the server, so it also runs in the background with stdin closed.
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    if (line.Trim() == "quit")
                    {
                        stopped.Set();
                    }
                }
            }) { IsBackground = true }.Start();

            stopped.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
