/// <summary>
/// Holds both an SIndunReward and an SArenaEventRankingReward; Index always returns 0 and setting
/// it does nothing.
/// </summary>
public class CArenaRewardCellData : IReuseCellData
{
	public SIndunReward m_IndunReward;
	public SArenaEventRankingReward m_ArenaReward;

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
