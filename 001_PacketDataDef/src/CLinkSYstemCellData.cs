/*
 * Combines an optional SLinkSystemDef, a list of SLinkContenctDef and a grade; Index reads 0 and
 * ignores writes.
 */
using System;
using System.Collections.Generic;

public class CLinkSYstemCellData : IReuseCellData
{
	public SLinkSystemDef? m_LinkDef;
	public List<SLinkContenctDef> m_ContenctList;
	public ushort m_Grade;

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
