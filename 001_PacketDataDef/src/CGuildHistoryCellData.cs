/*
 * Holds a date string, a type code, a character name and a value per entry; Index is stored in
 * m_Idx.
 */
using System;

public class CGuildHistoryCellData : IReuseCellData
{
	private int m_Idx;
	public string m_strDate;
	public ushort m_Type;
	public string m_CharName;
	public uint m_Value;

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
