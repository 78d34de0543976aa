using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SYSTEMGUILDNOTICE
	{
		public USERPACKET_HEADER Header;
		public int Type;
		public int ChatType;
		public int ChatMsg;
		public int LinkType;
		public int LinkId;
		public PacketDataDef.CHATCHARACTER_INFO SendInfo;
		public ushort GuildNum;
	}
}
