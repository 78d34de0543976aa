// The stand-in game server: a console program that stands in for the game's servers on 127.0.0.1.
// Usage: GameServer [port]  — the entry server listens on the port (by default 10100, the port of the
// client's setting CGameManager.m_Addr "127.0.0.1:10100"); each server group's channels listen on the
// ports after it. Runs until stopped.
using System;
using System.Net;
using System.Net.Sockets;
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

            State state = new State(port, 2, 2);
            Server server = new Server(state);

            Listen(server, port, null);
            foreach (Group group in state.Groups)
                foreach (Channel channel in group.Channels)
                    Listen(server, channel.Port, channel);

            Log.Write("server", "entry on " + State.Ip + ":" + port + ", channels on " + (port + 1) + "-" + (port + state.Groups.Count * state.Groups[0].Channels.Count));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static void Listen(Server Server, ushort Port, Channel Channel)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(State.Ip), Port);
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    Socket sock = listener.AcceptSocket();
                    Link link = new Link(sock, Channel);
                    link.OnPacket = Server.OnPacket;
                    new Thread(() =>
                    {
                        Server.OnConnect(link);
                        link.Run();
                        Server.OnClose(link);
                    }) { IsBackground = true }.Start();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
