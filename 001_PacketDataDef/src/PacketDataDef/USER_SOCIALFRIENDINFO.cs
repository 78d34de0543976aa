/*
 * Social friend entry: SId, a 101-character UTF-16 szUId of 202 bytes, and State, padded to 206
 * bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct USER_SOCIALFRIENDINFO
    {
        public ushort SId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string szUId;
        public byte State;
    }
}
