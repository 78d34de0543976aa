/*
 * Indun id padded to 4, then the enter and clear counts, 12 bytes in all.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct INDUN_INFO
    {
        public ushort IndunId;
        public uint EnterCount;
        public uint ClearCount;
    }
}
