using System;
using System.Runtime.InteropServices;
/// <summary>
/// Field order and types must match the monster table record; mixed ushort and uint fields rely on
/// Pack=4 padding.
/// </summary>
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SMonsterDEF
{
	public ushort     Id;		// 고유번호
	public uint     NameId;			// 이미지번호
	public ushort     Race;			// 종족
	public ushort     Class;		// 계급
	public ushort     Lev;			// 레벨
	public uint     MaxHp;		// 최대체력
	public uint     MaxMp;		// 최대마나
	/// <summary>
	/// Signed, unlike the other monster stats, so a negative value can be stored.
	/// </summary>
	public int     Exp;			// 제공경험치
	public uint     PhyAttack;		// 물리공격력
	public uint     PhyDefense;	// 물리방어력
	public uint     MagAttack;		// 마법공격력
	public uint     MagDefense;	// 마법방어력
	public float     Hit;			// 명중률
	public float     Dodge;		// 회피율
	public float     Critical;		// 치명타확률
	public float     CriticalAttack;	// 치명타공격력
	public float     CriticalBlock;	// 치명타저항력
	public float     MoveSpeed;	// 이동속도
	public float     AttackSpeed;	// 공격속도
	public uint     AttackDelay;	// 공격딜레이
	/// <summary>
	/// Min and max pairs bound a delay range; each pair is expected to have min not above max.
	/// </summary>
	public ushort     WanderDelayMin;// 배회딜레이최소
	public ushort     WanderDelayMax;// 배회딜레이최대
	public ushort     TraceDelayMin;// 추적딜레이최소
	public ushort     TraceDelayMax;// 추적딜레이최대
	public float     Sight;		// 시야거리
	public float     SightAngle;	// 시야각도
	public float     Height;		// 몸통높이
	public float     Size;			// 충돌체사이즈
	public float     RandDamage;	// 데미지변동폭
	public float     MinHit;		// 최소명중수치
	public float     MinCritical;	// 최소치명타수치
	public float     MaxCritical;	// 최대치명타수치
	public float     PhyAttackBlock;// 물리공격저항
	public float     MagAttackBlock;// 마법공격저항
	public uint     RecoverResetTime;// 회복량리셋시간
	public ushort     RecoverInfluenceId;// 회복량주는influenceId
	public uint     DisappearTime;// 사라지는시간
	public ushort     DropType;		// 드롭타입
	public ushort     DropListId;	// 드롭리스트
	public ushort     LinkSkillId;	// 연계스킬ID
	public uint     LifeTime;		// 소멸시간
	public uint     HurtSoundId;	// 공격/피격사운드
	public uint     ModelId;		// 모델ID
	/// <summary>
	/// The field name is kept as it stands because table loading may match it by name.
	/// </summary>
	public float     NameCardHight;// 네임카드높이
	public uint     AtlasId;		// 아틀라스ID
	public uint     Attrib;		// 속성
}
