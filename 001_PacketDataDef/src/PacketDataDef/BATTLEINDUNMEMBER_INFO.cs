/*
 * Member record of 84 bytes: Idx at 0, a 33-character UTF-16 name taking 66 bytes, two padding
 * bytes, then Kill and Death.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct BATTLEINDUNMEMBER_INFO
    {
        public ulong Idx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public uint Kill;
        public uint Death;
    }
}
