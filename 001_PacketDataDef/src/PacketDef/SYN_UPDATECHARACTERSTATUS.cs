/*
 * A status packet: the header, uint Id, ushort Race and Hair, a Gender byte, an inline 17-char
 * Unicode name with 16 usable characters, a ulong Idx and a Country byte.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_UPDATECHARACTERSTATUS
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public ushort Race;
		public ushort Hair;
		public byte Gender;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szName;
		public ulong Idx;
		public byte Country;
	}
}
