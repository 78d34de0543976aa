using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ITEM_INFO records, as many as MatItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CRAFTITEM
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.ITEM_INFO ItemInfo;
		public ushort PointType;
		public long Point;
		public ushort MatItemNum;
	}
}
