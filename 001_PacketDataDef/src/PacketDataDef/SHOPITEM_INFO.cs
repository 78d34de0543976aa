/*
 * Shop entry whose four ushorts fill 8 bytes, so the long Price lands at 8 without padding, for 16
 * bytes in total.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct SHOPITEM_INFO
    {
        public ushort Pos;
        public ushort ItemId;
        public ushort PriceType;
        public ushort PriceId;
        public long Price;
    }
}
