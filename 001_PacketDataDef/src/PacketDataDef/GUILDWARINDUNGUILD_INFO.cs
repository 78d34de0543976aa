/*
 * Guild entry of 52 bytes: the 34-byte name ends at 42, two padding bytes align Score at 44, and
 * Grade is padded out.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILDWARINDUNGUILD_INFO
    {
        public ulong GuildIdx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string szGuildName;
        public uint Score;
        public byte Grade;
    }
}
