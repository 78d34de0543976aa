using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by short values, as many as ItemPosNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct REQ_REFORGEITEM
	{
		public PACKET_HEADER Header;
		public ushort InvenPos;
		public ushort ItemPosNum;
	}
}
