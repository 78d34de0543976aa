/*
 * Sequential record with 4-byte packing and a 66-byte inline name at offsets 8 to 73, totalling 88
 * bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode , Pack = 4)]
    public struct CHARACTERLIST_INFO
    {
        public ulong Idx;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public ushort Race;
        public ushort Class;
        public byte Gender;
        /// <summary>
        /// Gender is a single byte at offset 78, so one padding byte puts Hair at 80.
        /// </summary>
        public ushort Hair;
        public ushort Face;
        public ushort Lev;
        public ushort Options;
    }
}
