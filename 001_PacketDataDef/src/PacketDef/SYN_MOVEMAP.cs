/*
 * USERPACKET_HEADER, uint Id, byte bMoving, three padding bytes, then float PosX and PosY.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_MOVEMAP
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public byte bMoving;
		public float PosX;
		public float PosY;
	}
}
