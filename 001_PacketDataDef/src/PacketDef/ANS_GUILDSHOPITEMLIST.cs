using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILDSHOPITEM_INFO records, as many as ShopItemNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GUILDSHOPITEMLIST
	{
		public USERPACKET_HEADER Header;
		public ushort ShopItemNum;
	}
}
