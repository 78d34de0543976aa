/*
 * Reply of the header, then the WING_INFO fields written out inline in the same order.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_ADD_WING
	{
		public USERPACKET_HEADER Header;
		public ushort WingGrade;
		public ushort WingExp;
		public byte State;
		public ushort CostumeId;
	}
}
