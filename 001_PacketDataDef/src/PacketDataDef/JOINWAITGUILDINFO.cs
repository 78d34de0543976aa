/*
 * Guild Idx, a 34-byte UTF-16 name ending at 42, then MemberCnt, filling 44 bytes exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct JOINWAITGUILDINFO
    {
        public ulong Idx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string GuildName;
        public ushort MemberCnt;
    }
}
