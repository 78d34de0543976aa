using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by SYN_ACHIEVE_INFO records, as many as AchieveNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_ACHIEVELIST
	{
		public USERPACKET_HEADER Header;
		public int InitTime;
		public ushort AchieveNum;
	}
}
