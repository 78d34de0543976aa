/*
 * Holds an optional SIndunReward; Index always reads 0, and setting it does nothing.
 */
using System;

public class CDungeonRewardCellData : IReuseCellData
{
	public SIndunReward? m_IndunReward;

	public int Index
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}
}
