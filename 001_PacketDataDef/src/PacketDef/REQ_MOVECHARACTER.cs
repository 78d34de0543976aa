/*
 * Header, four 32-bit floats (PosX, PosY, DestPosX, DestPosY), then signed 32-bit CellIdx and
 * DestCellIdx, all aligned to four bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_MOVECHARACTER
	{
		public PACKET_HEADER Header;
		public float PosX;
		public float PosY;
		public float DestPosX;
		public float DestPosY;
		public int CellIdx;
		public int DestCellIdx;
	}
}
