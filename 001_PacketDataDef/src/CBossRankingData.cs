/*
 * Holds a rank, a rank name and a record value; Index round-trips through the private m_Idx.
 */
using System;

public class CBossRankingData : IReuseCellData
{
	private int m_Idx;
	public uint m_Rank;
	public string m_RankName;
	public uint m_Record;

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
