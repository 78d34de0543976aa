/*
 * Character entry of 80 bytes: GrpId padded to 4, Idx at 4, a 66-byte UTF-16 name, then Lev.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct USER_CHARACTERINFO
    {
        public ushort GrpId;
        public ulong Idx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public ushort Lev;
    }
}
