/*
 * Lays out one fixed-offset reply record: a header and a character block, then capacity and count
 * fields and rest-experience values, marshaled in declaration order with four-byte packing and
 * Unicode strings.
 */
using System;
using System.Runtime.InteropServices;

using PacketDataDef;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet=CharSet.Unicode)]
	public struct ANS_CHARACTERINFO
	{
		public USERPACKET_HEADER Header;
		public CHARACTER_INFO CharacterInfo;
		public ushort InvenMaxSize;
		public ushort WareHouseMaxSize;
		public ushort ItemNum;
		public ushort ItemCoolTimeNum;
		public ushort PointNum;
		public ushort PointChargeNum;
		public ushort BootyNum;
		public ushort SkillNum;
		public ushort InfluenceNum;
		public ushort QuickSlotNum;
		public ushort EventNum;
		public byte bWingInfo;
		public byte bGuildInfo;
		public ushort MonsterNum;
		public ushort RestExpRate;
		/// <summary>
		/// RestExp is eight bytes but needs only four-byte alignment under Pack = 4, so at most two
		/// padding bytes come before it.
		/// </summary>
		public long RestExp;
	};
}
