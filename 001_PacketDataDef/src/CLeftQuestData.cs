/*
 * Describes a quest entry with quest and item ids, name, explanation and progress text, state,
 * type and a sprite-selection flag; Index is kept in m_Idx.
 */
using System;

public class CLeftQuestData : IReuseCellData
{
	private int m_Idx;
	public ushort m_QuestIdx;
	public ushort m_UseItemId;
	public string m_QuestName;
	public string m_QuestExplain;
	public string m_QuestProgress;
	public EQUEST_STATE m_State;
	public EQUEST_TYPE m_QuestType;
	public bool m_bSelectSprite;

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
