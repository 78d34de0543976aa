using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ITEM_INFO records, as many as ItemNum, then BOOTY_INFO records, as many as
	/// BootyNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_MAKINGITEM
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.POINT_INFO PointInfo;
		public ushort ItemNum;
		public ushort BootyNum;
	}
}
