/*
 * USERPACKET_HEADER, uint Id, PosX/PosY, DestPosX/DestPosY, then DestCellIdx before CellIdx;
 * matches SYN_MOVEMONSTER.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_MOVECHARACTER
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public float PosX;
		public float PosY;
		public float DestPosX;
		public float DestPosY;
		/// <summary>
		/// The cell indices come destination first, the reverse of the position pairs above, so
		/// keep this order when reading them.
		/// </summary>
		public int DestCellIdx;
		public int CellIdx;
	}
}
