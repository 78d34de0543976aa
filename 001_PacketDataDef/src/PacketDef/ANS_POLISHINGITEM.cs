using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_POLISHINGITEM
	{
		public USERPACKET_HEADER Header;
		public int PriceType;
		public ushort PriceNum;
		public PacketDataDef.ITEM_INFO ItemInfo;
	}
}
