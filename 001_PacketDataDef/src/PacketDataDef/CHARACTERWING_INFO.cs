/*
 * Wing record of Idx, Grade and CostumeId, packed into 12 bytes with no padding.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CHARACTERWING_INFO
    {
        public ulong Idx;
        public ushort Grade;
        public ushort CostumeId;
    }
}
