/*
 * Dropped item with Id, Type, ItemId and a signed Amount, 12 bytes with no padding.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct DROPITEM_INFO
    {
        public uint Id;
        public ushort Type;
        public ushort ItemId;
        public int Amount;
    }
}
