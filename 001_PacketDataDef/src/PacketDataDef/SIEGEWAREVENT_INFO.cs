/*
 * Siege event of 20 bytes: IndunId padded to 4, GuildIdx at 4, then TaxRate, State and LeftTime.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct SIEGEWAREVENT_INFO
    {
        public ushort IndunId;
        public ulong GuildIdx;
        public ushort TaxRate;
        public ushort State;
        public uint LeftTime;
    }
}
