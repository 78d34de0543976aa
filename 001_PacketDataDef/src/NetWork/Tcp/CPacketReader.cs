using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NetWork.Tcp
{
    /// <summary>
    /// Reads a packet's parts in order: its fixed struct, then the records and text that follow.
    /// Reading past Size gives zeros.
    /// </summary>
    public class CPacketReader
    {
        private byte[] m_Buff;
        private int m_Size;
        private int m_Pos;

        public CPacketReader(byte[] Buff, int Size)
        {
            m_Buff = Buff;
            m_Size = Math.Min(Size, Buff.Length);
        }

        public T Read<T>() where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            byte[] tmp = new byte[size];
            int count = Math.Min(size, Math.Max(0, m_Size - m_Pos));
            Buffer.BlockCopy(m_Buff, m_Pos, tmp, 0, count);
            m_Pos += size;
            return CPacket.BytesToStruct<T>(tmp);
        }

        /// <summary>
        /// Reads Length UTF-16 characters.
        /// </summary>
        public string ReadUnicode(int Length)
        {
            int bytes = Math.Min(Length * 2, Math.Max(0, m_Size - m_Pos));
            string text = Encoding.Unicode.GetString(m_Buff, m_Pos, bytes & ~1);
            m_Pos += Length * 2;
            return text;
        }
    }
}
