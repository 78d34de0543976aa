/*
 * Reward entry of 12 bytes: Type and Attrib share the first two bytes, ItemId follows, Amount sits
 * at 4, and Lev is padded out.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct INDUNREWARD_INFO
    {
        public byte Type;
        public byte Attrib;
        public ushort ItemId;
        public uint Amount;
        public byte Lev;
    }
}
