/*
 * Sequential record with three inline UTF-16 strings placed back to back at offsets 12, 78 and
 * 280, totalling 292 bytes.
 */
using System.Runtime.InteropServices;
using System;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILD_CHAT_INFO
    {
        public ulong Idx;

        public ushort Race;

        public ushort Class;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string szChatMsg;

        /// <summary>
        /// Six units fit at most five characters plus the terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string szDate;
    }
}
