/*
 * Sequential record packed to 4 bytes with two inline UTF-16 strings, 264 bytes in all.
 */
using System.Runtime.InteropServices;
using System;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILDINFO
    {
        public uint Ranking;

        public ulong Idx;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string szGuildName;

        public uint Exp;

        public int ContribPoint;

        public byte JoinState;

        public ushort LimitLev;

        /// <summary>
        /// The 101 units take 202 bytes at offsets 60 to 261 and hold at most 100 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string szNotice;
    }
}
