// Stand-in of the game's server: the start line. Runs until killed.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int http = 9000, rank = 9001;
            for (int i = 0; i < args.Length; i += 2)
            {
                if (i + 1 < args.Length && args[i] == "--http") http = int.Parse(args[i + 1]);
                else if (i + 1 < args.Length && args[i] == "--rank") rank = int.Parse(args[i + 1]);
                else
                {
                    Console.Error.WriteLine("usage: GameServer [--http N] [--rank N]");
                    Environment.Exit(2);
                }
            }
            Server server = Server.Start(http, rank);
            Console.WriteLine("GameServer listening: http 127.0.0.1:" + server.HttpPort + ", rank 127.0.0.1:" + server.RankPort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
