/*
 * Lays out a USERPACKET_HEADER followed by a PacketDataDef.INDUN_INFO field and then a
 * PacketDataDef.ITEM_INFO field.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_INITINDUNCOUNT
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.INDUN_INFO IndunInfo;
		public PacketDataDef.ITEM_INFO ItemInfo;
	}
}
