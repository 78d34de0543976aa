/*
 * Packet layout: the user header, a SERVERGROUP_INFO block, then one Rtn byte, in sequence with
 * 4-byte packing.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SERVERSTATE
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.SERVERGROUP_INFO ServerInfo;
		public byte Rtn;
	}
}
