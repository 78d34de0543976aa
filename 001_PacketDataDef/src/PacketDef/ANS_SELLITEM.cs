using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ITEM_INFO records, as many as ItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_SELLITEM
	{
		public USERPACKET_HEADER Header;
		public ushort PointType;
		public long PointBalance;
		public ushort ItemNum;
	}
}
