/*
 * Server event of Idx, a Type byte followed by three padding bytes, a float Bonus and LeftTime, 16
 * bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct SERVEREVENT_INFO
    {
        public uint Idx;
        public byte Type;
        public float Bonus;
        public uint LeftTime;
    }
}
