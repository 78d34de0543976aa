/*
 * Combines a contribution flag and type, an optional SGuildContrib and a list of
 * SGuildContribReward; Index is kept in m_Idx, and m_RewardList is null until assigned.
 */
using System;
using System.Collections.Generic;

public class CGuildContribCellData : IReuseCellData
{
	private int m_Idx;
	public bool m_bContrib;
	public ushort m_iContribType;
	public SGuildContrib? m_ContribData;
	public List<SGuildContribReward> m_RewardList;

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
