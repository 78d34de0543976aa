/*
 * Field id and token followed by a nested 76-byte SERVER_INFO, 84 bytes in all.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILDWAR_INFO
    {
        public ushort FieldId;
        public uint Token;
        public SERVER_INFO ServerInfo;
    }
}
