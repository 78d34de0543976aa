using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by PVPTEAMMEMBER_INFO records, as many as MemberInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_PVPTEAMMEMBER
	{
		public USERPACKET_HEADER Header;
		public ushort TeamId;
		public ushort MemberInfoNum;
	}
}
