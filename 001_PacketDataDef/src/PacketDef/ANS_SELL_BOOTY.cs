/*
 * Lays out a USERPACKET_HEADER, then the 16-bit Amount, BootyId and PointType, then a signed
 * 64-bit PointBalance aligned to at most 4 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_SELL_BOOTY
	{
		public USERPACKET_HEADER Header;
		public ushort Amount;
		public ushort BootyId;
		public ushort PointType;
		public long PointBalance;
	}
}
