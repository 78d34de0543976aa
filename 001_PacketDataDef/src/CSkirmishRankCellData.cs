/// <summary>
/// Holds a rank, character idx, name, race, class, level, gender, and kills and deaths as uint;
/// Index always returns 0.
/// </summary>
public class CSkirmishRankCellData : IReuseCellData
{
	public ushort m_Id;
	public ulong Idx;
	public uint Rank;
	public string szName;
	public ushort Race;
	public ushort Class;
	public ushort Lev;
	public byte Gender;
	public uint Kill;
	public uint Death;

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
