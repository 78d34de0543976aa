using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILDMEMBER_INFO records, as many as MemberNum, then GUILDSKILL_INFO records, as
	/// many as SkillNum, then GUILDWAR_INFO records, as many as WarNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GUILDINFO
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.MYGUILDINFO GuildInfo;
		public ushort Position;
		public ushort MemberNum;
		public ushort SkillNum;
		public ushort WarNum;
	}
}
