/*
 * Wing state of Grade, Exp, State and CostumeId, with one padding byte after State, 8 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct WING_INFO
    {
        public ushort Grade;
        public ushort Exp;
        public byte State;
        public ushort CostumeId;
    }
}
