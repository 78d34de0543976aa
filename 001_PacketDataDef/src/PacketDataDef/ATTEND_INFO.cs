/*
 * Marshals to 12 bytes: Id is padded to 4 so that Attend is aligned, and bReward is padded out to
 * 12.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct ATTEND_INFO
    {
        public ushort Id;
        public uint Attend;
        public byte bReward;
    }
}
