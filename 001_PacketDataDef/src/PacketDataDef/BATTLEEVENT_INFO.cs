/*
 * Uses the same 8-byte layout as the arena, guild war and PvP event records: id, state and
 * remaining time.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct BATTLEEVENT_INFO
    {
        public ushort IndunId;
        public ushort State;
        public uint LeftTime;
    }
}
