/*
 * Wraps an optional SGuildContribReward; Index reads back whatever value was last set.
 */
using System;

public class CGuildContribRewardCellData : IReuseCellData
{
	private int m_Idx;
	public SGuildContribReward? m_RewardData;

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
