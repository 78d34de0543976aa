/*
 * Achievement id, process id and a Progress counter, 8 bytes with no padding.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct SYN_ACHIEVE_INFO
    {
        public ushort AchieveId;
        public ushort ProcessId;
        public uint Progress;
    }
}
