/*
 * Has the same shape as ANS_NPCFRIENDSHIP: a USERPACKET_HEADER, a PacketDef.NPCFRIENDSHIP_INFO
 * field, then a 32-bit unsigned NpcId.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_NPCTALK
	{
		public USERPACKET_HEADER Header;
		public PacketDef.NPCFRIENDSHIP_INFO FriendshipInfo;
		public uint NpcId;
	}
}
