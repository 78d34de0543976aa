/*
 * Holds items chosen for decomposition, one per icon position, and keeps a grid of expected
 * rewards in step with them. Each chosen item is locked, and its decompose, enhance-material and
 * reforge rewards are merged into grid rows keyed by reward id and type; removing the item
 * subtracts the same amounts. Init_Decompose must run first, since it creates the icon and item
 * arrays that every other method indexes. An icon's Data holds the slot index of the item it
 * shows, or 0xffff when the slot is empty, and OnIconClick passes that value back to DelItem.
 * OnBtnDecompose checks inventory room and sends the held items' slot positions to the network
 * manager. UpdateResult plays an effect and clears everything afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CPetDecompose : MonoBehaviour
{
	public CPetWindow m_PetWindow;
	public UIReuseGrid m_Grid;
	/// <summary>
	/// Its length fixes how many items can be held at once; m_Item and m_ItemIcon are sized from it
	/// and share its indices.
	/// </summary>
	public GameObject[] m_IconPos;

	/// <summary>
	/// Slot i holds the item shown by m_ItemIcon[i], or null when the slot is free; held items stay
	/// locked until they are released.
	/// </summary>
	CItem[] m_Item;
	CIcon2D[]	m_ItemIcon;

	/// <summary>
	/// The arrays are created only on the first call, but a new icon is created at every position
	/// on each call.
	/// </summary>
	public void Init_Decompose()
	{
		m_Grid.InitData();
		if( null == m_ItemIcon )
		{
			m_ItemIcon = new CIcon2D[m_IconPos.Length];
		}

		if( null == m_Item )
		{
			m_Item = new CItem[m_IconPos.Length];
		}

		for( int i = 0; i < m_IconPos.Length; ++i )
		{
			m_ItemIcon[i] = Global.WindowMgr.CreateIcon2D(m_IconPos[i], this, "OnIconClick").GetComponent<CIcon2D>();
			// 0xffff equals UInt16.MaxValue, which DelItem treats as "no slot".
			m_ItemIcon[i].Data = (ushort)0xffff;
		}
	}
	
	/// <summary>
	/// Unlocks each held item before dropping it, then empties the grid outright instead of
	/// subtracting rewards item by item.
	/// </summary>
	public void Clear()
	{
		m_Grid.ClearItem();
		if( null != m_Item )
		{
			for( int i = 0; i < m_Item.Length; ++i )
			{
				if( null != m_Item[i] )
				{
					m_Item[i].SetLock(false, true);
					m_Item[i] = null;
				}
			}
		}



		if( null != m_ItemIcon )
		{
			for( int i = 0; i < m_ItemIcon.Length; ++i )
			{
				m_ItemIcon[i].Reset();
				m_ItemIcon[i].Data = (ushort)0xffff;
			}
		}
	}


	public void SetItem( CItem Item )
	{
		SetDecomposeItem( Item );
	}

	/// <summary>
	/// Rejects a null item, an item without a definition, a DecomposeId of 0, an item whose
	/// inventory slot is already held, and the case where every slot is full.
	/// </summary>
	private void SetDecomposeItem( CItem Item )
	{
		if( null == Item )
			return;

		if( false== Item.ItemDef.HasValue )
			return;
		
		if( 0 == Item.ItemDef.Value.DecomposeId )
			return;

		if( true == IsSlot(Item.m_SlotPos) )
			return;

		ushort Index = EmptySlot();
		if( UInt16.MaxValue == Index )
			return;
		
		m_Item[Index] = Item;
		
		m_Item[Index].SetLock(true, true);
		m_ItemIcon[Index].SetItem(m_Item[Index]);
		// The slot index stored in Data lets a click on this icon find the item to remove.
		m_ItemIcon[Index].Data = Index;

		AddDecomposeResult(Item);
	}

	/// <summary>
	/// Undoes SetDecomposeItem for one slot. The item must still be in m_Item while
	/// DeleteDecomposeResult runs, because that method reads its definition, count and levels.
	/// </summary>
	private void DelItem( ushort IDX )
	{
		if( UInt16.MaxValue == IDX )
			return;

		if( null == m_Item[(int)IDX] )
			return;
		
		m_Item[(int)IDX].SetLock(false, true);

		DeleteDecomposeResult(m_Item[(int)IDX]);

		m_ItemIcon[(int)IDX].Reset();
		m_ItemIcon[(int)IDX].Data = (ushort)0xffff;
		
		m_Item[(int)IDX] = null;
	}

	/// <summary>
	/// Returns the first free index, or UInt16.MaxValue when every slot is taken.
	/// </summary>
	private ushort EmptySlot()
	{
		for( ushort i = 0; i < m_Item.Length; ++i )			
		{
			if( null == m_Item[i] )
				return i;
		}
		
		return UInt16.MaxValue;
	}

	private bool IsSlot( ushort SlotPos )
	{
		for( ushort i = 0; i < m_Item.Length; ++i )			
		{
			if( null != m_Item[i] )
			{
				if( m_Item[i].m_SlotPos == SlotPos )
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Merges three reward sources into the grid: the decompose list scaled by stack count, the
	/// enhance materials for the current enhance level, and the reforge entry for the current
	/// reforge level. For example, an entry with MinAmount 2 and MaxAmount 5 on a stack of 3 adds 6
	/// to 15 to the matching row, or creates a new row of 6 to 15.
	/// </summary>
	private void AddDecomposeResult( CItem Item )
	{
		if( true == Item.ItemDef.HasValue )
		{
			List<SItemDecompose> kSItemDecomposeList = IGlobal.DataMgr.GetItemDecomposeList( Item.ItemDef.Value.DecomposeId );
			
			if( null != kSItemDecomposeList )
			{
				for( int nCount = 0; nCount < kSItemDecomposeList.Count; ++nCount )
				{
					bool IsAddJob = true;
					List<IReuseCellData> datalist = m_Grid.DataList;
					for( int i = 0; i < datalist.Count; ++i )
					{
						CDecomposeResultData Data = (CDecomposeResultData)datalist[i];
						if( Data.m_RewardId == kSItemDecomposeList[nCount].ItemId )
						{
							if( Data.m_RewardType == kSItemDecomposeList[nCount].Type )
							{
								Data.m_MinAmount += (int)(kSItemDecomposeList[nCount].MinAmount*Item.GetItemCount());
								Data.m_MaxAmount += (int)(kSItemDecomposeList[nCount].MaxAmount*Item.GetItemCount());
								IsAddJob = false;
								
								break;
							}
						}
					}
					
					
					if( true== IsAddJob )
					{
						// A new row is created only when both bounds are nonzero, whereas an
						// existing row is updated with any amounts.
						if( kSItemDecomposeList[nCount].MinAmount != 0 )
						{
							if( kSItemDecomposeList[nCount].MaxAmount != 0 )
							{
								CDecomposeResultData AddData = new	CDecomposeResultData();
								AddData.m_RewardId = kSItemDecomposeList[nCount].ItemId;
								AddData.m_RewardType = kSItemDecomposeList[nCount].Type;
								AddData.m_MinAmount = (int)(kSItemDecomposeList[nCount].MinAmount*Item.GetItemCount());
								AddData.m_MaxAmount = (int)(kSItemDecomposeList[nCount].MaxAmount*Item.GetItemCount());
								m_Grid.AddItem(AddData);
							}
						}
					}
				}
			}


			SItemEnhance? kSItemEnhanceDef = IGlobal.DataMgr.GetItemEnhance( Item.ItemDef.Value.EnhanceId, Item.GetEnhanced() );
			if( true == kSItemEnhanceDef.HasValue )
			{
				List<SItemEnhanceMaterial> ItemEnhanceMaterialList = IGlobal.DataMgr.GetItemEnhanceMaterial(kSItemEnhanceDef.Value.MaterialListId);
				if( null!=ItemEnhanceMaterialList )
				{
					for( int ep = 0; ep < ItemEnhanceMaterialList.Count; ++ep )
					{
						// Only type 0 materials with a positive maximum are counted, merged as
						// reward type 0 and not scaled by stack count.
						if( 0 < ItemEnhanceMaterialList[ep].MaxAmount )
						{
							if( 0 == ItemEnhanceMaterialList[ep].Type )
							{
								bool bIsNewItem = true;
								List<IReuseCellData> datalist = m_Grid.DataList;
								for( int i = 0; i < datalist.Count; ++i )
								{
									CDecomposeResultData Data = (CDecomposeResultData)datalist[i];
									if( Data.m_RewardId == ItemEnhanceMaterialList[ep].ObjectId &&  
										Data.m_RewardType == 0)
									{
										Data.m_MinAmount +=  ItemEnhanceMaterialList[ep].MinAmount;
										Data.m_MaxAmount +=  ItemEnhanceMaterialList[ep].MaxAmount;
										bIsNewItem = false;
										
										break;
									}
								}
								
								if( true == bIsNewItem )
								{
									if( ItemEnhanceMaterialList[ep].MinAmount != 0 )
									{
										if( ItemEnhanceMaterialList[ep].MaxAmount != 0 )
										{
											CDecomposeResultData AddData = new CDecomposeResultData();
											AddData.m_RewardId = ItemEnhanceMaterialList[ep].ObjectId;
											AddData.m_RewardType = 0;
											AddData.m_MinAmount = ItemEnhanceMaterialList[ep].MinAmount;
											AddData.m_MaxAmount = ItemEnhanceMaterialList[ep].MaxAmount;
											m_Grid.AddItem(AddData);
										}
									}
								}
							}
						}
					}
				}
			}


			// The reforge entry adds a single item reward, unscaled. Unlike the other sources, it
			// creates a new row even when MinItemAmount is 0.
			SItemReforge? kSItemReforgeDef = IGlobal.DataMgr.GetItemReforge( Item.ItemDef.Value.ReforgeId, Item.GetReforgeLev() );
			if( true == kSItemReforgeDef.HasValue )
			{
				if( 0 < kSItemReforgeDef.Value.MaxItemAmount )
				{
					bool bIsNewItem = true;
					List<IReuseCellData> datalist = m_Grid.DataList;
					for( int i = 0; i < datalist.Count; ++i )
					{
						CDecomposeResultData Data = (CDecomposeResultData)datalist[i];
						if( Data.m_RewardId == kSItemReforgeDef.Value.ItemId && 
							Data.m_RewardType == 0)
						{
							Data.m_MinAmount +=  kSItemReforgeDef.Value.MinItemAmount;
							Data.m_MaxAmount +=  kSItemReforgeDef.Value.MaxItemAmount;
							bIsNewItem = false;
							
							break;
						}
					}
					
					if( true == bIsNewItem )
					{
						CDecomposeResultData AddData = new CDecomposeResultData();
						AddData.m_RewardId = kSItemReforgeDef.Value.ItemId;
						AddData.m_RewardType = 0;
						AddData.m_MinAmount = kSItemReforgeDef.Value.MinItemAmount;
						AddData.m_MaxAmount = kSItemReforgeDef.Value.MaxItemAmount;
						m_Grid.AddItem(AddData);
					}
				}
			}
		}
		
		// The grid is refreshed once, after all merges are done.
		m_Grid.UpdateAllCellData();
	}
	
	/// <summary>
	/// Mirrors AddDecomposeResult with the same lookups and filters, subtracting the same amounts.
	/// A row is removed once both its minimum and maximum reach zero or below, so a row shared by
	/// several items stays until its last contributor is removed.
	/// </summary>
	private void DeleteDecomposeResult( CItem Item )
	{
		if( true == Item.ItemDef.HasValue )
		{
			List<SItemDecompose> kSItemDecomposeList = IGlobal.DataMgr.GetItemDecomposeList( Item.ItemDef.Value.DecomposeId );
			
			if( null != kSItemDecomposeList )
			{
				for( int nCount = 0; nCount < kSItemDecomposeList.Count; ++nCount )
				{
					List<IReuseCellData> datalist = m_Grid.DataList;
					for( int i = 0; i < datalist.Count; ++i )
					{
						CDecomposeResultData Data = (CDecomposeResultData)datalist[i];
						if( Data.m_RewardId == kSItemDecomposeList[nCount].ItemId )
						{
							if( Data.m_RewardType == kSItemDecomposeList[nCount].Type )
							{
								Data.m_MinAmount -= (int)(kSItemDecomposeList[nCount].MinAmount*Item.GetItemCount());
								Data.m_MaxAmount -= (int)(kSItemDecomposeList[nCount].MaxAmount*Item.GetItemCount());
								if( 0>=Data.m_MinAmount && 0>=Data.m_MaxAmount )
								{
									m_Grid.RemoveItem(Data);
								}
								break;
							}
						}
					}
				}
			}

			
			SItemEnhance? kSItemEnhanceDef = IGlobal.DataMgr.GetItemEnhance( Item.ItemDef.Value.EnhanceId, Item.GetEnhanced() );
			if( true == kSItemEnhanceDef.HasValue )
			{
				List<SItemEnhanceMaterial> ItemEnhanceMaterialList = IGlobal.DataMgr.GetItemEnhanceMaterial(kSItemEnhanceDef.Value.MaterialListId);
				if( null!=ItemEnhanceMaterialList )
				{
					for( int ep = 0; ep < ItemEnhanceMaterialList.Count; ++ep )
					{
						if( 0 < ItemEnhanceMaterialList[ep].MaxAmount )
						{
							if( 0 == ItemEnhanceMaterialList[ep].Type )
							{
								List<IReuseCellData> datalist = m_Grid.DataList;
								for( int i = 0; i < datalist.Count; ++i )
								{
									CDecomposeResultData Data = (CDecomposeResultData)datalist[i];
									if( Data.m_RewardId == ItemEnhanceMaterialList[ep].ObjectId && Data.m_RewardType == 0)
									{
										Data.m_MinAmount -= ItemEnhanceMaterialList[ep].MinAmount;
										Data.m_MaxAmount -= ItemEnhanceMaterialList[ep].MaxAmount;
										if( 0>=Data.m_MinAmount && 0>=Data.m_MaxAmount )
										{
											m_Grid.RemoveItem(Data);
										}
										break;
									}
								}
							}
						}
					}
				}
			}


			SItemReforge? kSItemReforgeDef = IGlobal.DataMgr.GetItemReforge( Item.ItemDef.Value.ReforgeId, Item.GetReforgeLev() );
			if( true == kSItemReforgeDef.HasValue )
			{
				if( 0 < kSItemReforgeDef.Value.MaxItemAmount )
				{
					List<IReuseCellData> datalist = m_Grid.DataList;
					for( int i = 0; i < datalist.Count; ++i )
					{
						CDecomposeResultData Data = (CDecomposeResultData)datalist[i];
						if( Data.m_RewardId == kSItemReforgeDef.Value.ItemId && 
							Data.m_RewardType == 0)
						{
							Data.m_MinAmount -= kSItemReforgeDef.Value.MinItemAmount;
							Data.m_MaxAmount -= kSItemReforgeDef.Value.MaxItemAmount;
							if( 0>=Data.m_MinAmount && 0>=Data.m_MaxAmount )
							{
								m_Grid.RemoveItem(Data);
							}
							
							break;
						}
					}
				}
			}
		}

		m_Grid.UpdateAllCellData();
	}



	/// <summary>
	/// An empty icon carries 0xffff, which DelItem ignores.
	/// </summary>
	public void OnIconClick( CBaseIcon Icon )
	{
		DelItem( (ushort)Icon.Data );
	}
	
	
	public void UIReset()
	{
		Clear();
	}


	/// <summary>
	/// Clear runs as the effect's callback, with 1.3f passed along, so the held items stay locked
	/// and shown until that callback fires.
	/// </summary>
	public void UpdateResult()
	{
		m_PetWindow.SelectPetItem = null;
		
		CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
		Window.ShowWorkEffect( gameObject, ShowResult, 1.3f );
	}
	
	private void ShowResult()
	{
		Clear();
	}


	/// <summary>
	/// Counts type 0 reward rows for which the item manager finds no inventory slot for the maximum
	/// amount. It fails with a popup only when that count exceeds the number of empty inventory
	/// slots; rows of other types are not checked.
	/// </summary>
	private bool CheckInven()
	{
		ushort LackCount = 0;
		
		List<IReuseCellData> datalist = m_Grid.DataList;
		for( int i = 0; i < datalist.Count; ++i )
		{
			CDecomposeResultData Data = (CDecomposeResultData)datalist[i];
			if( 0 == Data.m_RewardType )
			{
				ushort slot;
				if( Global.ItemMgr.EmptySlot_Inven(Data.m_RewardId, (uint)Data.m_MaxAmount, out slot) == false )
				{
					LackCount++;
				}
			}
		}
		if( LackCount > Global.ItemMgr.EmptySlotCount_Inven() )
		{
			Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( 1603 ) );
			return false;
		}

		return true;
	}
	
	// 분해 버튼
	public void OnBtnDecompose()
	{
		if( null == m_Item )
		{
			Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( 1607 ) );
			return;
		}

		// Sends only when the inventory check passes and the item network lock is off. If no item
		// is held, the error popup is shown instead of sending.
		if( true == CheckInven() && false == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) )
		{
			List<ushort>	send_item = null;
			for( int i = 0; i < m_Item.Length; ++i )
			{
				if( null != m_Item[i] )
				{
					if( null == send_item )
						send_item = new List<ushort>();
					
					send_item.Add( m_Item[i].m_SlotPos );
				}
			}
			if( null == send_item )
			{
				Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( 1607 ) );
				return;
			}

			Global.NetworkMgr.ReqDecomposeItem(send_item);
		}
	}

	public void OnCancel()
	{
		Clear();
	}
	
	/// <summary>
	/// The pet window is told to close first, then the held items are unlocked and the grid is
	/// emptied.
	/// </summary>
	public void OnCloseBtn()
	{
		m_PetWindow.CloseDecompose();
		
		Clear();
	}

}
