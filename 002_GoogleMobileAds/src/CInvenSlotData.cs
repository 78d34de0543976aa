/*
 * Grid cell for an inventory slot: its position, slot state (Enable, Lock or Disable) and owning
 * window. Index keeps whatever slot number is assigned.
 */
using UnityEngine;

public class CInvenSlotData : IReuseCellData
{
	private int m_Idx;		// 슬롯 인덱스 번호(0~x)

	public ushort m_ItemSlotPos;
	public ESlotType m_SlotType;

	public CInventoryWindow m_Win;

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

	public enum ESlotType
	{
		Enable,
		Lock,
		Disable,
	}
}
