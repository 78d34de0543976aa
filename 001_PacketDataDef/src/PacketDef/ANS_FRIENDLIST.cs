using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by FRIEND_INFO records, as many as FriendInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_FRIENDLIST
	{
		public USERPACKET_HEADER Header;
		public ushort FriendInfoNum;
	}
}
