/*
 * Header, a 16-bit SId, then a 101-char inline Unicode szUId, truncated to 100 characters when
 * marshaled.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_RECVSOCIALFRIENDREWARD
	{
		public PACKET_HEADER Header;
		public ushort SId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
		public string szUId;
	}
}
