// Stand-in for the game's server: starts GameServer on 127.0.0.1 at the port given (8080 if none)
// and serves until stopped.
using System;
using System.Threading;

namespace GameServer {
    public static class Program {
        public static void Main(string[] args) {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using (var server = new GameServer(port)) {
                server.Start();
                Console.WriteLine("game server stand-in on " + server.Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
