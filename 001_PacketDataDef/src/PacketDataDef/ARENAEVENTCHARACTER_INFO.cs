/*
 * Fixed-size binary record laid out in declaration order with at most 4-byte alignment and inline
 * UTF-16 strings, 92 bytes in all.
 */
using System.Runtime.InteropServices;
using System;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct ARENAEVENTCHARACTER_INFO
    {
        public ulong Idx;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;

        public byte Gender;

        public byte Country;

        public ushort Class;

        public ushort Race;

        /// <summary>
        /// Lev ends at offset 82, so two padding bytes put GearScore at 84.
        /// </summary>
        public ushort Lev;

        public uint GearScore;

        public uint Rank;
    }
}
