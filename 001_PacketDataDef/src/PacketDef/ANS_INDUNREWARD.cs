/*
 * Lays out a USERPACKET_HEADER, a 16-bit Type and a 16-bit ItemId, a 32-bit unsigned Amount, then
 * a 16-bit Lev.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_INDUNREWARD
	{
		public USERPACKET_HEADER Header;
		public ushort Type;
		public ushort ItemId;
		public uint Amount;
		public ushort Lev;
	}
}
