/*
 * Sequential, 4-byte packed record; the guild name fills offsets 12 to 45, and the whole record is
 * 124 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode , Pack = 4)]
    public struct GUILDLIST
    {
        public uint Ranking;

        public ulong Idx;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string szGuildName;

        public uint Exp;

        public ushort MemberCnt;

        public byte JoinState;

        public ushort LimitLev;

        /// <summary>
        /// The 31 units take 62 bytes from offset 58 and hold up to 30 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string szRecruitMsg;

        public byte JoinWait;
    }
}
