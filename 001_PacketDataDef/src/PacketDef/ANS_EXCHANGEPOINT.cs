/*
 * Lays out a USERPACKET_HEADER with two value pairs: a 16-bit Type with its 64-bit Balance, then a
 * 32-bit ExchangeType with ExchangeBalance.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_EXCHANGEPOINT
	{
		public USERPACKET_HEADER Header;
		public ushort Type;
		public long Balance;
		public int ExchangeType;
		public long ExchangeBalance;
	}
}
