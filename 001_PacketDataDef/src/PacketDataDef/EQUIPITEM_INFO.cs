/*
 * Item id and enhancement byte, padded by one byte to a 4-byte record.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct EQUIPITEM_INFO
    {
        public ushort ItemId;
        public byte Enhanced;
    }
}
