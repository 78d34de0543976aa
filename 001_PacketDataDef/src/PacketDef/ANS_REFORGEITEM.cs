using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_REFORGEITEM
	{
		public USERPACKET_HEADER Header;
		public int PointType;
		public long Point;
		public ushort ItemNum;
		public PacketDataDef.ITEM_INFO ItemInfo;
		public float ItemExpRate;
	}
}
