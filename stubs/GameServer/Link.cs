// The stand-in game server: one client connection, framed as the client's NetWork.Tcp.CSocket frames
// (TCP_HEADER with version, size, CRC16 of the compressed payload and a sequence number counted from
// 1 in each direction; payload compressed with Compression.CLHA), using the Game assembly's classes.
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using NetWork.Tcp;

namespace GameServer
{
    public class Link
    {
        private static int s_NextId;

        private readonly Socket m_Sock;
        private readonly CBuffer m_Recv = new CBuffer(CTcp.SOCKET_BUFF_SIZE * 2);
        private readonly CBuffer m_Send = new CBuffer(CTcp.SOCKET_BUFF_SIZE);
        private readonly object m_SendLock = new object();

        public readonly int Id = Interlocked.Increment(ref s_NextId);
        public readonly Channel Channel;        // null on the entry server
        public Account Account;                 // set by the server-info or login request
        public Character Hero;                  // set by the character-info request

        public Action<Link, byte[], int> OnPacket;

        public Link(Socket Sock, Channel Channel)
        {
            m_Sock = Sock;
            this.Channel = Channel;
        }

        public string Name
        {
            get { return (Channel == null ? "entry" : "ch" + Channel.Idx) + "#" + Id; }
        }

        /// <summary>
        /// Reads frames until the client closes or a frame fails the checks of the client's receive
        /// path (version, size, CRC, sequence, decompression); then closes.
        /// </summary>
        public void Run()
        {
            try
            {
                while (true)
                {
                    m_Recv.Expand(CTcp.SOCKET_BUFF_SIZE);
                    int num = m_Sock.Receive(m_Recv.Buff, m_Recv.Offset, CTcp.SOCKET_BUFF_SIZE, SocketFlags.None);
                    if (num <= 0)
                        break;
                    m_Recv.Offset += num;
                    if (!ParseFrames())
                        break;
                }
            }
            catch (SocketException ex)
            {
                Log.Write(Name, "socket: " + ex.Message);
            }
            catch (ObjectDisposedException)
            {
            }
            Close();
        }

        private bool ParseFrames()
        {
            int headSize = Marshal.SizeOf(typeof(TCP_HEADER));
            while (m_Recv.Offset >= headSize)
            {
                TCP_HEADER head = CPacket.BytesToStruct<TCP_HEADER>(m_Recv.Buff);
                if (head.Ver != CPacket.TCP_PACKET_HEADER_VER)
                    return Fail("version " + head.Ver);
                if (m_Recv.Offset < head.Size)
                    return true;
                if (head.Size <= headSize || head.Size > m_Recv.BuffSize)
                    return Fail("size " + head.Size);

                int size = (int)head.Size - headSize;
                byte[] data = new byte[size];
                Buffer.BlockCopy(m_Recv.Buff, headSize, data, 0, size);
                m_Recv.Offset -= (int)head.Size;
                Buffer.BlockCopy(m_Recv.Buff, (int)head.Size, m_Recv.Buff, 0, m_Recv.Offset);

                if (head.Crc != Encryption.CCRC.CRC16(data, size))
                    return Fail("crc");
                if (head.Seq != (uint)m_Recv.AddSeq())
                    return Fail("sequence " + head.Seq);

                // As CNetworkManager.OnRecv: the first call learns the size, the second fills.
                int len = 0;
                Compression.CLHA.Uncompress(data, size, null, ref len);
                byte[] packet = new byte[len];
                if (!Compression.CLHA.Uncompress(data, size, packet, ref len))
                    return Fail("uncompress");

                OnPacket(this, packet, len);
            }
            return true;
        }

        private bool Fail(string What)
        {
            Log.Write(Name, "bad frame (" + What + "), closing");
            return false;
        }

        public void Send(CPacketWriter Writer)
        {
            Send(Writer.Buff, Writer.Size);
        }

        /// <summary>
        /// Frames Data as CSocket.Send does: compressed payload after the header, then the header
        /// with CRC, sequence, version and size.
        /// </summary>
        public void Send(byte[] Data, int DataSize)
        {
            lock (m_SendLock)
            {
                int headSize = Marshal.SizeOf(typeof(TCP_HEADER));
                int bodySize = DataSize + 4;
                m_Send.Offset = 0;
                m_Send.Expand(headSize + bodySize);
                if (!Compression.CLHA.Compress(Data, DataSize, m_Send.Buff, headSize, ref bodySize))
                {
                    Log.Write(Name, "compress failed");
                    return;
                }
                TCP_HEADER head;
                head.VerAndSize = 0u;
                head.Crc = Encryption.CCRC.CRC16(m_Send.Buff, headSize, bodySize);
                head.Protocol = 0;
                head.Seq = (uint)m_Send.AddSeq();
                head.Ver = CPacket.TCP_PACKET_HEADER_VER;
                head.Size = (uint)(headSize + bodySize);
                Buffer.BlockCopy(CPacket.PacketToBytes(head), 0, m_Send.Buff, 0, headSize);
                try
                {
                    m_Sock.Send(m_Send.Buff, 0, headSize + bodySize, SocketFlags.None);
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                {
                    Log.Write(Name, "send: " + ex.Message);
                }
            }
        }

        public void Close()
        {
            try
            {
                m_Sock.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            m_Sock.Close();
        }
    }

    public static class Log
    {
        public static void Write(string Who, string Text)
        {
            Console.WriteLine("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, Who, Text);
        }
    }
}
