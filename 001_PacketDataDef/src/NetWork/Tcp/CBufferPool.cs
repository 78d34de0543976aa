using System;
using System.Collections.Generic;

namespace NetWork.Tcp
{
    /// <summary>
    /// Reuses the buffers that carry received packets from the socket thread to the parser.
    /// Alloc and Free may be called from different threads.
    /// </summary>
    public class CBufferPool
    {
        public static CBufferPool g_Instance = new CBufferPool();

        private Stack<CBuffer> m_Free = new Stack<CBuffer>();

        /// <summary>
        /// Returns an empty, zeroed buffer of at least Size bytes.
        /// </summary>
        public CBuffer Alloc(int Size)
        {
            CBuffer buff = null;
            lock (m_Free)
            {
                if (m_Free.Count > 0)
                    buff = m_Free.Pop();
            }

            if (buff == null)
                return new CBuffer(Size);

            buff.Clear();
            Array.Clear(buff.Buff, 0, buff.BuffSize);
            buff.Expand(Size);
            return buff;
        }

        public void Free(CBuffer Buff)
        {
            if (Buff == null)
                return;

            lock (m_Free)
            {
                m_Free.Push(Buff);
            }
        }
    }
}
