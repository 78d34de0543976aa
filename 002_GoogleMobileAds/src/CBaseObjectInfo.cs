using UnityEngine;

/// <summary>
/// 객체 정보 셋
/// </summary>
public class CBaseObjectInfo
{
	public ushort					m_Race;			///< 종족
	public ushort					m_Class;		///< 클레스
	/// <summary>
	/// Cast to ECHARACTER_GENDER and used to pick gendered part models.
	/// </summary>
	public byte						m_Gender;		///< 성별
	public byte						m_Country;
	/// <summary>
	/// Hair and Face are indexes into the hair and face model lists of the race and class entry.
	/// </summary>
	public ushort					m_Hair;			///< 머리
	public ushort					m_Face;			///< 얼굴
	public ushort					m_Lev;			///< 레벨
	public ushort					m_FieldId;
	public ulong					m_Exp;
	public ulong					m_MaxExp;
	public ulong					m_TotalExp;
	public ushort					m_TransformId;
	public ushort					m_TransformLev;
	public float					m_MoveSpeed;	///< 이동속도
	public float					m_AttackSpeed;	///< 공격속도
	public float					m_Size;			///< 사이즈
	public float					m_LifeTime_sec;
}
