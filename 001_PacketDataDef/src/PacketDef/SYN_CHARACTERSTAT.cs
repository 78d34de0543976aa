using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_CHARACTERSTAT
	{
		public USERPACKET_HEADER Header;
		public uint Id;
		public int PhyAttack;
		public int PhyDefense;
		public int MagAttack;
		public int MagDefense;
		public int Critical;
		public int CriticalAttack;
		public int CriticalBlock;
		public int PhyAttackBlock;
		public int MagAttackBlock;
		public int Hit;
		public int Dodge;
		public int AbsorbHp;
		public int AbsorbMp;
		public int PenetrateRate;
		public int NeglectRate;
		public int SkillCoolTime;
		public int ObjectDamage;
		public int ObjectDamageBlock;
		public int BlockDisorder;
		public int HpAttack;
		public int MpAttack;
		public int TrueDamage;
	}
}
