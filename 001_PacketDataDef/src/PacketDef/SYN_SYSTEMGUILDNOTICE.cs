using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILDNAME_INFO records, as many as GuildNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SYSTEMGUILDNOTICE
	{
		public USERPACKET_HEADER Header;
		public ushort Type;
		public ushort GuildNum;
	}
}
