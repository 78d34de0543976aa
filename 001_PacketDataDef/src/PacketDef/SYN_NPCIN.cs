/*
 * USERPACKET_HEADER followed by one embedded NPC_INFO struct, named NpcInfo.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_NPCIN
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.NPC_INFO NpcInfo;
	}
}
