/*
 * Cooldown group id padded to 4, then an unsigned CoolTime, 8 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct ITEM_COOLTIME_INFO
    {
        public ushort GroupId;
        public uint CoolTime;
    }
}
