using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by CASHSHOPITEM records, as many as CashItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CASHITEMLIST
	{
		public USERPACKET_HEADER Header;
		public ushort Category;
		public ushort CashItemNum;
	}
}
