using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by one CHARACTER_GUILDINFO if bGuildInfo is set, then EQUIPITEM_INFO records, as
	/// many as EquipItemNum, then INFLUENCE_INFO records, as many as InfluenceNum, then one
	/// WING_INFO if bWingInfo is set.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_CHARACTERIN
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.CHARACTER_INFO CharacterInfo;
		public byte bGuildInfo;
		public ushort EquipItemNum;
		public ushort InfluenceNum;
		public byte bWingInfo;
	}
}
