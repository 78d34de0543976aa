/*
 * Header followed by a single one-byte State value, ranging from 0 to 255.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_EQUIP_WING
	{
		public PACKET_HEADER Header;
		public byte State;
	}
}
