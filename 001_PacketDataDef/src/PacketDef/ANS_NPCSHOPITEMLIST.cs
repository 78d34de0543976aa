using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_NPCSHOPITEMLIST
	{
		public USERPACKET_HEADER Header;
		public ushort ShopItemNum;
		public uint NpcId;
		public ushort FuncId;
	}
}
