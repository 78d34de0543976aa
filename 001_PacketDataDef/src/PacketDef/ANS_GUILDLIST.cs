using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILDLIST records, as many as GuildNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GUILDLIST
	{
		public USERPACKET_HEADER Header;
		public byte SearchType;
		public ushort Page;
		public ushort PageSize;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string SearchKeyword;
		public ushort GuildNum;
	}
}
