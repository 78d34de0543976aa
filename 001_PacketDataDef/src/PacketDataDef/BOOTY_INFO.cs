/*
 * Booty entry marshalled to 8 bytes; Amount is signed while Exp is not, and Lev is followed by one
 * padding byte.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct BOOTY_INFO
    {
        public ushort BootyId;
        public ushort Exp;
        public short Amount;
        public byte Lev;
    }
}
