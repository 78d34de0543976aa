/// <summary>
/// Describes one reward by type and id with an amount range from m_MinAmount to m_MaxAmount; Index
/// is kept in m_Idx.
/// </summary>
public class CDecomposeResultData : IReuseCellData
{
	private int m_Idx;
	public ushort m_RewardType;
	public ushort m_RewardId;
	public int m_MinAmount;
	public int m_MaxAmount;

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
