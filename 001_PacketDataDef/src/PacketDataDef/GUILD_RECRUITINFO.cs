/*
 * Recruit settings of 66 bytes: JoinState, one padding byte, LimitLev, then a 31-character UTF-16
 * message of 62 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILD_RECRUITINFO
    {
        public byte JoinState;
        public ushort LimitLev;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string RecruitMsg;
    }
}
