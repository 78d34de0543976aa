/*
 * USERPACKET_HEADER, uint Id, ushort Lev, two padding bytes, uint Exp, then 64-bit MaxExp aligned
 * to four bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_CHARACTERLEVELUP
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public ushort Lev;
		public uint Exp;
		public long MaxExp;
	}
}
