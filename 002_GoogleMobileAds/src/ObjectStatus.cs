using System;
using UnityEngine;

/// <summary>
/// 기본 객체 상태 셋
/// </summary>
public class CBaseObjectStatus
{
	public int			m_MaxHP;						///< 최대 HP
	public int			m_MaxMP;						///< 최대 MP
	public int			m_MaxTP;						///<	최대 TP
	public int			m_HP;							///< 현재 HP
	public int			m_MP;							///< 현재 MP
	public int			m_TP;                           ///< 현재 TP
	public uint LevScore;
	public uint SkillScore;
	public uint AstraScore;
	public uint ItemScore;
	public uint WingScore;
}

/// <summary>
/// 객체의 확장 상태 값
/// </summary>
public class CBaseObjectStatusEx
{
	/// <summary>
	/// Indexed by ESTATUS_TYPE; MAX is only the length, so getting it returns 0 and setting it does
	/// nothing.
	/// </summary>
	public float[] m_Status = new float[(int)ESTATUS_TYPE.MAX];

	public float GetStatus(ESTATUS_TYPE Type)
	{
		if (Type == ESTATUS_TYPE.MAX)
		{
			return 0;
		}

		return m_Status[(int)Type];
	}

	public void SetStatus(ESTATUS_TYPE Type, float Value)
	{
		if (Type == ESTATUS_TYPE.MAX)
		{
			return;
		}

		m_Status[(int)Type] = Value;
	}
}
