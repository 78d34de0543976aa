using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_NPCTALK
	{
		public USERPACKET_HEADER Header;
		public uint NpcId;
		public PacketDef.NPCFRIENDSHIP_INFO FriendshipInfo;
	}
}
