using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by POST_LIST records, as many as PostNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_POSTLIST
	{
		public USERPACKET_HEADER Header;
		public ushort PageSize;
		public ushort PostNum;
	}
}
