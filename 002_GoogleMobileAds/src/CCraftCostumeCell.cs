/*
 * Displays one costume craft entry as a reusable scroll-view cell: a target icon and one slot icon
 * per costume option. The craft row comes from the cell data rather than a table lookup.
 * UpdateData validates the data, Init creates and resets the icons, and SetMaterial binds the
 * target, fills each slot as a support item, an empty slot or a lock, and reapplies the workshop
 * CraftCos panel's selection. Clicking a slot at or past a locked one offers to open the first
 * locked slot, and after confirmation and a payment check it sends a craft request. ShowResult and
 * OnTweenScaleFin share m_OptionSlotIdx to refresh the cell after a result.
 */
using System;
using UnityEngine;

public class CCraftCostumeCell : UIReuseScrollViewCell
{
	private	CItemIcon2D	m_CarftTargetIcon	= null;
	public	GameObject	m_TargetSlotPos		= null;
	public	GameObject[]	m_CraftSlotPos	= null; 
	public	UISprite[]	m_OptionLock		= null;
	public	TweenScale[]	m_TweenScale	= null;
	public	TweenAlpha[]	m_TweenAlpha	= null;
	public 	UISprite	m_SelectSprite		= null;
	
	private	CCraftCostumeCellData	m_Data				= null;
	/// <summary>
	/// The initializer lists three entries, so C# requires GameDefine._MAX_COSTUME_OPTION to equal
	/// 3 for this line to compile.
	/// </summary>
	private	CItemIcon2D[]	m_CraftSlotIcon		= new CItemIcon2D[ GameDefine._MAX_COSTUME_OPTION ] {null, null, null};
	/// <summary>
	/// Slot waiting to show a result, or -1 for none; ShowResult sets it and the reselect clears
	/// it.
	/// </summary>
	private	int				m_OptionSlotIdx		= -1;

	public int GetCellIdx
	{
		get { return m_Data.Index; }
	}

	void OnDestroy() 
	{
		for(int i = 0; i < m_CraftSlotIcon.Length; ++i)
		{
			if ( m_CraftSlotIcon[i] != null && m_CraftSlotIcon[i].m_Item != null )
				m_CraftSlotIcon[i].m_Item.Dispose();
		}
	}

	public override void UpdateData( IReuseCellData CellData )
	{
		m_Data = CellData as CCraftCostumeCellData;

		if ( m_Data == null )
			return;

		if ( m_Data.m_Item == null )
			return;

		if ( false == m_Data.m_Item.ItemDef.HasValue )
			return;

		// A costume cell must carry its craft row; without one the cell is left untouched.
		SItemCraft? kCraftBase = m_Data.m_CraftData;
		
		if ( false == kCraftBase.HasValue )
			return;
		
		Init();
		SetMaterial();
	}

	void Init()
	{
		if ( null == m_CarftTargetIcon )
		{
			// The target icon registers OnTargetIconClick by name, while the slot icons pass null.
			m_CarftTargetIcon = Global.WindowMgr.CreateItemIcon2D(m_TargetSlotPos, this, "OnTargetIconClick").GetComponent<CItemIcon2D>();
			m_CarftTargetIcon.SetEventParent(gameObject);
		}

		m_CarftTargetIcon.gameObject.SetActive(false);

		for ( int i = 0 ; i < m_CraftSlotPos.Length ; ++i )
		{
			if ( null == m_CraftSlotIcon[i] )
			{
				m_CraftSlotIcon[i]	= Global.WindowMgr.CreateItemIcon2D(m_CraftSlotPos[i], this, null).GetComponent<CItemIcon2D>();
				m_CraftSlotIcon[i].SetEventParent( gameObject );
				m_CraftSlotIcon[i].SetSize( 64, 64 );
				m_CraftSlotIcon[i].SetShowEquip(false);
			}

			m_CraftSlotIcon[i].Reset();
			m_CraftSlotIcon[i].gameObject.SetActive( true );
			// The click and selection handlers read this slot index back through Data.
			m_CraftSlotIcon[i].Data = i;
		}

		m_SelectSprite.gameObject.SetActive( false );
	}

	void SetMaterial()
	{
		SetItemIcon();
		SetOptionItemIcon();
		SetSelectItemState();
	}
	
	void SetItemIcon()
	{
		m_CarftTargetIcon.gameObject.SetActive( true );
		m_CarftTargetIcon.BindItem(m_Data.m_Item);
	}

	void SetOptionItemIcon()
	{
		// Locks are reset first, and each slot below may turn on its own.
		for ( int i = 0 ; i < m_OptionLock.Length ; ++i )
			m_OptionLock[i].gameObject.SetActive(false);
			
		for ( int i = 0 ; i < GameDefine._MAX_COSTUME_OPTION ; ++i )
		{
			if ( m_CraftSlotIcon[i].m_Item != null )
				m_CraftSlotIcon[i].m_Item.Dispose();
			
			// There is no open-slot count here, so every slot stays visible and an empty option
			// shows an empty icon.
			CItem.OptionItem? kOption	= m_Data.m_Item.GetOptionItem(i);
			ushort iOtionItemId = kOption.Value.OptionItemId;
			if ( 0 != iOtionItemId )			
			{
				SItemDEF? kResult = IGlobal.DataMgr.GetItemDef(iOtionItemId);
				if ( kResult.HasValue )
				{
					// The craft row's item with a matching subtype marks a locked slot.
					if ( m_Data.m_CraftData.Value.ItemId == iOtionItemId
					    && m_Data.m_CraftData.Value.ItemSubType == kResult.Value.SubType )
					{
						m_OptionLock[i].gameObject.SetActive(true);
					}
					else if ( kResult.Value.Type == (ushort)EITEM_TYPE.ETC && kResult.Value.SubType == (ushort)SUBTYPE_ETC.ITEM_CSTM_CRAFT_SUPPORT
						)
					{
						// A fresh CItem is built on each refresh and disposed on the next refresh
						// or in OnDestroy.
						CItem kSubItem = new CItem();
						kSubItem.Init( kResult );
						
						m_CraftSlotIcon[i].BindItem( kSubItem );
					}
					else
					{
					
						// Unknown options and non-support options are unbound and locked, but the
						// icon stays visible.
						m_CraftSlotIcon[i].UnBindItem();
						
						m_OptionLock[i].gameObject.SetActive(true);
					}
				}
				else
				{
					m_CraftSlotIcon[i].UnBindItem();
					
					m_OptionLock[i].gameObject.SetActive(true);
				}
				
				m_CraftSlotIcon[i].gameObject.SetActive( true );
				continue;
			}
			
			m_CraftSlotIcon[i].Reset();
			m_CraftSlotIcon[i].gameObject.SetActive( true );
		}
	}

	void SetSelectItemState()
	{
		CItemWorkshopWindow kWindow	= Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.ItemWorkshopWindow );
		if ( null != kWindow && kWindow.IsActive() && kWindow.CraftCos.IsActive() && kWindow.CraftCos.IsSelectCell(m_Data.Index) )
		{
			for ( int i = 0 ; i < m_CraftSlotIcon.Length ; ++i )
				m_CraftSlotIcon[i].SetSelect(false);
			
			// A negative SlotIdx selects slot 0 by default; otherwise the panel's slot is selected
			// again if it lies within the array.
			if ( 0 > kWindow.CraftCos.SlotIdx )
			{
				kWindow.CraftCos.OnSelectItem(m_CraftSlotIcon[0], m_Data.Index, (int)m_CraftSlotIcon[0].Data);
			}
			else if ( kWindow.CraftCos.SlotIdx < m_CraftSlotIcon.Length )
			{
				if ( m_CraftSlotIcon[kWindow.CraftCos.SlotIdx].Data != null ) 
					kWindow.CraftCos.OnSelectItem(m_CraftSlotIcon[kWindow.CraftCos.SlotIdx], m_Data.Index, (int)m_CraftSlotIcon[kWindow.CraftCos.SlotIdx].Data);
			}
		}
	}

	public void OnSelectCraftTargetIcon()
	{
		// Any open tooltip is hidden before the reselect.
		Global.ItemMgr.HideToolTip();
		
		CItemWorkshopWindow kWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.ItemWorkshopWindow );
		if ( null != kWindow )
		{
			// m_OptionSlotIdx comes from ShowResult; -1 or an out-of-range index leaves the
			// panel's selection unchanged.
			if ( 0 > m_OptionSlotIdx )
				return;
			
			if ( m_OptionSlotIdx >= m_CraftSlotIcon.Length )
				return;
			
			if ( kWindow.IsActive() && kWindow.CraftCos.IsActive() )
			{
				kWindow.CraftCos.OnSelectItem(m_CraftSlotIcon[m_OptionSlotIdx], m_Data.Index, (int)m_CraftSlotIcon[m_OptionSlotIdx].Data);
			}
		}
		
		// Reached when no window exists or once the reselect has run.
		m_OptionSlotIdx = -1;
	}

	// ------------------------------------------------------------------------------------------------------------------------
	public void OnTargetIconClick( CBaseIcon Icon )
	{
		// Handles a click on the target icon. When the icon holds an item, CraftCos.AllDetach
		// receives it together with this cell's index.
		if ( m_Data == null )
			return;
		
		if ( m_Data.m_Item == null )
			return;
		
		if ( false == m_Data.m_Item.ItemDef.HasValue )
			return;

		SItemCraft? kCraftBase = m_Data.m_CraftData;
		
		if ( false == kCraftBase.HasValue )
			return;

		if ( null == Icon )
			return;
		
		if ( Icon.Data == null )
			return;
		
		CItemIcon2D kTargetIcon = Icon as CItemIcon2D;
		
		if ( kTargetIcon.m_Item != null )
		{
			CItemWorkshopWindow kWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.ItemWorkshopWindow );
			if ( null != kWindow )
				kWindow.CraftCos.AllDetach(kTargetIcon.m_Item, kTargetIcon, m_Data.Index);
		}
	}

	public void OnIconClick( CBaseIcon Icon )
	{
		if ( m_Data == null )
			return;
		
		if ( m_Data.m_Item == null )
			return;
		
		if ( false == m_Data.m_Item.ItemDef.HasValue )
			return;
		
		SItemCraft? kCraftBase = m_Data.m_CraftData;
		
		if ( false == kCraftBase.HasValue )
			return;
		
		if ( null == Icon )
			return;
		
		if ( Icon.Data == null )
			return;

		CItemIcon2D kTargetIcon = Icon as CItemIcon2D;
		
		// Reads the slot index set in Init; indices at or past the costume option count are
		// ignored.
		int iIconSlotIdx = (int)kTargetIcon.Data;
		if ( iIconSlotIdx >= GameDefine._MAX_COSTUME_OPTION )
			return;
			
		CItemWorkshopWindow kWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.ItemWorkshopWindow );
		if ( null != kWindow && kWindow.CraftCos.IsActive() )
		{
			// Returns one less than the first locked slot up to the click, or the clicked index
			// when none is locked, so a smaller result means the click reached a locked slot.
			int iLAstSlotIdx = LastSlotLock(iIconSlotIdx);
			if ( iLAstSlotIdx < iIconSlotIdx )
			{
				// Redirects to the first locked slot. Example: options [support, lock, lock] and a
				// click on slot 2 give 0, so slot 1 is selected and priced, and the message shows
				// slot number 2.
				iIconSlotIdx = iLAstSlotIdx + 1;
				kWindow.CraftCos.SetItem(m_Data.m_Item);
				kWindow.CraftCos.OnSelectItem(m_CraftSlotIcon[iIconSlotIdx], m_Data.Index, (int)m_CraftSlotIcon[iIconSlotIdx].Data);
				
				// Without a price row for that slot, the selection stands and no prompt appears.
				SItemCraftPrice? kOptionPrice = IGlobal.DataMgr.GetItemCraftPrice(m_Data.m_Item.ItemDef.Value.CraftId, (ushort)iIconSlotIdx);
				if( kOptionPrice.HasValue )
				{ 
					SItemDEF? kPriceSource = IGlobal.DataMgr.GetItemDef(kOptionPrice.Value.ItemId);
					if ( !kPriceSource.HasValue )
						return;

					Global.ItemMgr.HideToolTip();
			
					Global.WindowMgr.CreateMsgBoxPointByItem(null, 
				                                         string.Format(IGlobal.DataMgr.GetInterFaceText(498u), 
					                                     IGlobal.DataMgr.GetNameText(kPriceSource.Value.NameId), kOptionPrice.Value.ItemCount, iIconSlotIdx+1),
					                                     kOptionPrice.Value.ItemId, 
					                                     kOptionPrice.Value.ItemCount,
					                                     null,
					                                     delegate(bool bResult)
					                                     {
						                                     // These checks run again when the player confirms.
						                                     // The item network lock must be free and the
						                                     // inventory must cover the price, or no request is
						                                     // sent.
						                                     if ( bResult && false == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) && CheckSlotOpenPrice(iIconSlotIdx) )
						                                     {
							                                     Global.WindowMgr.WaitingWindow.Play(true, true);
							                                     Global.NetworkMgr.ReqCraftItem( m_Data.m_Item.m_SlotPos, 182, (ushort)iIconSlotIdx );
						                                     }
					                                     });

				}

			}
			else
			{
				// With no locked slot up to the click, the clicked slot is selected directly.
				kWindow.CraftCos.SetItem(m_Data.m_Item);
				kWindow.CraftCos.OnSelectItem(kTargetIcon, m_Data.Index, (int)kTargetIcon.Data);

				// An empty option hides any tooltip except a REMOVE one, while a costume support
				// item shows its support tooltip.
				if(m_Data.m_Item.GetOptionItem(iIconSlotIdx).Value.OptionItemId == 0)
				{
					CItemInfoWindow kTiptWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
					if ( kTiptWindow != null && kTiptWindow.IsActive() && kTiptWindow.CenterToolTipType != EITEM_TOOL_TIP_TYPE.REMOVE )
						Global.ItemMgr.HideToolTip();
				}
				else if ( kTargetIcon.m_Item != null )
				{
					if ( kTargetIcon.m_Item.ItemDef.Value.Type == (ushort)EITEM_TYPE.ETC && kTargetIcon.m_Item.ItemDef.Value.SubType == (ushort)SUBTYPE_ETC.ITEM_CSTM_CRAFT_SUPPORT
						)
					{
						Global.ItemMgr.ShowToolTip( kTargetIcon.m_Item, EITEM_TOOL_TIP_TYPE.WORKSHOP_SUPPORT_COSTUME );
					}
				}
			}
		}
	}

	int LastSlotLock( int iIconSlotIdx )
	{
		// Example: options [0, lock, support] with a click on slot 2 skip the empty slot 0, match
		// slot 1 and return 0.
		for(int i = 0; i <= iIconSlotIdx; ++i)
		{
			if ( i >= GameDefine._MAX_COSTUME_OPTION ) break;

			CItem.OptionItem? kOption	= m_Data.m_Item.GetOptionItem(i);
			
			ushort iOtionItemId = kOption.Value.OptionItemId;
			if ( 0 == iOtionItemId ) continue;

			if( iOtionItemId == m_Data.m_CraftData.Value.ItemId )
				return i-1;
		}

		return iIconSlotIdx;
	}

	bool CheckSlotOpenPrice(int iSlotIdx)
	{
		// Returns false and shows a message box when the price row or item definition is missing,
		// or when the owned count falls short. Example: a price of 4 with 1 owned reports 3.
		SItemCraftPrice? kOptionPrice = IGlobal.DataMgr.GetItemCraftPrice(m_Data.m_Item.ItemDef.Value.CraftId, (ushort)iSlotIdx);
		
		if( !kOptionPrice.HasValue )
		{
			Global.WindowMgr.CreateMsgBox( IGlobal.DataMgr.GetInterFaceText(410u), EMSG_BOX_STYLE.OE_OK, null );
			return false;
		}
		
		SItemDEF? kPriceSource = IGlobal.DataMgr.GetItemDef(kOptionPrice.Value.ItemId);
		
		if ( !kPriceSource.HasValue )
		{
			Global.WindowMgr.CreateMsgBox( IGlobal.DataMgr.GetInterFaceText(410u), EMSG_BOX_STYLE.OE_OK, null );
			return false;
		}
		
		if ( Global.ItemMgr.GetItemCount_Inven(kOptionPrice.Value.ItemId) < kOptionPrice.Value.ItemCount )
		{
			Global.WindowMgr.CreateMsgBox( 
			                              string.Format(IGlobal.DataMgr.GetInterFaceText(372u), 
			                              IGlobal.DataMgr.GetNameText(kPriceSource.Value.NameId),
			                              kOptionPrice.Value.ItemCount - Global.ItemMgr.GetItemCount_Inven(kOptionPrice.Value.ItemId) ), 
			                              EMSG_BOX_STYLE.OE_OK, 
			                              null 
			                              );
			return false;
		}
		
		return true;
	}

	public void ShowResult(int iOptionSlotIdx, bool bAttach)
	{ 
		// Only the tween arrays bound the index here, because no open-slot count applies.
		if (m_TweenScale.Length <= iOptionSlotIdx)
			return;
		
		if (m_TweenAlpha.Length <= iOptionSlotIdx)
			return;

		if ( 0 > iOptionSlotIdx )
			return;
		
		m_OptionSlotIdx = iOptionSlotIdx;
		// Fetches the item again from its slot position so the refresh shows the updated options.
		if ( m_Data != null && m_Data.m_Item != null )
			m_Data.m_Item = Global.ItemMgr.FindItem(m_Data.m_Item.m_SlotPos);
		
		// With an attach, the tweens and sound play and OnTweenScaleFin does the refresh; without
		// one, the refresh and reselect happen now.
		if ( bAttach == true )
		{
			m_TweenScale[m_OptionSlotIdx].gameObject.SetActive(true);
			m_TweenScale[m_OptionSlotIdx].ResetToBeginning();
			m_TweenScale[m_OptionSlotIdx].PlayForward();
			
			m_TweenAlpha[m_OptionSlotIdx].ResetToBeginning();
			m_TweenAlpha[m_OptionSlotIdx].PlayForward();

			IGlobal.SoundAction.PlaySFX(9014, false);
		}
		else
		{
			SetItemIcon();
			SetOptionItemIcon();
			OnSelectCraftTargetIcon();
		}
	}

	public void OnTweenScaleFin()
	{
		// Returns early unless ShowResult has set a slot; otherwise it hides that tween object and
		// refreshes.
		if ( 0 > m_OptionSlotIdx )
			return;
		
		m_TweenScale[m_OptionSlotIdx].gameObject.SetActive(false);
		
		SetItemIcon();
		SetOptionItemIcon();
		OnSelectCraftTargetIcon();
		m_OptionSlotIdx = -1;
	}
}
