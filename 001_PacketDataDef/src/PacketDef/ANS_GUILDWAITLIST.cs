using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILD_WAIT records, as many as WaitNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GUILDWAITLIST
	{
		public USERPACKET_HEADER Header;
		public ushort Page;
		public ushort PageSize;
		public ushort WaitNum;
	}
}
