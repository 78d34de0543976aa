/*
 * A flag byte, one padding byte, then a 34-byte UTF-16 name: 36 bytes in total.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILDNAME_INFO
    {
        public byte bFlag;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public string szName;
    }
}
