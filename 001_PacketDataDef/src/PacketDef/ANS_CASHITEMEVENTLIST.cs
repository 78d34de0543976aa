using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by CASHSHOPITEMEVENT records, as many as CashItemEventNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CASHITEMEVENTLIST
	{
		public USERPACKET_HEADER Header;
		public ushort CashItemEventNum;
	}
}
