/*
 * USERPACKET_HEADER, uint Id, ulong GuildIdx, then a fixed-width Unicode guild name.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_GUILDIN
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public ulong GuildIdx;
		/// <summary>
		/// Always 17 UTF-16 slots, 34 bytes, on the wire.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szGuildName;
	}
}
