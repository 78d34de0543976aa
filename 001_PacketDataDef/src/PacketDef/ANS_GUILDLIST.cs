using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GUILDLIST
	{
		public USERPACKET_HEADER Header;
		public byte SearchType;
		public ushort Page;
		public ushort PageSize;
		public ushort GuildNum;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
		public string SearchKeyword;
	}
}
