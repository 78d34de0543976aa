/*
 * Indun event state plus clear and maximum clear counts, 16 bytes; it extends the 8-byte event
 * layout.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct INDUNEVENT_INFO
    {
        public ushort IndunId;
        public ushort State;
        public uint LeftTime;
        public uint ClearCount;
        public uint MaxClearCount;
    }
}
