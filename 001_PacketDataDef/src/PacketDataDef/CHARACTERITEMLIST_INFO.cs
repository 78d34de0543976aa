/*
 * Item list entry of Idx, Pos, ItemId and Enhanced: 13 bytes of data padded to 16.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CHARACTERITEMLIST_INFO
    {
        public ulong Idx;
        public ushort Pos;
        public ushort ItemId;
        public byte Enhanced;
    }
}
