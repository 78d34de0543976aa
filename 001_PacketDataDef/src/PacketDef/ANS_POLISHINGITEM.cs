using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by POINT_INFO records, as many as PriceNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_POLISHINGITEM
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.ITEM_INFO ItemInfo;
		public ushort PriceType;
		public ushort PriceNum;
	}
}
