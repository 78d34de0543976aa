/*
 * Sequential record packed to 4 bytes with a 66-byte inline UTF-16 name at offsets 18 to 83; it
 * totals 108 bytes.
 */
using System.Runtime.InteropServices;
using System;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILDMEMBER_INFO
    {
        public ulong UserIdx;

        public ulong Idx;

        public ushort Position;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;

        public ushort Class;

        public ushort Race;

        public byte Gender;

        public ushort Lev;

        public int Contrib;

        public ushort Language;

        /// <summary>
        /// Language ends at offset 98, so padding moves this field to 100.
        /// </summary>
        public uint GearScore;

        public uint LastConnect;
    }
}
