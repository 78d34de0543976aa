/*
 * Runs a decomposition window where the player puts items into a fixed set of slots, one per icon
 * position, and sees a merged list of possible rewards in a reusable grid. SetItem screens an item
 * and asks for confirmation in some cases; SetDecomposeItem then locks the item into the first
 * free slot, and AddDecomposeResult merges its rewards into the grid rows. Clicking an icon calls
 * DelItem, and DeleteDecomposeResult takes the same amounts back out. OnBtnDecompose checks
 * inventory space and the item network lock before sending the slot positions of the placed items.
 * Clear unlocks and empties everything on deactivation, cancel, reset, or after the result effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CDecomposeWindow : CWindow
{
	/// <summary>
	/// Marks "no slot". Empty icons hold it in Data, and EmptySlot returns it when every slot is
	/// full.
	/// </summary>
	private const ushort EMPTY_SLOT_INDEX = 65535;
	private const uint TEXT_DECOMPOSE_OPTION_ERROR = 2499;
	private const uint TEXT_DECOMPOSE_CONFIRM = 342;
	private const int SUBTYPE_RECALL_ITEM = 304;
	private const int REWARD_TYPE_ITEM = 0;
	private const short ERROR_DECOMPOSITION_MISMATCHING_EMPTY_SPACE = -1603;
	private const short ERROR_DECOMPOSITION_EMPTY = -1607;

	public UIReuseGrid m_Grid;
	public GameObject[] m_IconPos;
	public UIButton m_DecomposeBtn;

	/// <summary>
	/// Parallel to m_ItemIcon and m_IconPos by index. A null entry is a free slot, and a filled
	/// slot's icon Data holds that same index.
	/// </summary>
	private CItem[] m_Item;
	private CIcon2D[] m_ItemIcon;

	/// <summary>
	/// The arrays are allocated only when null, so later calls keep their contents. Each icon is
	/// bound to OnIconClick and starts out empty.
	/// </summary>
	protected override void InitWindow()
	{
		m_Grid.InitData(null);

		if (m_ItemIcon == null)
		{
			m_ItemIcon = new CIcon2D[m_IconPos.Length];
		}

		if (m_Item == null)
		{
			m_Item = new CItem[m_IconPos.Length];
		}

		for (int i = 0; i < m_IconPos.Length; ++i)
		{
			m_ItemIcon[i] = Global.WindowMgr.CreateIcon2D(m_IconPos[i], this, "OnIconClick").GetComponent<CIcon2D>();
			m_ItemIcon[i].Data = EMPTY_SLOT_INDEX;
		}
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);
		
		// Only deactivation clears the slots; reactivating keeps what was placed.
		if (false == bActive)
		{
			Clear(bActive);
		}
	}

	/// <summary>
	/// Each placed item is unlocked before its reference is dropped, so it does not stay locked
	/// once it leaves the window. The grid rows are cleared outright because every slot ends up
	/// empty.
	/// </summary>
	void Clear(bool bActive)
	{
		m_Grid.ClearItem(bActive);

		if (null != m_Item)
		{
			for (int i = 0; i < m_Item.Length; ++i)
			{
				if (null != m_Item[i])
				{
					m_Item[i].SetLock(false);
					m_Item[i] = null;
				}
			}
		}

		if (null != m_ItemIcon)
		{
			for (int i = 0; i < m_ItemIcon.Length; ++i)
			{
				m_ItemIcon[i].Reset(true);
				m_ItemIcon[i].Data = EMPTY_SLOT_INDEX;
			}
		}
	}

	/// <summary>
	/// The checks reject a null item, one with no definition, one with DecomposeId 0, and one
	/// already placed (matched by m_SlotPos). An item with any option is refused with a message
	/// box.
	/// </summary>
	public void SetItem(CItem Item)
	{
		if (null == Item)
			return;

		if (false == Item.ItemDef.HasValue)
			return;

		if (Item.ItemDef.Value.DecomposeId == 0)
			return;

		if (true == IsSlot(Item.m_SlotPos))
			return;

		if (0 < Item.GetOptionCount())
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(TEXT_DECOMPOSE_OPTION_ERROR), EMSG_BOX_STYLE.EMBS_OK, this, null);
			return;
		}

		// IsOk is set by unique grade, any enhancement, or subtype SUBTYPE_RECALL_ITEM. In those
		// cases the item is placed only after a yes in the dialog; otherwise it is placed at once.
		bool IsOk = false;

		if (Item.GetItemGrade() == EITEM_GRADE.EIG_UNIQUE)
		{
			IsOk = true;
		}

		if (0 < Item.GetEnhanced())
		{
			IsOk = true;
		}

		if (Item.ItemDef.HasValue)
		{
			if (Item.ItemDef.Value.SubType == SUBTYPE_RECALL_ITEM)
			{
				IsOk = true;
			}
		}

		if (false == IsOk)
		{
			SetDecomposeItem(Item);
		}
		else
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(TEXT_DECOMPOSE_CONFIRM), EMSG_BOX_STYLE.EMBS_YESNO, this, delegate(bool bResult)
					{
						if (true == bResult)
						{
							SetDecomposeItem(Item);
						}
					}
				);
		}
	}

	/// <summary>
	/// Repeats SetItem's checks because it is public and also runs later from the dialog callback,
	/// by which time the slots may have changed. If all slots are full it returns silently.
	/// </summary>
	public void SetDecomposeItem(CItem Item)
	{
		if (null == Item)
			return;

		if (false == Item.ItemDef.HasValue)
			return;

		if (Item.ItemDef.Value.DecomposeId == 0)
			return;

		if (true == IsSlot(Item.m_SlotPos))
			return;

		ushort Empty = EmptySlot();
		if (EMPTY_SLOT_INDEX == Empty)
			return;

		m_Item[Empty] = Item;
		Item.SetLock(true);

		m_ItemIcon[Empty].SetItem(Item);
		// Setting Data to the slot index is what lets OnIconClick map the clicked icon back to its
		// slot.
		m_ItemIcon[Empty].Data = Empty;

		AddDecomposeResult(Item);
	}

	/// <summary>
	/// IDX comes from icon Data, so a click on an empty icon passes EMPTY_SLOT_INDEX and does
	/// nothing.
	/// </summary>
	void DelItem(ushort IDX)
	{
		if (EMPTY_SLOT_INDEX == IDX)
			return;
		
		if (null == m_Item[IDX])
			return;

		m_Item[IDX].SetLock(false);

		// This must run before the slot is nulled, because the subtraction needs the item's count,
		// enhancement and reforge level.
		DeleteDecomposeResult(m_Item[IDX]);

		m_ItemIcon[IDX].Reset(true);
		m_ItemIcon[IDX].Data = EMPTY_SLOT_INDEX;

		m_Item[IDX] = null;
	}
	
	/// <summary>
	/// Returns the lowest free index; for slots [A, null, B] it returns 1.
	/// </summary>
	ushort EmptySlot()
	{
		for (ushort i = 0; i < m_Item.Length; ++i)
		{
			if (null == m_Item[i])
			{
				return i;
			}
		}
		
		return EMPTY_SLOT_INDEX;
	}
	
	bool IsSlot(ushort SlotPos)
	{
		for (ushort i = 0; i < m_Item.Length; ++i)
		{
			if (null != m_Item[i])
			{
				if (m_Item[i].m_SlotPos == SlotPos)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Rows are keyed by reward id and reward type. A matching row has its min and max increased;
	/// otherwise a new row is added.
	/// </summary>
	void AddDecomposeResult(CItem Item)
	{
		if (Item.ItemDef.HasValue)
		{
			List<SItemDecompose> def = IGlobal.DataMgr.GetItemDecomposeList(Item.ItemDef.Value.DecomposeId);
			if (null != def)
			{
				for (int i = 0; i < def.Count; ++i)
				{
					List<IReuseCellData> Datas = m_Grid.DataList;

					bool IsAdd = true;
					for (int j = 0; j < Datas.Count; ++j)
					{
						CDecomposeResultData Result = Datas[j] as CDecomposeResultData;

						if (Result.m_RewardId == def[i].ItemId)
						{
							if (Result.m_RewardType == def[i].Type)
							{
								// Decompose amounts are scaled by the stack count and cast to int.
								// For table values 2..5 and a count of 3, the row gains 6..15.
								Result.m_MinAmount += (int)(def[i].MinAmount * Item.GetItemCount());
								Result.m_MaxAmount += (int)(def[i].MaxAmount * Item.GetItemCount());
								IsAdd = false;
								break;
							}
						}
					}

					// A new row is created only when both amounts are nonzero, whereas an existing
					// row is updated even with zero amounts.
					if (true == IsAdd)
					{
						if (0 != def[i].MinAmount)
						{
							if (0 != def[i].MaxAmount)
							{
								CDecomposeResultData Result = new CDecomposeResultData();
								Result.m_RewardId = def[i].ItemId;
						        Result.m_RewardType = def[i].Type;
								Result.m_MinAmount = (int)(def[i].MinAmount * Item.GetItemCount());
								Result.m_MaxAmount = (int)(def[i].MaxAmount * Item.GetItemCount());
								m_Grid.AddItem(Result);
							}
						}
					}
				}
			}

			// Enhancement materials are looked up at the item's current enhance level. Only
			// entries of type 0 with MaxAmount above 0 count, and they are not scaled by stack
			// count.
			SItemEnhance? EnhanceDef = IGlobal.DataMgr.GetItemEnhance(Item.ItemDef.Value.EnhanceId, Item.GetEnhanced());
			if (EnhanceDef.HasValue)
			{
				List<SItemEnhanceMaterial> MDef = IGlobal.DataMgr.GetItemEnhanceMaterial(EnhanceDef.Value.MaterialListId);
				if (null != MDef)
				{
					for (int i = 0; i < MDef.Count; ++i)
					{
						if (0 < MDef[i].MaxAmount)
						{
							if (0 == MDef[i].Type)
							{
								List<IReuseCellData> Datas = m_Grid.DataList;
								bool IsAdd = true;
								for (int j = 0; j < Datas.Count; ++j)
								{
									CDecomposeResultData Result = Datas[j] as CDecomposeResultData;

									if (Result.m_RewardId == MDef[i].ObjectId && Result.m_RewardType == 0)
									{
										Result.m_MinAmount += MDef[i].MinAmount;
										Result.m_MaxAmount += MDef[i].MaxAmount;
										IsAdd = false;
										break;
									}
								}

								if (true == IsAdd)
								{
									if (0 != MDef[i].MinAmount)
									{
										if (0 != MDef[i].MaxAmount)
										{
											CDecomposeResultData Result = new CDecomposeResultData();
											Result.m_RewardId = MDef[i].ObjectId;
											Result.m_RewardType = 0;
											Result.m_MinAmount = MDef[i].MinAmount;
											Result.m_MaxAmount = MDef[i].MaxAmount;
											m_Grid.AddItem(Result);
										}
									}
								}
							}
						}
					}
				}
			}

			// The reforge reward adds one item-type row whenever MaxItemAmount is positive, even
			// if MinItemAmount is 0.
			SItemReforge? ReforgeDef = IGlobal.DataMgr.GetItemReforge(Item.ItemDef.Value.ReforgeId, Item.GetReforgeLev());
			if (ReforgeDef.HasValue)
			{
				if (0 < ReforgeDef.Value.MaxItemAmount)
				{
					List<IReuseCellData> Datas = m_Grid.DataList;
					bool IsAdd = true;
					for (int j = 0; j < Datas.Count; ++j)
					{
						CDecomposeResultData Result = Datas[j] as CDecomposeResultData;

						if (Result.m_RewardId == ReforgeDef.Value.ItemId && Result.m_RewardType == 0)
						{
							Result.m_MinAmount += ReforgeDef.Value.MinItemAmount;
							Result.m_MaxAmount += ReforgeDef.Value.MaxItemAmount;
							IsAdd = false;
							break;
						}
					}
					
					if (true == IsAdd)
					{
						CDecomposeResultData Result = new CDecomposeResultData();
						Result.m_RewardId = ReforgeDef.Value.ItemId;
						Result.m_RewardType = 0;
						Result.m_MinAmount = ReforgeDef.Value.MinItemAmount;
						Result.m_MaxAmount = ReforgeDef.Value.MaxItemAmount;
						m_Grid.AddItem(Result);
					}
				}
			}
		}

		// The grid is refreshed once, after all three sources are merged.
		m_Grid.UpdateAllCellData();
	}
	
	/// <summary>
	/// Mirrors AddDecomposeResult, so the item must be in the same state as when it was added for
	/// the totals to return exactly. If a row was 8..20 from two items and the one that gave 6..15
	/// is removed, the row is left at 2..5.
	/// </summary>
	void DeleteDecomposeResult(CItem Item)
	{
		if (Item.ItemDef.HasValue)
		{
			List<SItemDecompose> def = IGlobal.DataMgr.GetItemDecomposeList(Item.ItemDef.Value.DecomposeId);
			if (null != def)
			{
				for (int i = 0; i < def.Count; ++i)
				{
					List<IReuseCellData> Datas = m_Grid.DataList;
					for (int j = 0; j < Datas.Count; ++j)
					{
						CDecomposeResultData Result = Datas[j] as CDecomposeResultData;

						if (Result.m_RewardId == def[i].ItemId)
						{
							if (Result.m_RewardType == def[i].Type)
							{
								Result.m_MinAmount -= (int)(def[i].MinAmount * Item.GetItemCount());
								Result.m_MaxAmount -= (int)(def[i].MaxAmount * Item.GetItemCount());

								// A row is removed only once both its min and max reach 0 or
								// below. The break follows, so the changed list is not iterated
								// further.
								if (Result.m_MinAmount <= 0 && Result.m_MaxAmount <= 0)
								{
									m_Grid.RemoveItem(Result);
								}
								break;
							}
						}
					}
				}
			}

			SItemEnhance? EnhanceDef = IGlobal.DataMgr.GetItemEnhance(Item.ItemDef.Value.EnhanceId, Item.GetEnhanced());
			if (EnhanceDef.HasValue)
			{
				List<SItemEnhanceMaterial> MDef = IGlobal.DataMgr.GetItemEnhanceMaterial(EnhanceDef.Value.MaterialListId);
				if (null != MDef)
				{
					for (int i = 0; i < MDef.Count; ++i)
					{
						if (0 < MDef[i].MaxAmount)
						{
							if (0 == MDef[i].Type)
							{
								List<IReuseCellData> Datas = m_Grid.DataList;
								for (int j = 0; j < Datas.Count; ++j)
								{
									CDecomposeResultData Result = Datas[j] as CDecomposeResultData;

									if (Result.m_RewardId == MDef[i].ObjectId && Result.m_RewardType == 0)
									{
										Result.m_MinAmount -= MDef[i].MinAmount;
										Result.m_MaxAmount -= MDef[i].MaxAmount;

										if (Result.m_MinAmount <= 0 && Result.m_MaxAmount <= 0)
										{
											m_Grid.RemoveItem(Result);
										}
										break;
									}
								}
							}
						}
					}
				}
			}

			SItemReforge? ReforgeDef = IGlobal.DataMgr.GetItemReforge(Item.ItemDef.Value.ReforgeId, Item.GetReforgeLev());
			if (ReforgeDef.HasValue)
			{
				if (0 < ReforgeDef.Value.MaxItemAmount)
				{
					List<IReuseCellData> Datas = m_Grid.DataList;
					for (int j = 0; j < Datas.Count; ++j)
					{
						CDecomposeResultData Result = Datas[j] as CDecomposeResultData;

						if (Result.m_RewardId == ReforgeDef.Value.ItemId && Result.m_RewardType == 0)
						{
							Result.m_MinAmount -= ReforgeDef.Value.MinItemAmount;
							Result.m_MaxAmount -= ReforgeDef.Value.MaxItemAmount;
							
							if (Result.m_MinAmount <= 0 && Result.m_MaxAmount <= 0)
							{
								m_Grid.RemoveItem(Result);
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
	/// Data is the slot index or EMPTY_SLOT_INDEX, both of which fit the ushort cast.
	/// </summary>
	public override void OnIconClick(CBaseIcon Icon)
	{
		DelItem((ushort)Icon.Data);
	}

	public void UIReset()
	{
		Clear(true);
	}

	/// <summary>
	/// Plays the director window's work effect on this window's object, with ShowResult as the
	/// callback and 1.3f as the last argument. ShowResult then empties the slots.
	/// </summary>
	public void UpdateResult()
	{
		CDirectorWindow DirWin = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
		DirWin.ShowWorkEffect(gameObject, ShowResult, 1.3f);
	}

	private void ShowResult()
	{
		Clear(true);
	}

	/// <summary>
	/// Each item-type row whose max amount ShowResult's owner cannot fit, according to
	/// EmptySlot_Inven, needs one free inventory slot. For example, if two rows do not fit and only
	/// one slot is free, 2 &gt; 1 fails and shows error text 1603 (the absolute value of -1603).
	/// </summary>
	bool CheckInven()
	{
		ushort NeedEmpty = 0;

		List<IReuseCellData> Datas = m_Grid.DataList;
		for (int j = 0; j < Datas.Count; ++j)
		{
			CDecomposeResultData Result = Datas[j] as CDecomposeResultData;

			ushort iIndex;
			if (REWARD_TYPE_ITEM == Result.m_RewardType)
			{
				if(false == Global.ItemMgr.EmptySlot_Inven((ushort)Result.m_RewardId, (uint)Result.m_MaxAmount, out iIndex))
				{
					++NeedEmpty;
				}
			}
		}

		if (NeedEmpty > Global.ItemMgr.EmptySlotCount_Inven())
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs(ERROR_DECOMPOSITION_MISMATCHING_EMPTY_SPACE)));
			return false;
		}

		return true;
	}

	public void OnBtnDecompose()
	{
		if (null == m_Item)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs(ERROR_DECOMPOSITION_EMPTY)));
			return;
		}

		// CheckInven runs first and shows its own notice on failure. While the item network lock
		// is held, nothing is sent and no notice is shown.
		if (true == CheckInven() && false == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
		{
			List<ushort> List = null;
			// Only filled slots add their m_SlotPos, so the request lists exactly the placed
			// items. The list stays null when nothing is placed.
			for (int i = 0; i < m_Item.Length; ++i)
			{
				if (null != m_Item[i])
				{
					if (null == List)
					{
						List = new List<ushort>();
					}
					List.Add(m_Item[i].m_SlotPos);
				}
			}

			if (null == List)
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs(ERROR_DECOMPOSITION_EMPTY)));
				return;
			}

			// The slots are not cleared here; they stay filled and locked until Clear runs.
			Global.NetworkMgr.ReqDecomposeItem(List);
			Global.ItemMgr.HideToolTip();
		}
	}

	public void OnCancel()
	{
		Clear(true);
	}
}
