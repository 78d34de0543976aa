/// <summary>
/// Holds a guild's idx, name and member count; Index is stored in the private m_Idx.
/// </summary>
public class CGuildSubScriptCellData : IReuseCellData
{
	private int m_Idx;
	public ulong m_GuildIdx;
	public string m_GuildName;
	public ushort m_MemberCnt;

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
