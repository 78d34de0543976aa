/*
 * Lays out a USERPACKET_HEADER, then four 16-bit values (equip and inventory positions, then the
 * inventory and equip item ids), then a one-byte EquipItemEnhanced.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_EQUIPITEM
	{
		public USERPACKET_HEADER Header;
		public ushort EquipPos;
		public ushort InvenPos;
		public ushort InvenItemId;
		public ushort EquipItemId;
		public byte EquipItemEnhanced;
	}
}
