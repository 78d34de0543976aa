/*
 * Sequential record packed to 4 bytes; with no CharSet given, the string uses default Ansi
 * marshaling, and the record totals 96 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    /// <summary>
    /// Represents an item available in the cash shop.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential , Pack = 4)]
    public struct CASHSHOPITEM
    {
        public ushort ProductId;

        public ushort Category;

        public ushort PriceType;

        public ushort PriceId;

        public int Price;

        public float PriceRate;

        /// <summary>
        /// Takes 65 bytes inline at offsets 16 to 80, so ValidTime is padded out to offset 84.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string szCode;

        public int ValidTime;

        public uint Count;

        public uint LeftTime;
    }
}
