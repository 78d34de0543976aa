using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by POINT_INFO records, as many as PointNum, then BOOTY_INFO records, as many as
	/// BootyNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_NPCFRIENDSHIPREWARD
	{
		public USERPACKET_HEADER Header;
		public int Friendship;
		public uint NpcId;
		public ushort PointNum;
		public ushort BootyNum;
	}
}
