// The stand-in game server: a console program that stands in for the game's servers on 127.0.0.1.
// Usage: GameServer [port]  — the entry server listens on the port (by default 10100, the port of the
// client's setting CGameManager.m_Addr "127.0.0.1:10100"); each server group's channels listen on the
// ports after it (Host). Runs until stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public const ushort DefaultPort = 10100;

        public static int Main(string[] args)
        {
            ushort port = DefaultPort;
            if (args.Length > 0 && !ushort.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer [port]");
                return 2;
            }
            using (new Host(port))
                Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
