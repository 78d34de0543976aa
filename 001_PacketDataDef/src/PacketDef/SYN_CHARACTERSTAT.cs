/*
 * USERPACKET_HEADER and uint Id, then twenty-two consecutive 4-byte floats, from PhyAttack through
 * TrueDamage.
 */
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
		/// <summary>
		/// The layout is read by position, so reordering, inserting or removing a float shifts
		/// every later stat; the 22 floats take 88 bytes after Id.
		/// </summary>
		public float PhyAttack;
		public float PhyDefense;
		public float MagAttack;
		public float MagDefense;
		public float Critical;
		public float CriticalAttack;
		public float CriticalBlock;
		public float PhyAttackBlock;
		public float MagAttackBlock;
		public float Hit;
		public float Dodge;
		public float AbsorbHp;
		public float AbsorbMp;
		public float PenetrateRate;
		public float NeglectRate;
		public float SkillCoolTime;
		public float ObjectDamage;
		public float ObjectDamageBlock;
		public float BlockDisorder;
		public float HpAttack;
		public float MpAttack;
		public float TrueDamage;
	}
}
