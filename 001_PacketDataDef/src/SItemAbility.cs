using System;
using System.Runtime.InteropServices;
/// <summary>
/// Field order must match the ability table record exactly; flat values (int) and percentage values
/// (float) alternate, so swapping a pair changes both types and offsets.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemAbility
{
	public ushort     Id;				// item ability 고유번호
	/// <summary>
	/// Flat bonus paired with the Rate field after it; both are kept in the record.
	/// </summary>
	public int     MaxHp;			// 최대체력								// 0
	public float     MaxHpRate;		// 최대체력
	public int     MaxMp;			// 최대마나								// 0
	public float     MaxMpRate;		// 최대마나
	public int     PhyAttack;		// 물리공격력							// 0
	public float     PhyAttackRate;	// 물리공격력
	public int     PhyDefense;		// 물리방어력							// 0
	public float     PhyDefenseRate;// 물리방어력
	public int     MagAttack;		// 마법공격력							// 0
	public float     MagAttackRate;	// 마법공격력
	public int     MagDefense;		// 마법방어력							// 0
	public float     MagDefenseRate;// 마법방어력
	public float     Hit;			// 명중률								// 0
	public float     Dodge;         // 회피율								// 0
	public float     Critical;		// 치명타확률							// 0
	public float     CriticalAttack;// 치명타공격력							// 0
	public float     CriticalBlock;	// 치명타저항력							// 0
	public float     MoveSpeed;		// 이동속도								// 0
	public float     AttackSpeed;	// 공격속도								// 0
	public float     AbsorbHp;		// 체력흡수								// 0
	public float     AbsorbMp;		// 마나흡수								// 0
	public float     PenetrateRate;	// 방어율 관통							// 0
	public float     NeglectRate;	// 피해 무시 확률						// 0
	/// <summary>
	/// Attack and Defense come after the split physical and magic stats and are separate fields
	/// from them.
	/// </summary>
	public int     Attack; // 공격력
	public float     AttackRate; // 공격력 (%)
	public int     Defense; // 방어력
	public float     DefenseRate; // 방어력 (%)
	public float     PhyAttackBlock; // 물리 공격 저항
	public float     MagAttackBlock; // 마법 공격 저항
	public float     SkillCoolTime; // 스킬 쿨 타임 (%)
	public float     ObjectDamage; // 오브젝트 피해
	public float     ObjectDamageBlock; // 오브젝트 피해 저항
	public float     BlockDisorder; // 무상태이상 명중
	public float     HpAttack; // HP공격력(%)
	public float     MpAttack; // MP공격력(%)
	public float     TrueDamage; // 마법방어력 무시
}
