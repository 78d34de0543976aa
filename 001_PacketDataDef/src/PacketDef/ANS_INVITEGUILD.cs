/*
 * Lays out a USERPACKET_HEADER, a character index, a one-byte bAccept, a guild index, and then a
 * name in a fixed 17-char buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_INVITEGUILD
	{
		public USERPACKET_HEADER Header;
		public ulong CharacterIdx;
		public byte bAccept;
		public ulong GuildIdx;
		/// <summary>
		/// A name longer than 16 characters is cut off when marshalled, because the 17th slot holds
		/// the terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szName;
	}
}
