using System;

namespace NetWork.Tcp
{
    /// <summary>
    /// A growable byte buffer: Offset is the count of bytes held from index 0, BuffSize the
    /// capacity. The socket's send and receive buffers also count their frames with AddSeq.
    /// </summary>
    public class CBuffer
    {
        private byte[] m_Buff;

        private int m_Offset;

        private int m_Seq;

        public CBuffer(int Size)
        {
            m_Buff = new byte[Size];
        }

        public byte[] Buff
        {
            get { return m_Buff; }
        }

        public int Offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public int BuffSize
        {
            get { return m_Buff.Length; }
        }

        /// <summary>
        /// Makes room for Size more bytes after Offset, keeping the bytes already held.
        /// </summary>
        public void Expand(int Size)
        {
            int need = m_Offset + Size;
            if (need <= m_Buff.Length)
                return;

            int newSize = Math.Max(need, m_Buff.Length * 2);
            byte[] buff = new byte[newSize];
            Buffer.BlockCopy(m_Buff, 0, buff, 0, m_Offset);
            m_Buff = buff;
        }

        /// <summary>
        /// Empties the buffer and restarts the frame sequence, as a new connection does.
        /// </summary>
        public void Clear()
        {
            m_Offset = 0;
            m_Seq = 0;
        }

        /// <summary>
        /// Counts one more frame and returns its number: 1 for the first frame after Clear.
        /// </summary>
        public int AddSeq()
        {
            return ++m_Seq;
        }
    }
}
