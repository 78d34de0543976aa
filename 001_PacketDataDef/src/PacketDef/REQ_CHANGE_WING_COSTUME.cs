/*
 * Lays out a PACKET_HEADER followed by one 16-bit unsigned CostumeId.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_CHANGE_WING_COSTUME
	{
		public PACKET_HEADER Header;
		public ushort CostumeId;
	}
}
