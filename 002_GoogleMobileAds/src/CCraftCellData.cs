/*
 * Grid cell carrying one craft item; Index is stored as set.
 */
using UnityEngine;

public class CCraftCellData : IReuseCellData
{
	public CItem m_Item;
	
	int m_idx;
	public int Index
	{
		get
		{
			return m_idx;
		}
		set
		{
			m_idx = value;
		}
	}
}
