/*
 * Rank entry: Rank, a 66-byte UTF-16 name ending at 70, two padding bytes, then Score, 76 bytes in
 * all.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct INDUNEVENTRANK_INFO
    {
        public uint Rank;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public uint Score;
    }
}
