/*
 * Wraps an optional SAttendReward; Index is stored in m_Idx and read back unchanged.
 */
using System;

public class CAtendanceData : IReuseCellData
{
	private int m_Idx;
	public SAttendReward? m_AttendRwd;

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
