/*
 * Packet layout: the header, a ushort Pos, then an int LifeTime padded to the next 4-byte offset.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_UPDATEITEMLIFETIME
	{
		public USERPACKET_HEADER Header;
		public ushort Pos;
		public int LifeTime;
	}
}
