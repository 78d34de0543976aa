/// <summary>
/// Flat record of one ranking row: rank, character idx, name, race, class, level, gender, country,
/// gear score, total exp, running time, clear round and count, kills and deaths; Index always reads
/// 0.
/// </summary>
public class CRankCellData : IReuseCellData
{
	public ushort m_Id;
	public uint Rank;
	public ulong Idx;
	public string szName;
	public ushort Race;
	public ushort Class;
	public ushort Lev;
	public byte Gender;
	public byte Country;
	public uint GearScore;
	public long TotalExp;
	public uint RunningTime;
	public ushort ClearRound;
	public uint ClearCount;
	public uint Kill;
	public ushort Death;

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
