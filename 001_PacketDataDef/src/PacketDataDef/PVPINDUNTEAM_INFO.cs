/*
 * Team id and ranking as ushorts, then a uint Score, 8 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct PVPINDUNTEAM_INFO
    {
        public ushort TeamId;
        public ushort Ranking;
        public uint Score;
    }
}
