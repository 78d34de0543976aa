using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ushort values, as many as InvenPosNum, then ITEM_INFO records, as many as
	/// ItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_DECOMPOSEITEM
	{
		public USERPACKET_HEADER Header;
		public ushort InvenPosNum;
		public ushort ItemNum;
	}
}
