/*
 * Lays out a USERPACKET_HEADER, then four 4-byte floats in this order: position X and Y, then
 * direction X and Y.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_ENTERMAP
	{
		public USERPACKET_HEADER Header;
		public float PosX;
		public float PosY;
		public float DirX;
		public float DirY;
	}
}
