/*
 * Lays out a USERPACKET_HEADER, a point type, a point balance, a guild index, and then the guild
 * name in a fixed 17-char buffer, all in declared order.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CREATEGUILD
	{
		public USERPACKET_HEADER Header;
		public ushort PointType;
		public long PointBalance;
		public ulong GuildIdx;
		/// <summary>
		/// The inline buffer holds 17 UTF-16 chars, which is 34 bytes, so at most 16 characters fit
		/// before the terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szGuildName;
	}
}
