/*
 * Holds guild details, namely ids, rank, exp, member count, level requirement, join bytes and
 * texts, tagged with an ECELLTYPE; Index is stored in m_Idx.
 */
using System;

public class CGuildInfoCelldata : IReuseCellData
{
	public enum ECELLTYPE
	{
		ECELLTYPE_NORMAL,
		ECELLTYPE_SUBSCRIPT,
		ECELLTYPE_SUBSCRIPT_NONE
	}

	private int m_Idx;
	/// <summary>
	/// Enum fields default to their first member, so a new object is ECELLTYPE_NORMAL until this is
	/// set.
	/// </summary>
	public CGuildInfoCelldata.ECELLTYPE m_InfoType;
	public ulong m_GuildIdx;
	public ulong m_MasterIdx;
	public uint m_GuildRank;
	public uint m_GuildExp;
	public ushort m_GuildMemberCnt;
	public ushort m_NeedCharLev;
	public byte m_GuildJoinState;
	public byte m_GuildJoinWait;
	public string m_GuildName;
	public string m_MasterName;
	public string m_RecruitMsg;

	public int Index
	{
		get
		{
			return this.m_Idx;
		}
		set
		{
			this.m_Idx = value;
		}
	}
}
