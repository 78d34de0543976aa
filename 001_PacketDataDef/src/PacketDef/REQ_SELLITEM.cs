using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by SELLITEM_INFO records, as many as ItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_SELLITEM
	{
		public PACKET_HEADER Header;
		public ushort ItemNum;
	}
}
