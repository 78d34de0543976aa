/*
 * Sequential, 4-byte packed record with an inline UTF-16 name, 100 bytes in total.
 */
using System.Runtime.InteropServices;
using System;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CHARACTERRANKING
    {
        public uint Rank;

        public ulong Idx;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;

        public ushort Race;

        public ushort Class;

        public ushort Lev;

        public byte Gender;

        public byte Country;

        public uint GearScore;

        /// <summary>
        /// Pack = 4 puts this 8-byte value at offset 92, directly after GearScore at 88, with no
        /// padding out to 96.
        /// </summary>
        public long TotalExp;
    }

}
