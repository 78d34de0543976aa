using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILDMEMBER_INFO records, as many as MemberNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_SIEGEWAREVENTGUILD
	{
		public USERPACKET_HEADER Header;
		public ushort IndunId;
		public ulong GuildIdx;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szGuildName;
		public ushort MemberNum;
	}
}
