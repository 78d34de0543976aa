using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by INFLUENCE_INFO records, as many as InfluenceNum, then one PARENT_INFO if
	/// bParentInfo is set.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_MONSTERIN
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.MONSTER_INFO MonsterInfo;
		public ushort InfluenceNum;
		public byte bParentInfo;
	}
}
