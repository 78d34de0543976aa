using System;
using System.Runtime.InteropServices;
/// <summary>
/// Layout must match the skill table record exactly; adding or reordering fields shifts every later
/// offset.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SSkillDEF
{
	public ushort     Id;					// 고유번호
	public uint     NameId;					// 스킬명
	public uint     IconId;					// 아이콘ID
	public ushort     GroupId;				// 그룹ID
	public ushort     GroupStep;			// 그룹순위
	public ushort     LinkId;				// 연계스킬ID
	public ushort     Type;					// 타입
	public ushort     Target;				// 대상타입
	public ushort     Scope;				// 적용범위
	public float     PhyFactor;				// 물리계수
	public float     MagFactor;				// 마법계수
	public float     Range;					// 거리
	public float     Angle;					// 각도
	public float     Distance;				// 떨어진거리
	public float     Speed;					// 발사체속도
	public float     Size;					// 범위크기
	public int     Mp;						// 소비MP
	public ushort     DamageType;			// 타격타입
	public int     Attack;					// 공격력
	public float     AttackRate; // 공격력(%)
	public float     Hit; // 명중
	public float     Critical; // 치명타 확률
	public float     CriticalAttack; // 치명타 공격
	public float     PenetrateRate; // 방어력 관통
	public float     NeglectRate; // 피해무시 확률
	public float     HpAttack; // HP 피해(%)
	public float     MpAttack; // MP 피해(%)
	public float     TrueDamage; // 데미지 고정 피해
	public uint     GearScore;         // 기어스코어
	public uint     CoolTime;				// 쿨타임
	public uint     CastingTime;			// 시전시간
	/// <summary>
	/// Count and CountDelayTime together describe how many times the skill fires and at what
	/// interval.
	/// </summary>
	public uint     Count;                  // 총 발동 수
	public uint     CountDelayTime;         // 발동 주기
	public uint     DelayTime;				// 홀딩시간
	public ushort     Weapon;				// 무기조건
	public ushort     ActionId;				// 액션
    public ushort InfluenceId;				// 영향력
	public ushort     ChildSkillId;  // 자식스킬ID
	public float     AggroFactor;// 증오계수
	public uint     SkillExplainId;	// 스킬설명(툴팁)
	public uint     SkillAbilityExplainId;	// 스킬능력치설명(추가설명)
	public uint     Attrib;				// 속성
}
