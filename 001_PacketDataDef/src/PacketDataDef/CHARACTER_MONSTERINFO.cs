/*
 * Monster Id, Race and a bInsert flag byte, padded by one byte to 8 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CHARACTER_MONSTERINFO
    {
        public uint Id;
        public ushort Race;
        public byte bInsert;
    }
}
