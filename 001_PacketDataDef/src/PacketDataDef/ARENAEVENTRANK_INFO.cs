/*
 * Sequential record with 4-byte packing and an inline UTF-16 name, 92 bytes in total; reordering
 * fields changes every later offset.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode , Pack = 4)]
    public struct ARENAEVENTRANK_INFO
    {
        public uint Rank;
        /// <summary>
        /// Pack = 4 places this 8-byte field at offset 4, right after Rank, instead of padding it
        /// to 8.
        /// </summary>
        public ulong Idx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public byte Gender;
        public byte Country;
        public ushort Class;
        public ushort Race;
        public uint GearScore;

        public uint Score;
    }
}
