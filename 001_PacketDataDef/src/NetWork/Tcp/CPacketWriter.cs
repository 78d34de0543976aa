using System;
using System.Text;

namespace NetWork.Tcp
{
    /// <summary>
    /// Builds a packet from its fixed struct and the records or text that follow it. Buff may be
    /// longer than Size; Size is the count of bytes written.
    /// </summary>
    public class CPacketWriter
    {
        private CBuffer m_Buff = new CBuffer(256);

        public byte[] Buff
        {
            get { return m_Buff.Buff; }
        }

        public int Size
        {
            get { return m_Buff.Offset; }
        }

        public void Write<T>(T Value) where T : struct
        {
            WriteBytes(CPacket.PacketToBytes(Value));
        }

        /// <summary>
        /// Writes the text as UTF-16 characters, without a terminator.
        /// </summary>
        public void WriteString(string Text)
        {
            WriteBytes(Encoding.Unicode.GetBytes(Text ?? string.Empty));
        }

        private void WriteBytes(byte[] Data)
        {
            m_Buff.Expand(Data.Length);
            Buffer.BlockCopy(Data, 0, m_Buff.Buff, m_Buff.Offset, Data.Length);
            m_Buff.Offset += Data.Length;
        }
    }
}
