using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_MOVECHARACTER
	{
		public USERPACKET_HEADER Header;
		public int Id;
		public int PosX;
		public int PosY;
		public int DestPosX;
		public int DestPosY;
		public int DestCellIdx;
		public int CellIdx;
	}
}
