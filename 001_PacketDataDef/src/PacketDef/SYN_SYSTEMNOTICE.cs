/*
 * A notice packet: the header, two ushorts, an inline 17-char Unicode name holding up to 16
 * characters, a ushort Value and a ulong Idx.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_SYSTEMNOTICE
	{
		public USERPACKET_HEADER Header;
		public ushort Type;
		public ushort ObjectId;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
		public string szName;
		public ushort Value;
		public ulong Idx;
	}
}
