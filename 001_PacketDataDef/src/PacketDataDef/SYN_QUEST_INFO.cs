/*
 * Quest id, a State byte followed by one padding byte, then Progress at offset 4, 8 bytes in all.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct SYN_QUEST_INFO
    {
        public ushort QuestId;
        public byte State;
        public uint Progress;
    }
}
