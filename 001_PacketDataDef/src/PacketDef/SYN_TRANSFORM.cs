/*
 * Packet layout: the header, uint Id, ushort TransformId, then a single TransformLev byte, in
 * sequence with Pack = 4.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_TRANSFORM
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public ushort TransformId;
		public byte TransformLev;
	}
}
