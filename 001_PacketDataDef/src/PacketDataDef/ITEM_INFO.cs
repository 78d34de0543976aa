/*
 * Sequential, purely numeric record packed to 4 bytes, with no strings, 48 bytes in total.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct ITEM_INFO
    {
        public long Idx;
        public ushort Pos;
        public ushort ItemId;
        /// <summary>
        /// Signed, unlike the other 16-bit fields in this record.
        /// </summary>
        public short Amount;
        public ushort Option0;
        public ushort Option1;
        public ushort Option2;
        public ushort Option3;
        /// <summary>
        /// Padded from offset 22 to 24 for 4-byte alignment.
        /// </summary>
        public uint Ability;
        public ushort AbilityCount;
        public uint Exp;
        public byte Lev;
        public byte Enhanced;
        public int Durability;
        public int LifeTime;
    }
}
