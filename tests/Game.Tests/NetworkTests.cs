using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using Xunit;

/// <summary>
/// The client's network manager (CNetworkManager over NetWork.Tcp.CSocket) on sockets on 127.0.0.1: what
/// its Send frames passes its own receive checks, and what they refuse closes the connection.
/// </summary>
public class NetworkTests
{
    private static readonly int HeadSize = Marshal.SizeOf(typeof(TCP_HEADER));

    /// <summary>
    /// Takes the packets that the manager hands Global.RecvParser until one with Cmd comes (15 s at most);
    /// returns the commands taken, Last the last packet. The close notice of a socket that Reconnect (or an
    /// earlier test) closed may come at any time, so it is passed over.
    /// </summary>
    private static List<EPAKCETCMD> Until(EPAKCETCMD Cmd, out CBuffer Last)
    {
        List<EPAKCETCMD> Cmds = new List<EPAKCETCMD>();
        Last = null;
        DateTime End = DateTime.UtcNow.AddSeconds(15);
        while (DateTime.UtcNow < End && (Cmds.Count == 0 || Cmds[Cmds.Count - 1] != Cmd))
        {
            lock (Global.RecvParser.m_PacketQueue)
            {
                if (Global.RecvParser.m_PacketQueue.Count > 0)
                {
                    CBuffer Packet = Global.RecvParser.m_PacketQueue.Dequeue();
                    EPAKCETCMD Got = (EPAKCETCMD)CPacket.BytesToStruct<PACKET_HEADER>(Packet.Buff).Cmd;
                    if (Got != EPAKCETCMD.PING_SVR_CLOSE || Cmd == EPAKCETCMD.PING_SVR_CLOSE)
                    {
                        Last = Packet;
                        Cmds.Add(Got);
                    }
                    continue;
                }
            }
            Thread.Sleep(5);
        }
        return Cmds;
    }

    private static List<EPAKCETCMD> Until(EPAKCETCMD Cmd)
    {
        CBuffer Last;
        return Until(Cmd, out Last);
    }

    /// <summary>As the game connects: Connect, then the manager's Update after its delay starts the socket.</summary>
    private static void Connect(CNetworkManager Net, ushort Port)
    {
        Net.Connect(Port, "127.0.0.1");
        Net.Update(1000);
    }

    private static byte[] ReadN(Socket Sock, int Count)
    {
        byte[] Data = new byte[Count];
        for (int Got = 0; Got < Count; )
        {
            int n = Sock.Receive(Data, Got, Count - Got, SocketFlags.None);
            Assert.True(n > 0, "peer closed");
            Got += n;
        }
        return Data;
    }

    /// <summary>Reads one whole frame (header and payload) as the client sent it.</summary>
    private static byte[] ReadFrame(Socket Sock)
    {
        byte[] Head = ReadN(Sock, HeadSize);
        int Size = (int)CPacket.BytesToStruct<TCP_HEADER>(Head).Size;
        byte[] Frame = new byte[Size];
        Buffer.BlockCopy(Head, 0, Frame, 0, HeadSize);
        Buffer.BlockCopy(ReadN(Sock, Size - HeadSize), 0, Frame, HeadSize, Size - HeadSize);
        return Frame;
    }

    private static Socket Accept(TcpListener Peer)
    {
        Assert.True(Peer.Server.Poll(5000000, SelectMode.SelectRead), "no connection");
        Socket Sock = Peer.AcceptSocket();
        Sock.ReceiveTimeout = 5000;
        return Sock;
    }

    /// <summary>
    /// A peer on 127.0.0.1 sends the client's own frames back: an intact frame passes version, size, CRC
    /// and sequence and reaches the parser decompressed, as the request that was sent; the same frame
    /// again (a repeated sequence) closes; on another connection, a frame with the right sequence and
    /// payload but another CRC closes.
    /// </summary>
    [Fact]
    public void OwnFramesComeBackThroughTheReceiveChecks_AndBadOnesClose()
    {
        TcpListener Peer = new TcpListener(IPAddress.Loopback, 0);
        Peer.Start();
        ushort Port = (ushort)((IPEndPoint)Peer.LocalEndpoint).Port;
        Global.RecvParser.ClearPacket();
        try
        {
            CNetworkManager Net = new CNetworkManager();
            Connect(Net, Port);
            Socket Sock = Accept(Peer);
            Assert.Equal(new[] { EPAKCETCMD.PING_SVR_CONNECT }, Until(EPAKCETCMD.PING_SVR_CONNECT));
            Net.ClearNetLock(false);        // as CRecvParser.OnConnect does

            Assert.True(Net.ReqServerInfo(EACCOUNT_TYPE.ACCOUNT_GUEST, "guest-1"));
            byte[] Frame = ReadFrame(Sock);
            Sock.Send(Frame);
            CBuffer Got;
            Assert.Equal(new[] { EPAKCETCMD.REQ_SERVERINFO }, Until(EPAKCETCMD.REQ_SERVERINFO, out Got));
            REQ_SERVERINFO Req = new CPacketReader(Got.Buff, Got.BuffSize).Read<REQ_SERVERINFO>();
            Assert.Equal((ushort)EACCOUNT_TYPE.ACCOUNT_GUEST, Req.SId);
            Assert.Equal("guest-1", Req.szUId);
            Assert.Equal(Net.GetPwd("guest-1"), Req.szPwd);

            Sock.Send(Frame);
            Assert.Equal(new[] { EPAKCETCMD.PING_SVR_CLOSE }, Until(EPAKCETCMD.PING_SVR_CLOSE));
            Assert.False(Net.IsConnected);
            Sock.Close();

            Net = new CNetworkManager();
            Connect(Net, Port);
            Sock = Accept(Peer);
            Assert.Equal(new[] { EPAKCETCMD.PING_SVR_CONNECT }, Until(EPAKCETCMD.PING_SVR_CONNECT));
            Net.ClearNetLock(false);
            Assert.True(Net.ReqServerInfo(EACCOUNT_TYPE.ACCOUNT_GUEST, "guest-2"));
            Assert.True(Net.ReqServerInfo(EACCOUNT_TYPE.ACCOUNT_GUEST, "guest-3"));
            byte[] First = ReadFrame(Sock), Second = ReadFrame(Sock);
            Second[(int)Marshal.OffsetOf(typeof(TCP_HEADER), "Crc")] ^= 0x5A;
            Sock.Send(First);
            Assert.Equal(new[] { EPAKCETCMD.REQ_SERVERINFO }, Until(EPAKCETCMD.REQ_SERVERINFO, out Got));
            Assert.Equal("guest-2", new CPacketReader(Got.Buff, Got.BuffSize).Read<REQ_SERVERINFO>().szUId);
            Sock.Send(Second);
            Assert.Equal(new[] { EPAKCETCMD.PING_SVR_CLOSE }, Until(EPAKCETCMD.PING_SVR_CLOSE));
            Assert.False(Net.IsConnected);
            Sock.Close();
        }
        finally
        {
            Peer.Stop();
            Global.RecvParser.ClearPacket();
        }
    }

    /// <summary>
    /// Server and channel on the network: against the stand-in server, the entry server's
    /// SYN_CONNECT, the server list (ANS_SERVERINFO with the groups, names as Base64 of UTF-16), entering a
    /// group (ANS_ENTERSERVER with a channel), moving there with Reconnect as CRecvParser.AnsEnterServer
    /// does, the channel list, and changing channel with Reconnect again.
    /// </summary>
    [Fact]
    public void ServerListEnterServerAndChangeChannel_AgainstTheStandInServer()
    {
        ushort Port;
        GameServer.Host Server = InField.StartHost(out Port);
        CNetworkManager Net = new CNetworkManager();
        Global.RecvParser.ClearPacket();
        try
        {
            CBuffer Got;
            Connect(Net, Port);
            Assert.Equal(new[] { EPAKCETCMD.PING_SVR_CONNECT, EPAKCETCMD.SYN_CONNECT }, Until(EPAKCETCMD.SYN_CONNECT, out Got));
            Assert.Equal((int)ESERVER_TYPE.SERVER_TYPE_ENTRY, CPacket.BytesToStruct<SYN_CONNECT>(Got.Buff).ServerType);
            Net.ClearNetLock(false);

            Assert.True(Net.ReqServerInfo(EACCOUNT_TYPE.ACCOUNT_GUEST, "guest-4"));
            Assert.Equal(EPAKCETCMD.ANS_SERVERINFO, Until(EPAKCETCMD.ANS_SERVERINFO, out Got)[0]);
            CPacketReader Reader = new CPacketReader(Got.Buff, Got.BuffSize);
            ANS_SERVERINFO Info = Reader.Read<ANS_SERVERINFO>();
            Assert.Equal(0, Info.Header.Rtn);
            Assert.Equal(GameServer.Host.GroupCount, (int)Info.ServerNum);
            SERVERGROUP_INFO Group = Reader.Read<SERVERGROUP_INFO>();
            Assert.Equal("Server 1", Encoding.Unicode.GetString(Convert.FromBase64String(Group.szName)));
            Group = Reader.Read<SERVERGROUP_INFO>();

            Assert.True(Net.ReqEnterServer(Group.GrpId));
            Assert.Equal(new[] { EPAKCETCMD.ANS_ENTERSERVER }, Until(EPAKCETCMD.ANS_ENTERSERVER, out Got));
            ANS_ENTERSERVER Enter = CPacket.BytesToStruct<ANS_ENTERSERVER>(Got.Buff);
            Assert.Equal(0, Enter.Header.Rtn);

            Assert.True(Net.Reconnect(Enter.ServerInfo.Port, Enter.ServerInfo.szIp));
            Net.Update(1000);
            Assert.Equal(new[] { EPAKCETCMD.PING_SVR_CONNECT, EPAKCETCMD.SYN_CONNECT }, Until(EPAKCETCMD.SYN_CONNECT, out Got));
            Assert.Equal((int)ESERVER_TYPE.SERVER_TYPE_SESSION, CPacket.BytesToStruct<SYN_CONNECT>(Got.Buff).ServerType);
            Net.ClearNetLock(false);

            Assert.True(Net.ReqServerInfoList());
            List<EPAKCETCMD> Cmds = Until(EPAKCETCMD.ANS_SERVERINFOLIST, out Got);
            Assert.Equal(EPAKCETCMD.ANS_SERVERINFOLIST, Cmds[Cmds.Count - 1]);
            Reader = new CPacketReader(Got.Buff, Got.BuffSize);
            Assert.Equal(GameServer.Host.ChannelCount, (int)Reader.Read<ANS_SERVERINFOLIST>().ServerNum);
            Assert.Equal(Enter.ServerInfo.Port, Reader.Read<SERVER_INFO>().Port);
            SERVER_INFO Other = Reader.Read<SERVER_INFO>();

            Assert.True(Net.Reconnect(Other.Port, Other.szIp));
            Net.Update(1000);
            Assert.Equal(new[] { EPAKCETCMD.PING_SVR_CONNECT, EPAKCETCMD.SYN_CONNECT }, Until(EPAKCETCMD.SYN_CONNECT, out Got));
            Assert.Equal((int)ESERVER_TYPE.SERVER_TYPE_SESSION, CPacket.BytesToStruct<SYN_CONNECT>(Got.Buff).ServerType);
        }
        finally
        {
            Net.Disconnect();
            Server.Dispose();
            Global.RecvParser.ClearPacket();
        }
    }
}
