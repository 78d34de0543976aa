/*
 * Join-waiting character of 88 bytes: Idx, a 66-byte name, Race, Class, Gender and one padding
 * byte, Lev and two padding bytes, then GearScore at 84.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GUILD_WAIT
    {
        public ulong CharacterIdx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public ushort Race;
        public ushort Class;
        public byte Gender;
        public ushort Lev;
        public uint GearScore;
    }
}
