/*
 * USERPACKET_HEADER and uint Id, followed by five uint scores in order: LevScore, SkillScore,
 * AstraScore, ItemScore, WingScore.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_CHARACTERGEARSCORE
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public uint LevScore;
		public uint SkillScore;
		public uint AstraScore;
		public uint ItemScore;
		public uint WingScore;
	}
}
