/*
 * USERPACKET_HEADER, uint Id, ushort EquipItemId, byte EquipItemEnhanced, then one padding byte
 * before ushort EquipPos.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_EQUIPITEM
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public ushort EquipItemId;
		public byte EquipItemEnhanced;
		public ushort EquipPos;
	}
}
