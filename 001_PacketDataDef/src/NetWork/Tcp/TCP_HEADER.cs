using System;
using System.Runtime.InteropServices;

namespace NetWork.Tcp
{
    /// <summary>
    /// Frame header in front of each compressed payload. VerAndSize holds the version in its top
    /// 8 bits and the frame size (header included) in its low 24 bits; Crc is the CRC16 of the
    /// compressed payload; Seq counts the frames of one connection from 1.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct TCP_HEADER
    {
        public uint VerAndSize;
        public ushort Crc;
        public ushort Protocol;
        public uint Seq;

        public byte Ver
        {
            get { return (byte)(VerAndSize >> 24); }
            set { VerAndSize = (VerAndSize & 0x00FFFFFFu) | ((uint)value << 24); }
        }

        public uint Size
        {
            get { return VerAndSize & 0x00FFFFFFu; }
            set { VerAndSize = (VerAndSize & 0xFF000000u) | (value & 0x00FFFFFFu); }
        }
    }
}
