/// <summary>
/// Holds a quest id and an SQuestDEF; Index is stored in m_Index.
/// </summary>
public class CNcpQuestCellData : IReuseCellData
{
	public uint m_QuestId;
	public SQuestDEF m_Def;
	private int m_Index;

	public int Index
	{
		get
		{
			return this.m_Index;
		}
		set
		{
			this.m_Index = value;
		}
	}
}
