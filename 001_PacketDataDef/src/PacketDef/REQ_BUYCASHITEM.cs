/*
 * Lays out a PACKET_HEADER followed by two 16-bit unsigned values, Id and then Store.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_BUYCASHITEM
	{
		public PACKET_HEADER Header;
		public ushort Id;
		public ushort Store;
	}
}
