using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ITEM_INFO records, as many as ItemNum, then POINT_INFO records, as many as
	/// PointNum, then BOOTY_INFO records, as many as BootyNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GACHAITEM
	{
		public USERPACKET_HEADER Header;
		public ushort GachaId;
		public ushort ItemNum;
		public ushort PointNum;
		public ushort BootyNum;
	}
}
