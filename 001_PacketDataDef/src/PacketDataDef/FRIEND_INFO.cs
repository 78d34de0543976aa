/*
 * Sequential, 4-byte packed record with a 66-byte inline UTF-16 name at offsets 16 to 81, 100
 * bytes in total.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode , Pack = 4)]
    public struct FRIEND_INFO
    {
        public ulong UserIdx;
        public ulong Idx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public ushort Race;
        public ushort Class;
        public byte Gender;
        /// <summary>
        /// One padding byte after Gender puts Lev at offset 88.
        /// </summary>
        public ushort Lev;
        public uint GearScore;
        public byte bConnect;
    }
}
