using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_NPCFRIENDSHIPREWARD
	{
		public USERPACKET_HEADER Header;
		public ushort PointNum;
		public ushort BootyNum;
		public int Friendship;
		public uint NpcId;
	}
}
