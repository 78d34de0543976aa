using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by PARTYMEMBER_INFO records, as many as MemberInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_PARTYMEMBER
	{
		public USERPACKET_HEADER Header;
		public ulong PartyCharacterIdx;
		public ushort MemberInfoNum;
	}
}
