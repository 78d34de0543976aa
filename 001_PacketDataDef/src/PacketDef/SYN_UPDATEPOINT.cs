/*
 * Packet layout: the header, a signed 64-bit Balance, then ushort Type and Log. Pack = 4 caps the
 * long's alignment at 4 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_UPDATEPOINT
	{
		public USERPACKET_HEADER Header;
		public long Balance;
		public ushort Type;
		public ushort Log;
	}
}
