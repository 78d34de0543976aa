/*
 * Lays out a USERPACKET_HEADER, a 16-bit Type, a float DurationTime, then a 16-bit PriceType.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_TERRITORY
	{
		public USERPACKET_HEADER Header;
		public ushort Type;
		public float DurationTime;
		public ushort PriceType;
	}
}
