/*
 * Pairs an id with an ARENAEVENTRANK_INFO; Index is fixed at 0 and drops writes.
 */
using System;

public class CArenaRankCellData : IReuseCellData
{
	public int m_Id;
	public PacketDataDef.ARENAEVENTRANK_INFO m_Info;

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
