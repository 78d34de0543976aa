/*
 * Position and Rate as two ushorts, 4 bytes with no padding.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct SIEGEWARDISTRIB_INFO
    {
        public ushort Position;
        public ushort Rate;
    }
}
