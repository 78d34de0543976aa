/*
 * Header, 64-bit CharacterIdx and GuildIdx, then a 17-char inline Unicode szGuildName truncated to
 * 16 characters.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_INVITEGUILD
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		public ulong GuildIdx;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szGuildName;
	}
}
