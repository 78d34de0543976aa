using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by POST_ITEM records, as many as PostItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_POSTINFO
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.POST_INFO PostInfo;
		public ushort PostItemNum;
	}
}
