using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by SIEGEWARDISTRIB_INFO records, as many as DistribInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_DISTRIBSIEGEWAREVENTTAX
	{
		public PACKET_HEADER Header;
		public ushort IndunId;
		public long TotalTax;
		public ushort DistribInfoNum;
	}
}
