/*
 * USERPACKET_HEADER, byte State, then float Timeout aligned to the next 4-byte boundary.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INDUNSTATE
	{
		public USERPACKET_HEADER Header;
		public byte State;
		public float Timeout;
	}
}
