using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by PVPINDUNMEMBERSCORE_INFO records, as many as MemberInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INDUNMEMBERSCORE
	{
		public USERPACKET_HEADER Header;
		public ushort FieldId;
		public ushort MemberInfoNum;
	}
}
