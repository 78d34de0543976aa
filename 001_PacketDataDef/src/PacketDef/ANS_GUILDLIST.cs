using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GUILDLIST
	{
		public USERPACKET_HEADER Header;
		public int SearchType;
		public int Page;
		public int PageSize;
		public ushort GuildNum;
		public int SearchKeyword;
	}
}
