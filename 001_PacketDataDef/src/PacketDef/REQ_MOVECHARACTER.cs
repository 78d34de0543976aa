using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_MOVECHARACTER
	{
		public PACKET_HEADER Header;
		public int PosX;
		public int PosY;
		public int DestPosX;
		public int DestPosY;
		public int CellIdx;
		public int DestCellIdx;
	}
}
