/*
 * Lays out a USERPACKET_HEADER, a point type, a 64-bit point balance, a one-byte bInven, and a
 * 16-bit InvenMaxSize.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_EXPANDINVEN
	{
		public USERPACKET_HEADER Header;
		public ushort PointType;
		public long PointBalance;
		public byte bInven;
		public ushort InvenMaxSize;
	}
}
