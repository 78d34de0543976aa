using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by SHOPITEM_INFO records, as many as ShopItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_NPCSHOPITEMLIST
	{
		public USERPACKET_HEADER Header;
		public uint NpcId;
		public ushort FuncId;
		public ushort ShopItemNum;
	}
}
