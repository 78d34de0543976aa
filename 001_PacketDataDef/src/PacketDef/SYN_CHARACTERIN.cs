using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_CHARACTERIN
	{
		public USERPACKET_HEADER Header;
		public byte bGuildInfo;
		public ushort EquipItemNum;
		public ushort InfluenceNum;
		public byte bWingInfo;
		public PacketDataDef.CHARACTER_INFO CharacterInfo;
	}
}
