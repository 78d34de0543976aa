/*
 * Point Type padded to 4, then a float InitTime, 8 bytes in all.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct POINT_CHARGE_INFO
    {
        public ushort Type;
        public float InitTime;
    }
}
