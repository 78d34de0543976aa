/*
 * NPC snapshot of 40 bytes: Id, Race, Class, State and one padding byte, FieldId, then seven
 * floats from offset 12 for speed, position, direction and destination.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDataDef
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct NPC_INFO
    {
        public uint Id;
        public ushort Race;
        public ushort Class;
        public byte State;
        public ushort FieldId;
        public float MoveSpeed;
        public float PosX;
        public float PosY;
        public float DirX;
        public float DirY;
        public float DestPosX;
        public float DestPosY;
    }
}
