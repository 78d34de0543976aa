/*
 * Converts value types to and from flat byte arrays through a temporary unmanaged buffer, which is
 * always freed in a finally block. Sizes come from Marshal.SizeOf, so they follow each struct's
 * StructLayout, packing and fixed string lengths rather than its managed layout.
 */
using System;
using System.Runtime.InteropServices;

namespace NetWork.Tcp
{
    /// <summary>
    /// Converts packet structs to and from their marshalled bytes.
    /// </summary>
    public static class CPacket
    {
        public const byte TCP_PACKET_HEADER_VER = 1;

        public static byte[] PacketToBytes<T>(T Packet) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            byte[] data = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                // The buffer is freshly allocated, so there is no old content to release, hence
                // false.
                Marshal.StructureToPtr(Packet, ptr, false);
                Marshal.Copy(ptr, data, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return data;
        }

        public static T BytesToStruct<T>(byte[] Data) where T : struct
        {
            return BytesToStruct<T>(Data, 0);
        }

        /// <summary>
        /// Reads a T at Offset; bytes past the end of Data read as zero.
        /// </summary>
        public static T BytesToStruct<T>(byte[] Data, int Offset) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                byte[] tmp = new byte[size];
                // Clamps the copy: an Offset at or past the end copies nothing and yields a
                // default T, while a negative Offset makes BlockCopy throw.
                int count = Math.Min(size, Math.Max(0, Data.Length - Offset));
                Buffer.BlockCopy(Data, Offset, tmp, 0, count);
                Marshal.Copy(tmp, 0, ptr, size);
                return (T)Marshal.PtrToStructure(ptr, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }
    }
}
