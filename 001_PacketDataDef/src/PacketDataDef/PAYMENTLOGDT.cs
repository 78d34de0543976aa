/*
 * Timestamp stored as six consecutive ushorts, Year, Month, Day, Hour, Min and Sec, taking 12
 * bytes with no padding.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct PAYMENTLOGDT
    {
        public ushort Year;
        public ushort Month;
        public ushort Day;
        public ushort Hour;
        public ushort Min;
        public ushort Sec;
    }
}
