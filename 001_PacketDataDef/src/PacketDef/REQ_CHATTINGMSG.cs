using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by MsgLen UTF-16 characters of text, no terminator.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHATTINGMSG
	{
		public PACKET_HEADER Header;
		public ushort Type;
		public ushort MsgLen;
	}
}
