/*
 * USERPACKET_HEADER, uint Id, ushort WingGrade, byte State, one padding byte, then ushort
 * WingCostumeId.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_EQUIP_WING
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public ushort WingGrade;
		public byte State;
		public ushort WingCostumeId;
	}
}
