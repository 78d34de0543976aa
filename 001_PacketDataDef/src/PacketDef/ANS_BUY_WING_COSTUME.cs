using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by BOOTY_INFO records, as many as BootyNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_BUY_WING_COSTUME
	{
		public USERPACKET_HEADER Header;
		public ushort PointType;
		public long PointBalance;
		public ushort BootyNum;
	}
}
