/*
 * Packet layout: the user header, a BOOTY_INFO block, then a ushort Log, in declared order with
 * 4-byte packing.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_UPDATEBOOTY
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.BOOTY_INFO BootyInfo;
		public ushort Log;
	}
}
