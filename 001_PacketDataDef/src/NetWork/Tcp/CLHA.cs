using System;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace Compression
{
    /// <summary>
    /// Compresses each frame's payload. Output: a 4-byte little-endian word whose low 31 bits are
    /// the original size and whose top bit marks a stored (not compressed) body, then the body:
    /// raw deflate (SharpZipLib) when that is shorter than the input, else the input as it is. So
    /// the output never exceeds the input plus 4 bytes.
    /// </summary>
    public static class CLHA
    {
        private const int HEAD_SIZE = 4;
        private const uint STORED = 0x80000000u;

        /// <summary>
        /// Writes into Dest from DestOffset; DestLen gives the room on entry and the bytes written
        /// on return. False when the room is too small.
        /// </summary>
        public static bool Compress(byte[] Src, int SrcLen, byte[] Dest, int DestOffset, ref int DestLen)
        {
            byte[] packed = new byte[SrcLen];
            int packedLen = 0;
            Deflater deflater = new Deflater(Deflater.DEFAULT_COMPRESSION, true);
            deflater.SetInput(Src, 0, SrcLen);
            deflater.Finish();
            while (!deflater.IsFinished && packedLen < packed.Length)
                packedLen += deflater.Deflate(packed, packedLen, packed.Length - packedLen);

            bool stored = !deflater.IsFinished || packedLen >= SrcLen;
            int bodyLen = stored ? SrcLen : packedLen;
            if (DestLen < HEAD_SIZE + bodyLen || Dest.Length < DestOffset + HEAD_SIZE + bodyLen)
                return false;

            uint head = (uint)SrcLen | (stored ? STORED : 0u);
            Dest[DestOffset] = (byte)head;
            Dest[DestOffset + 1] = (byte)(head >> 8);
            Dest[DestOffset + 2] = (byte)(head >> 16);
            Dest[DestOffset + 3] = (byte)(head >> 24);
            Buffer.BlockCopy(stored ? Src : packed, 0, Dest, DestOffset + HEAD_SIZE, bodyLen);
            DestLen = HEAD_SIZE + bodyLen;
            return true;
        }

        /// <summary>
        /// Sets DestLen to the original size; fills Dest and returns true when Dest can hold it,
        /// else returns false (so a first call with any buffer learns the size).
        /// </summary>
        public static bool Uncompress(byte[] Src, int SrcLen, byte[] Dest, ref int DestLen)
        {
            if (SrcLen < HEAD_SIZE)
                return false;

            uint head = (uint)(Src[0] | (Src[1] << 8) | (Src[2] << 16) | (Src[3] << 24));
            int size = (int)(head & ~STORED);
            DestLen = size;
            if (Dest == null || Dest.Length < size)
                return false;

            if ((head & STORED) != 0)
            {
                if (SrcLen - HEAD_SIZE != size)
                    return false;
                Buffer.BlockCopy(Src, HEAD_SIZE, Dest, 0, size);
                return true;
            }

            Inflater inflater = new Inflater(true);
            inflater.SetInput(Src, HEAD_SIZE, SrcLen - HEAD_SIZE);
            int done = 0;
            while (done < size)
            {
                int count = inflater.Inflate(Dest, done, size - done);
                if (count <= 0)
                    break;
                done += count;
            }
            return done == size;
        }
    }
}
