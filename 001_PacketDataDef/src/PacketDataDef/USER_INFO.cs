/*
 * Holds a single ulong Idx, 8 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct USER_INFO
    {
        public ulong Idx;
    }
}
