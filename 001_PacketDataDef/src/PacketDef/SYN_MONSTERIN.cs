using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_MONSTERIN
	{
		public USERPACKET_HEADER Header;
		public ushort InfluenceNum;
		public byte bParentInfo;
		public PacketDataDef.MONSTER_INFO MonsterInfo;
	}
}
