/*
 * Sequential, 4-byte packed record with an inline UTF-16 name; Idx sits at offset 4 and the name
 * at 12 to 77, 96 bytes in all.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CHARACTERBATTLESCORERANKING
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
        /// <summary>
        /// Country ends at offset 86, so Kill starts at 88.
        /// </summary>
        public uint Kill;
        public ushort Death;
    }
}
