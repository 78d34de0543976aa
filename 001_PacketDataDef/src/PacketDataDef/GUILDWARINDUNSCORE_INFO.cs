/*
 * Guild score entry of 60 bytes: Idx and a 34-byte name end at 42, two padding bytes follow, then
 * four uint counters run from offset 44.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILDWARINDUNSCORE_INFO
    {
        public ulong GuildIdx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string szGuildName;
        public uint Score;
        public uint MaxScore;
        public uint BossMonsterKill;
        public uint EliteMonsterKill;
    }
}
