/*
 * Holds a character's full state as one sequential record packed to 4 bytes, with the name stored
 * as 33 inline UTF-16 units. Fields follow one another in declaration order up to 192 bytes, so
 * adding, removing or reordering a field shifts every later offset.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct CHARACTER_INFO
    {
        public ulong Idx;
        public uint Id;
        /// <summary>
        /// Holds at most 32 characters, because the marshaler cuts longer strings to leave room for
        /// the terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string szName;
        public ushort Race;
        public ushort Class;
        public byte Gender;
        public byte Country;
        public ushort Hair;
        public ushort Face;
        public ushort Lev;
        public byte State;
        public byte PvpState;
        public int CurHp;
        public int MaxHp;
        public int CurMp;
        public int MaxMp;
        public int CurTp;
        public int MaxTp;
        /// <summary>
        /// Sits at offset 116; 4-byte packing leaves it there instead of padding it to 120.
        /// </summary>
        public long Exp;
        public long MaxExp;
        public long TotalExp;
        public ushort TransformId;
        public ushort TransformLev;
        public ushort Options;
        public ushort FieldId;
        public uint Restrict;
        public float MoveSpeed;
        public float AttackSpeed;
        public float Size;
        public float PosX;
        public float PosY;
        public float DirX;
        public float DirY;
        public float DestPosX;
        public float DestPosY;
        public int DestCellIdx;
    }
}
