/*
 * Holds an event id and a signed InitTime, with two padding bytes between them, 8 bytes in all.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CHARACTEREVENT_INFO
    {
        public ushort EventId;
        public int InitTime;
    }
}
