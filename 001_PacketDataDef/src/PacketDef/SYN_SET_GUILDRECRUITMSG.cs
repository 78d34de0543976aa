/*
 * The header plus an inline 31-char Unicode buffer. ByValTStr reserves one slot for the
 * terminator, so at most 30 characters are sent.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SET_GUILDRECRUITMSG
	{
		public USERPACKET_HEADER Header;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
		public string szRecruit;
	}
}
