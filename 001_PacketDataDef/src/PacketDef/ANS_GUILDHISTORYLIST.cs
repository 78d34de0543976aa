using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILD_HISTORY records, as many as HistoryNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GUILDHISTORYLIST
	{
		public USERPACKET_HEADER Header;
		public ushort Page;
		public ushort PageSize;
		public ushort HistoryNum;
	}
}
