/*
 * Cash-shop event entry of 224 bytes: Category is padded so that Count is aligned at 8, and the
 * 101-character UTF-16 comment fills 202 bytes from offset 20.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CASHSHOPITEMEVENT
    {
        public uint Idx;
        public ushort Category;
        public int Count;
        public int MaxCount;
        public float Bonus;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string szComment;
    }
}
