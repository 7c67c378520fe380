// Stand-in for the game's servers (not the real servers). Arguments: <game port> [<http port> <folder>].
using System;
using System.Threading;

namespace GameServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: Server <game port> [<http port> <folder>]");
                return 1;
            }
            var game = new GameServer(int.Parse(args[0]));
            Console.WriteLine("game server on 127.0.0.1:" + game.Port);
            if (args.Length >= 3)
                Console.WriteLine("update server on " + new UpdateServer(int.Parse(args[1]), args[2]).Url + " serving " + args[2]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
