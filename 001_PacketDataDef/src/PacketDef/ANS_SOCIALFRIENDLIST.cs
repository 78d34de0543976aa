using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_SOCIALFRIENDLIST
	{
		public USERPACKET_HEADER Header;
		public ushort MaxFriendNum;
		public ushort FriendInfoNum;
		public ushort PageSize;
		public ushort Page;
	}
}
