/*
 * Reply of the header, then one PvpState byte, as in PARENT_INFO.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CHANGEPVPSTATE
	{
		public USERPACKET_HEADER Header;
		public byte PvpState;
	}
}
