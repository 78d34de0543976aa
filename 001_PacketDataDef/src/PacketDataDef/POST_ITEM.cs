/*
 * Post item of Type, ItemId, Amount and Lev, with Lev padded out to 12 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct POST_ITEM
    {
        public ushort Type;
        public ushort ItemId;
        public uint Amount;
        public byte Lev;
    }
}
