using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_EQUIPITEM
	{
		public USERPACKET_HEADER Header;
		public int Id;
		public int EquipItemId;
		public int EquipItemEnhanced;
		public int EquipPos;
	}
}
