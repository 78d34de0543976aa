using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by POINT_INFO records, as many as PointNum, then ITEM_INFO records, as many as
	/// ItemNum, then BOOTY_INFO records, as many as BootyNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_UPGRADETERRITORY
	{
		public USERPACKET_HEADER Header;
		public ushort Type;
		public ushort Grade;
		public ushort PointNum;
		public ushort ItemNum;
		public ushort BootyNum;
	}
}
