using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by USER_SOCIALFRIENDINFO records, as many as FriendInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_SOCIALFRIENDLIST
	{
		public USERPACKET_HEADER Header;
		public ushort MaxFriendNum;
		public ushort PageSize;
		public ushort Page;
		public ushort FriendInfoNum;
	}
}
