/*
 * USERPACKET_HEADER, an embedded ITEM_INFO struct, then uint Id placed after that struct.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_ENHANCEITEM
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.ITEM_INFO ItemInfo;
		public uint Id;
	}
}
