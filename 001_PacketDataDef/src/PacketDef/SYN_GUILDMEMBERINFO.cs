/*
 * USERPACKET_HEADER, two ulong indices, ushort Lev, two padding bytes, uint GearScore, then byte
 * bLogIn.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_GUILDMEMBERINFO
	{
		public USERPACKET_HEADER Header;
		public ulong GuildIdx;
		public ulong CharacterIdx;
		public ushort Lev;
		public uint GearScore;
		public byte bLogIn;
	}
}
