/*
 * Lays out a PACKET_HEADER, a 64-bit unsigned CharacterIdx, then a 16-bit Position.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHANGEGUILDPOSITION
	{
		public PACKET_HEADER Header;
		public ulong CharacterIdx;
		public ushort Position;
	}
}
