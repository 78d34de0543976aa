/*
 * Carries an optional SItemAlchemy; Index always reads 0 and ignores any value written to it.
 */
using System;

public class CAlchemyListCellData : IReuseCellData
{
	public SItemAlchemy? m_Def;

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
