// The stand-in game server: its listeners on 127.0.0.1 — the entry server on the given port and each
// channel on its own port after it — so that Program (or a test, in its own process) can start and stop it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public sealed class Host : IDisposable
    {
        public const int GroupCount = 2, ChannelCount = 2;

        public readonly State State;
        private readonly Server m_Server;
        private readonly List<TcpListener> m_Listeners = new List<TcpListener>();
        private readonly List<Link> m_Links = new List<Link>();

        public Host(ushort Port)
        {
            State = new State(Port, GroupCount, ChannelCount);
            m_Server = new Server(State);
            Listen(Port, null);
            foreach (Group group in State.Groups)
                foreach (Channel channel in group.Channels)
                    Listen(channel.Port, channel);
            Log.Write("server", "entry on " + State.Ip + ":" + Port + ", channels on " + (Port + 1) + "-" + (Port + GroupCount * ChannelCount));
        }

        private void Listen(ushort Port, Channel Channel)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(State.Ip), Port);
            listener.Start();
            m_Listeners.Add(listener);
            new Thread(() =>
            {
                while (true)
                {
                    Socket sock;
                    try
                    {
                        sock = listener.AcceptSocket();
                    }
                    catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
                    {
                        return;     // stopped
                    }
                    Link link = new Link(sock, Channel);
                    link.OnPacket = m_Server.OnPacket;
                    lock (m_Links)
                        m_Links.Add(link);
                    new Thread(() =>
                    {
                        m_Server.OnConnect(link);
                        link.Run();
                        m_Server.OnClose(link);
                        lock (m_Links)
                            m_Links.Remove(link);
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Stops listening and closes every connection.</summary>
        public void Dispose()
        {
            foreach (TcpListener listener in m_Listeners)
                listener.Stop();
            m_Server.StopTimers();
            lock (m_Links)
                foreach (Link link in m_Links.ToArray())
                    link.Close();
        }
    }
}
