/*
 * Grid cell for a warehouse slot: its item, slot state (Enable, Lock or Disable) and owning
 * window. Its ESlotType is a separate enum from CInvenSlotData's. Index is stored as set.
 */
using UnityEngine;

public class CWarehouseSlotData : IReuseCellData
{
	public enum ESlotType
	{
		Enable,
		Lock,
		Disable,
	}	
	int m_Idx;		// 슬롯 인덱스 번호(0~x)

	public CItem m_Item;
	public ESlotType m_SlotType;

	public CWarehouseWindow m_Win;

	//-----------------------------------------------------------------------------
	//
	//	IReuseCellData Interface Method
	//
	//-----------------------------------------------------------------------------
	public int Index
	{
		get { return m_Idx; }
		set { m_Idx = value; }
	}	
}
