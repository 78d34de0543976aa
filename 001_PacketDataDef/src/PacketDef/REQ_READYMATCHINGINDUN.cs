/*
 * Header, a 16-bit FieldId and UserNum, a one-byte bParty flag, then a float Timeout, which Pack 4
 * may pad before.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_READYMATCHINGINDUN
	{
		public PACKET_HEADER Header;
		public ushort FieldId;
		public ushort UserNum;
		public byte bParty;
		public float Timeout;
	}
}
