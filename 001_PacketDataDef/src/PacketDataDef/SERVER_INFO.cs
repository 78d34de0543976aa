/*
 * Endpoint record of 76 bytes: a long Idx, a 66-byte UTF-16 szIp, then Port.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct SERVER_INFO
    {
        public long Idx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szIp;
        public ushort Port;
    }
}
