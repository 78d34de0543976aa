/*
 * Per-level stat record of uint and float fields in sequential layout.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

[StructLayout(LayoutKind.Sequential, Pack = 4)]
[System.Serializable]
public struct SCharacterLevDEF
{
	/// <summary>
	/// Lev is 2 bytes, so 2 padding bytes follow and PhyAttack starts at offset 4.
	/// </summary>
	public ushort Lev;
	
	public uint PhyAttack;
	public uint PhyDefense;

	public uint MagAttack;
	public uint MagDefense;

	public float	Hit;
	public float	Dodge;

	public float	Critical;

	public float	CriticalAttack;
	public float	CriticalBlock;

	public uint MaxHp;

	public uint	MaxMp;
	public float	PenetrateRate;
	public float	NeglectRate;

	public float	PhyAttackBlock;
	public float	MagAttackBlock;

	public uint	LevScore;
	public uint	SkillScore;
	public uint	AstraScore;
	public uint	ItemScore;
	public uint	WingScore;
	public float	PhyScoreFactor;
	public float	MagScoreFactor;
}
