using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by QUICKSLOT_INFO records, as many as SlotNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_REGISTERQUICKSLOTLIST
	{
		public PACKET_HEADER Header;
		public ushort SlotNum;
	}
}
