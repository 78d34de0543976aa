/*
 * Lays out a PACKET_HEADER, a 32-bit unsigned NpcId, then four 16-bit values: ItemId, Pos, Amount
 * and FuncId.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_BUYITEM
	{
		public PACKET_HEADER Header;
		public uint NpcId;
		public ushort ItemId;
		public ushort Pos;
		public ushort Amount;
		public ushort FuncId;
	}
}
