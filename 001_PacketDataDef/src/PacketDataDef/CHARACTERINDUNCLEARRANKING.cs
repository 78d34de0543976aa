/*
 * Fixed record in declaration order, packed to 4 bytes, with the name stored inline as 33 UTF-16
 * units; the total size is 100 bytes.
 */
using System.Runtime.InteropServices;
using System;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CHARACTERINDUNCLEARRANKING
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

        public uint RunningTime;

        public ushort ClearRound;

        /// <summary>
        /// Two padding bytes follow ClearRound and place this field at offset 96.
        /// </summary>
        public uint ClearCount;
    }
}
