using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILD_CHAT_INFO records, as many as ChatNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GUILDCHATLIST
	{
		public USERPACKET_HEADER Header;
		public ushort ChatNum;
	}
}
