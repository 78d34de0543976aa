/*
 * Header, a 16-bit Page, a 17-char inline Unicode SearchKeyword truncated to 16 characters, then a
 * one-byte SearchType.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_GUILDLIST
	{
		public PACKET_HEADER Header;
		public ushort Page;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string SearchKeyword;
		public byte SearchType;
	}
}
