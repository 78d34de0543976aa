/*
 * Territory record of 16 bytes: State is padded so that the float LeftTime starts at 8, and Count
 * is padded out to 16.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CHARACTER_TERRITORY
    {
        public ushort Type;
        public ushort Grade;
        public byte State;
        public float LeftTime;
        public ushort Count;
    }
}
