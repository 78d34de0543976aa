/*
 * Guild Idx followed by a 17-character UTF-16 name of 34 bytes, padded to 44 bytes in total.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CHARACTER_GUILDINFO
    {
        public ulong GuildIdx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string szGuildName;
    }
}
