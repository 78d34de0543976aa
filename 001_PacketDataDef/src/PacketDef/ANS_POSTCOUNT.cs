using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by one ANS_POSTLIST if bNewPost is set.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_POSTCOUNT
	{
		public USERPACKET_HEADER Header;
		public byte bNewPost;
	}
}
