/*
 * Regen point: Id, two padding bytes, then the PosX, PosY and Size floats, 16 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct INDUNREGEN_INFO
    {
        public ushort Id;
        public float PosX;
        public float PosY;
        public float Size;
    }
}
