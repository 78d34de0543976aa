using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by INDUNREWARD_INFO records, as many as RewardNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_GUILDBOSSREWARD
	{
		public USERPACKET_HEADER Header;
		public ushort RewardNum;
	}
}
