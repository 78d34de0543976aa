/*
 * Holds a quest id, name, explanation and EQUEST_STATE; Index reads back the value stored in
 * m_Idx.
 */
using System;

public class CQuestData : IReuseCellData
{
	private int m_Idx;
	public ushort m_QuestIdx;
	public string m_QuestName;
	public string m_QuestExplain;
	public EQUEST_STATE m_State;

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
