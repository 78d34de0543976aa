/*
 * Runs an asynchronous TCP client. Connect starts BeginConnect; ConnectComplete reports the result
 * through OnConnect and, on success, starts a receive loop. Each RecvComplete takes whole framed
 * packets out of m_Recv, checks their header, CRC and sequence, and passes each payload to OnRecv
 * before posting the next receive. Send compresses a payload into m_Send behind a header, and
 * SendComplete removes sent bytes and posts again until the buffer is empty. Failures lead to
 * Close, which closes the socket, clears both buffers and calls OnClose. Every callback carries
 * its socket as state and is ignored if that socket is no longer the current open one.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace NetWork.Tcp
{
    public class CSocket
    {
        protected ushort m_Port;

        protected System.Net.Sockets.Socket m_Sock;

        protected string m_Ip = "127.0.0.1";

        protected AddressFamily m_Family = AddressFamily.InterNetwork;

        /// <summary>
        /// Guards m_Sock in Connect, Close and IsConnected. The send buffer has its own lock, taken
        /// on the buffer object itself.
        /// </summary>
        protected object m_SockLock = new object();

        /// <summary>
        /// Holds framed, compressed packets that are waiting to be sent. Offset is the number of
        /// pending bytes, counted from index 0.
        /// </summary>
        protected CBuffer m_Send = new CBuffer(CTcp.SOCKET_BUFF_SIZE);

        /// <summary>
        /// Holds received bytes that are not yet consumed, starting at index 0. Offset is the
        /// count, and it can hold a partial packet plus one full read.
        /// </summary>
        protected CBuffer m_Recv = new CBuffer(CTcp.SOCKET_BUFF_SIZE * 2);

        protected string m_LastError = string.Empty;

        public ushort Port
        {
            get
            {
                return this.m_Port;
            }
        }

        public string Ip
        {
            get
            {
                return this.m_Ip;
            }
        }

        public string LastError
        {
            get
            {
                return this.m_LastError;
            }
        }

        public bool IsConnected
        {
            get
            {
                object sockLock = this.m_SockLock;
                bool result;
                lock (sockLock)
                {
                    // A socket whose handle is closed is treated as closed even if the object
                    // still exists.
                    if (this.m_Sock != null && !this.m_Sock.SafeHandle.IsClosed)
                    {
                        result = this.m_Sock.Connected;
                        return result;
                    }
                }
                result = false;
                return result;
            }
        }

        /// <summary>
        /// Called once per checked packet, with the payload at the start of the buffer. Returning
        /// false closes the connection.
        /// </summary>
        protected virtual bool OnRecv(byte[] Data, int DataSize)
        {
            return true;
        }

        /// <summary>
        /// Receives the byte count of each completed send, 0 on error. Returning false stops
        /// further sends and closes.
        /// </summary>
        protected virtual bool OnSend(int DataSize)
        {
            return true;
        }

        protected virtual void OnConnect(bool bConnected)
        {
        }

        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// Applies only to an open socket; a second call returns early, so buffers are cleared and
        /// OnClose runs once per open socket.
        /// </summary>
        public virtual void Close()
        {
            object sockLock = this.m_SockLock;
            lock (sockLock)
            {
                if (this.m_Sock != null && !this.m_Sock.SafeHandle.IsClosed)
                {
                    try
                    {
                        // A linger of zero makes the following Close reset the connection at once
                        // instead of waiting to send queued data.
                        this.m_Sock.LingerState = new LingerOption(true, 0);
                        this.m_Sock.Shutdown(SocketShutdown.Send);
                    }
                    catch (SocketException ex)
                    {
                        this.m_LastError = ex.Message;
                    }
                    finally
                    {
                        // The socket is closed in finally, so an error during shutdown is recorded
                        // but never leaves the socket open.
                        this.m_Sock.Close();
                    }
                }
                else
                {
                    return;
                }
            }
            object send = this.m_Send;
            // Uses the same lock as Send and SendComplete, so the send buffer is not cleared while
            // a packet is being appended or drained.
            lock (send)
            {
                this.m_Send.Clear();
            }
            this.m_Recv.Clear();
            this.OnClose();
        }

        /// <summary>
        /// A true result means only that the connect attempt started. The outcome arrives later
        /// through OnConnect.
        /// </summary>
        public virtual bool Connect(ushort Port, string Ip)
        {
            try
            {
                object sockLock = this.m_SockLock;
                lock (sockLock)
                {
                    this.m_Port = Port;
                    this.m_Ip = Ip;
                    IPEndPoint iPEndPoint = new IPEndPoint(IPAddress.Parse(this.m_Ip), (int)this.m_Port);
                    // The address family comes from the parsed address, so an IPv6 address gets an
                    // IPv6 socket.
                    this.m_Family = iPEndPoint.AddressFamily;
                    // An open socket is reused; a closed one is replaced by a new socket.
                    if (this.m_Sock == null || this.m_Sock.SafeHandle.IsClosed)
                    {
                        if (this.m_Sock != null)
                        {
                            this.m_Sock = null;
                        }
                        this.m_Sock = new System.Net.Sockets.Socket(this.m_Family, SocketType.Stream, ProtocolType.Tcp);
                    }
                    // The socket is passed as state so callbacks from a socket that has since been
                    // closed or replaced can be recognised and ignored.
                    this.m_Sock.BeginConnect(iPEndPoint, new AsyncCallback(this.ConnectComplete), this.m_Sock);
                }
            }
            catch (SocketException ex)
            {
                this.m_LastError = ex.Message;
                this.Close();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Success starts the receive loop. Failure, including a SocketException from EndConnect,
        /// closes the socket after OnConnect(false).
        /// </summary>
        private void ConnectComplete(IAsyncResult ar)
        {
            bool flag;
            try
            {
                // Callback belongs to a closed or older socket; it is dropped without touching the
                // current connection.
                if (ar.AsyncState != this.m_Sock || this.m_Sock.SafeHandle.IsClosed)
                {
                    return;
                }
                this.m_Sock.EndConnect(ar);
                flag = this.m_Sock.Connected;
            }
            catch (SocketException ex)
            {
                this.m_LastError = ex.Message;
                flag = false;
            }
            this.OnConnect(flag);
            if (flag)
            {
                this.RecvPost();
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Expand gets the same SOCKET_BUFF_SIZE that BeginReceive may write at Offset, so incoming
        /// bytes are appended after any partial packet still in the buffer.
        /// </summary>
        protected void RecvPost()
        {
            try
            {
                this.m_Recv.Expand(CTcp.SOCKET_BUFF_SIZE);
                this.m_Sock.BeginReceive(this.m_Recv.Buff, this.m_Recv.Offset, CTcp.SOCKET_BUFF_SIZE, SocketFlags.None, new AsyncCallback(this.RecvComplete), this.m_Sock);
            }
            catch (SocketException ex)
            {
                this.m_LastError = ex.Message;
            }
        }

        private void RecvComplete(IAsyncResult ar)
        {
            int num = 0;
            try
            {
                // A callback from a closed or replaced socket returns here, so it neither closes
                // nor reposts on the current connection.
                if (ar.AsyncState != this.m_Sock || this.m_Sock.SafeHandle.IsClosed)
                {
                    return;
                }
                num = this.m_Sock.EndReceive(ar);
            }
            catch (SocketException ex)
            {
                this.m_LastError = ex.Message;
            }
            catch (ObjectDisposedException ex)
            {
                this.m_LastError = ex.Message;
                return;
            }
            // Zero bytes means the peer closed, and a SocketException leaves num at 0, so both
            // paths close the socket.
            if (num > 0)
            {
                bool flag = true;
                this.m_Recv.Offset += num;
                // Each packet is a TCP_HEADER followed by a payload. Header.Size counts both
                // parts.
                int num2 = Marshal.SizeOf(typeof(TCP_HEADER));
                do
                {
                    int offset = this.m_Recv.Offset;
                    // Fewer buffered bytes than a header means the packet is incomplete, so the
                    // loop waits for the next receive with the connection still good.
                    if (offset < num2)
                    {
                        break;
                    }
                    TCP_HEADER tCP_HEADER = CPacket.BytesToStruct<TCP_HEADER>(this.m_Recv.Buff);
                    if (tCP_HEADER.Ver != CPacket.TCP_PACKET_HEADER_VER)
                    {
                        flag = false;
                    }
                    else if (offset < (long)((ulong)tCP_HEADER.Size))
                    {
                        break;
                    }
                    else if ((long)((ulong)tCP_HEADER.Size) <= (long)num2 || (long)((ulong)tCP_HEADER.Size) > (long)this.m_Recv.BuffSize)
                    {
                        flag = false;
                    }
                    else
                    {
                        // The header is removed by shifting everything down, so the payload now
                        // starts at index 0. Example: a header of H bytes and Size = H + 100
                        // leaves a 100-byte payload at 0 to 99.
                        this.m_Recv.Offset -= num2;
                        Buffer.BlockCopy(this.m_Recv.Buff, num2, this.m_Recv.Buff, 0, this.m_Recv.Offset);
                        int size = (int)((long)((ulong)tCP_HEADER.Size) - (long)num2);
                        byte[] buff = this.m_Recv.Buff;
                        // The CRC covers only the payload, matching the value Send computes over
                        // the compressed bytes.
                        if ((int)tCP_HEADER.Crc != (int)Encryption.CCRC.CRC16(buff, size))
                        {
                            flag = false;
                        }
                        else
                        {
                            // The header sequence must equal the value AddSeq returns on the
                            // receive buffer. Any gap or reorder drops the connection.
                            if ((long)((ulong)tCP_HEADER.Seq) != (long)this.m_Recv.AddSeq())
                            {
                                flag = false;
                            }
                            else
                            {
                                // OnRecv receives the payload bytes as they arrived, with no
                                // decompression here.
                                flag = this.OnRecv(this.m_Recv.Buff, size);
                            }
                        }
                        // Removes the consumed payload and shifts any following packet to index 0
                        // for the next pass of the loop.
                        this.m_Recv.Offset -= size;
                        if (this.m_Recv.Offset > 0)
                        {
                            Buffer.BlockCopy(this.m_Recv.Buff, size, this.m_Recv.Buff, 0, this.m_Recv.Offset);
                        }
                        else if (this.m_Recv.Offset < 0)
                        {
                            flag = false;
                        }
                    }
                }
                while (flag);
                if (flag)
                {
                    this.RecvPost();
                }
                else
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Sends all pending bytes from the start of the send buffer. SendComplete removes what was
        /// actually sent.
        /// </summary>
        protected void SendPost()
        {
            try
            {
                this.m_Sock.BeginSend(this.m_Send.Buff, 0, this.m_Send.Offset, SocketFlags.None, new AsyncCallback(this.SendComplete), this.m_Sock);
            }
            catch (SocketException ex)
            {
                this.m_LastError = ex.Message;
            }
        }

        /// <summary>
        /// Appends a framed packet to the send buffer. Only a call that finds the buffer empty
        /// starts sending; otherwise the SendComplete already in flight picks the packet up.
        /// </summary>
        public virtual bool Send(byte[] Data, int DataSize)
        {
            if (!this.m_Sock.Connected)
            {
                return false;
            }
            bool flag = false;
            object send = this.m_Send;
            lock (send)
            {
                bool flag2 = false;
                if (this.m_Send.Offset == 0)
                {
                    flag2 = true;
                }
                int num = Marshal.SizeOf(typeof(TCP_HEADER));
                // Gives the compressor room for DataSize plus 4 bytes. The value goes in as a
                // capacity and comes back by ref as the compressed length.
                int num2 = DataSize + 4;
                this.m_Send.Expand(num2 + num);
                // The payload is compressed to just after the space kept for the header, and the
                // header is filled in once the compressed length is known.
                if (Compression.CLHA.Compress(Data, DataSize, this.m_Send.Buff, this.m_Send.Offset + num, ref num2))
                {
                    int num3 = num + num2;
                    TCP_HEADER tCP_HEADER;
                    // The combined field is cleared before Ver and Size are set on it.
                    tCP_HEADER.VerAndSize = 0u;
                    tCP_HEADER.Crc = Encryption.CCRC.CRC16(this.m_Send.Buff, this.m_Send.Offset + num, num2);
                    tCP_HEADER.Protocol = 0;
                    // Each packet takes the next sequence value from the send buffer, which the
                    // receiver checks against its own count.
                    tCP_HEADER.Seq = (uint)this.m_Send.AddSeq();
                    tCP_HEADER.Ver = CPacket.TCP_PACKET_HEADER_VER;
                    // Size counts the header plus the compressed payload, which is what the
                    // receiver reads as the full packet length.
                    tCP_HEADER.Size = (uint)num3;
                    Buffer.BlockCopy(CPacket.PacketToBytes<TCP_HEADER>(tCP_HEADER), 0, this.m_Send.Buff, this.m_Send.Offset, num);
                    this.m_Send.Offset += num3;
                    flag = true;
                    if (flag2)
                    {
                        this.SendPost();
                    }
                }
            }
            // A failed compression closes the connection and returns false.
            if (!flag)
            {
                this.Close();
            }
            return flag;
        }

        private void SendComplete(IAsyncResult ar)
        {
            int num = 0;
            try
            {
                if (ar.AsyncState != this.m_Sock || this.m_Sock.SafeHandle.IsClosed)
                {
                    return;
                }
                num = this.m_Sock.EndSend(ar);
            }
            catch (SocketException ex)
            {
                this.m_LastError = ex.Message;
            }
            // OnSend sees the byte count even on error, when it is 0.
            bool flag = this.OnSend(num);
            if (num > 0)
            {
                object send = this.m_Send;
                lock (send)
                {
                    // Sent bytes are removed from the front. Any rest is shifted down and sent by
                    // another post, but only while OnSend agrees.
                    this.m_Send.Offset -= num;
                    if (this.m_Send.Offset > 0)
                    {
                        Buffer.BlockCopy(this.m_Send.Buff, num, this.m_Send.Buff, 0, this.m_Send.Offset);
                        if (flag)
                        {
                            this.SendPost();
                        }
                    }
                    else if (this.m_Send.Offset < 0)
                    {
                        flag = false;
                    }
                }
            }
            else
            {
                // Zero bytes sent, including after a SocketException, ends the connection.
                flag = false;
            }
            if (!flag)
            {
                this.Close();
            }
        }
    }
}
