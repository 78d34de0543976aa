using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILDWARINDUNMEMBERSTATE_INFO records, as many as MemberStateNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INDUNMEMBERSTATE
	{
		public USERPACKET_HEADER Header;
		public ushort FieldId;
		public ushort MemberStateNum;
	}
}
