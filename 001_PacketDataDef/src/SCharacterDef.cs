/*
 * Fixed-layout definition record mixing ushort ids and positions, float caps, int limits and uint
 * model and text ids. Sequential layout makes declaration order the marshalled byte order, so
 * moving or retyping a field shifts every later offset.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

/// <summary>
/// With Pack 4 the offsets run: Race 0, Class 2, NameId 4, StartField 8, positions 10 and 12, the
/// two counts 14 and 16, then 2 padding bytes, so MoveSpeed lands at 20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
[Serializable]
public struct SCharacterDEF
{
	public ushort Race;
	public ushort Class;

	public uint NameId;
	public ushort StartField;

	public ushort StartPosX;
	public ushort StartPosY;

	public ushort InvenMaxCnt;
	public ushort WareHouseMaxCnt;

	public float MoveSpeed;

	public float AttackSpeed;
	public float Height;

	public float Size;

	public float		MaxMoveSpeed;
	public float		MaxAttackSpeed;
	public float		RandDamage;
	public float		MaxReflectDamage;
	public float		MinHit;
	public float		MinCritical;

	public float		MaxCritical;

	public float		MaxAbsorbHp;

	public float		MaxAbsorbMp;
	public float		MaxPenetrateRate;
	public float		MaxNeglectRate;

	public float		MaxPhyAttackBlock;
	public float		MaxMagAttackBlock;

	public float		MaxSkillCoolTime;
	public float		MaxObjectDamage;

	public float		MaxObjectDamageBlock;
	public float		MaxBlockDisorder;

	public float		MaxHpAttack;
	public float		MaxMpAttack;
	public int		MaxTp;
	public int		MaxMonsterList;

	public uint ModelId;
	public uint HairModelListId;
	public uint FaceModelListId;
	public uint BodyModelId;
	public uint HandModelId;
	public uint FootModelId;
	public uint SelectHairId;
	public uint SelectBodyId;
	public uint SelectHandId;
	public uint SelectFootId;
	public uint SelectWeaponId;

	public uint RaceTextId;
	public uint ClassTextId;
}
