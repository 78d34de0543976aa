/*
 * Lays out a USERPACKET_HEADER, the 16-bit IndunId and TaxRate, a signed 64-bit TotalTax, then a
 * 16-bit TaxRateReserved.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_UPDATESIEGEWAREVENTTAX
	{
		public USERPACKET_HEADER Header;
		public ushort IndunId;
		public ushort TaxRate;
		public long TotalTax;
		public ushort TaxRateReserved;
	}
}
