/*
 * Displays one craftable item as a reusable scroll-view cell: a target icon plus a row of option
 * slot icons, each shown as a bound support item, an empty open slot or a lock. UpdateData checks
 * the cell data. Init then creates the icons once and resets them, and SetMaterial binds the
 * target, fills the slots from the item's option list against the craft table, and restores the
 * workshop Craft panel's selection. Clicks on slots reach the Craft panel through OnIconClick.
 * ShowResult stores the affected slot in m_OptionSlotIdx. With an attach it plays tweens and
 * leaves the refresh and reselect to OnTweenScaleFin; otherwise it refreshes at once.
 */
using System;
using UnityEngine;

public class CCraftCell : UIReuseScrollViewCell
{
	/// <summary>
	/// Created on the first Init and kept for the cell's life, because the same cell is rebound to
	/// other rows.
	/// </summary>
	private	CItemIcon2D	m_CarftTargetIcon	= null;
	public	GameObject	m_TargetSlotPos		= null;
	public	GameObject[]	m_CraftSlotPos	= null; 
	public	UISprite[]	m_OptionLock		= null;
	public	TweenScale[]	m_TweenScale	= null;
	public	TweenAlpha[]	m_TweenAlpha	= null;
	public 	UISprite	m_SelectSprite		= null;
	
	private	CCraftCellData	m_Data				= null;
	/// <summary>
	/// Slot icons are made lazily in Init. The CItem objects bound to them in SetOptionItemIcon
	/// belong to this cell and are disposed on the next refresh and in OnDestroy.
	/// </summary>
	private	CItemIcon2D[]	m_CraftSlotIcon		= new CItemIcon2D[4] {null, null, null, null};
	/// <summary>
	/// Slot whose craft result is waiting to be shown, or -1 for none. ShowResult sets it;
	/// OnSelectCraftTargetIcon and OnTweenScaleFin clear it.
	/// </summary>
	private	int				m_OptionSlotIdx		= -1;

	public int GetCellIdx
	{
		// Reads m_Data, so it works only after UpdateData has assigned a CCraftCellData.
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
		m_Data = CellData as CCraftCellData;

		// Any failed check returns before Init, so the icons keep whatever the previous row left
		// in them.
		if ( m_Data == null )
			return;

		if ( m_Data.m_Item == null )
			return;

		if ( false == m_Data.m_Item.ItemDef.HasValue )
			return;

		Init();
		SetMaterial();
	}

	void Init()
	{
		if ( null == m_CarftTargetIcon )
		{
			m_CarftTargetIcon = Global.WindowMgr.CreateItemIcon2D(m_TargetSlotPos, this, null).GetComponent<CItemIcon2D>();
			m_CarftTargetIcon.SetEventParent(gameObject);
		}

		m_CarftTargetIcon.gameObject.SetActive(false);

		// Loops over the placed slot positions; each icon is created once and then reset on every
		// update.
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
			// OnIconClick and SetSelectItemState read this slot index back through Data.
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
		// Uses the grade 0 craft row, whose ItemCount sets how many slots are open and whose
		// ItemId marks a locked slot.
		SItemCraft? kCraftBase = IGlobal.DataMgr.GetItemCraft(m_Data.m_Item.ItemDef.Value.CraftId, 0);
		if ( false == kCraftBase.HasValue )
			return;
		
		// All locks start hidden, and each slot below turns on its own lock as needed.
		for ( int i = 0 ; i < m_OptionLock.Length ; ++i )
			m_OptionLock[i].gameObject.SetActive(false);
			
		for ( int i = 0 ; i < m_CraftSlotIcon.Length ; ++i )
		{
			// Drops the CItem bound during the previous refresh before the slot is evaluated
			// again.
			if ( m_CraftSlotIcon[i].m_Item != null )
				m_CraftSlotIcon[i].m_Item.Dispose();
			
			CItem.OptionItem? kOption	= m_Data.m_Item.GetOptionItem(i);
			if ( false == kOption.HasValue ) continue;
			
			ushort iOtionItemId = kOption.Value.OptionItemId;
			if ( 0 != iOtionItemId )			
			{
				SItemDEF? kResult = IGlobal.DataMgr.GetItemDef(iOtionItemId);
				if ( kResult.HasValue )
				{
					// An option equal to the craft row's item, with a matching subtype, is a
					// locked slot, so only its lock sprite shows.
					if ( kCraftBase.Value.ItemId == iOtionItemId
						&& kCraftBase.Value.ItemSubType == kResult.Value.SubType )
					{
						m_OptionLock[i].gameObject.SetActive(true);
					}
					else if ( kResult.Value.Type == (ushort)EITEM_TYPE.ETC && kResult.Value.SubType == (ushort)SUBTYPE_ETC.ITEM_CRAFT_SUPPORT
					   )
					{
						// A support item gets a fresh CItem built from its definition, which is
						// disposed on the next refresh or on destroy.
						CItem kSubItem = new CItem();
						kSubItem.Init( kResult );
						
						m_CraftSlotIcon[i].BindItem( kSubItem );
					}
					else
					{
						m_CraftSlotIcon[i].UnBindItem();
						m_CraftSlotIcon[i].Reset( true );
						
						m_OptionLock[i].gameObject.SetActive(true);
					}
				}
				else
				{
					m_CraftSlotIcon[i].UnBindItem();
					m_CraftSlotIcon[i].Reset( true );
					
					m_OptionLock[i].gameObject.SetActive(true);
				}
				
				continue;
			}

			// An empty option shows as an open empty slot below ItemCount; slots past it are
			// hidden and locked. Example: ItemCount 2 leaves slots 0 and 1 open and locks slots 2
			// and 3.
			if ( kCraftBase.Value.ItemCount > i )
			{
				m_CraftSlotIcon[i].UnBindItem();
				m_CraftSlotIcon[i].Reset( true );
				m_CraftSlotIcon[i].gameObject.SetActive( true );
			}
			else
			{
				m_CraftSlotIcon[i].UnBindItem();
				m_CraftSlotIcon[i].Reset( true );
				
				m_CraftSlotIcon[i].gameObject.SetActive( false );
				
				m_OptionLock[i].gameObject.SetActive(true);
			}
		}
	}

	void SetSelectItemState()
	{
		CItemWorkshopWindow kWindow	= Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.ItemWorkshopWindow );
		// Runs only when this cell is the Craft panel's selected cell, so a rebound cell applies
		// the panel's slot choice again.
		if ( null != kWindow && kWindow.IsActive() && kWindow.Craft.IsActive() && kWindow.Craft.IsSelectCell(m_Data.Index) )
		{
			for ( int i = 0 ; i < m_CraftSlotIcon.Length ; ++i )
				m_CraftSlotIcon[i].SetSelect(false);
			
			// A negative panel SlotIdx means nothing is chosen yet, so slot 0 is selected by
			// default. Otherwise the panel's chosen slot is selected again.
			if ( 0 > kWindow.Craft.SlotIdx )
			{
				if ( m_CraftSlotIcon[0].Data != null )
					kWindow.Craft.OnSelectItem(m_CraftSlotIcon[0], m_Data.Index, (int)m_CraftSlotIcon[0].Data);
			}
			else if ( 0 <= kWindow.Craft.SlotIdx && m_CraftSlotIcon[kWindow.Craft.SlotIdx].Data != null )
			{
				kWindow.Craft.OnSelectItem(m_CraftSlotIcon[kWindow.Craft.SlotIdx], m_Data.Index, (int)m_CraftSlotIcon[kWindow.Craft.SlotIdx].Data);
			}
		}
	}

	// ------------------------------------------------------------------------------------------------------------------------
	public void OnIconClick( CBaseIcon Icon )
	{
		// Each guard returns without feedback; nothing is selected unless the item, its
		// definition, the clicked slot index and the craft row all exist.
		if ( m_Data == null )
			return;
		
		if ( m_Data.m_Item == null )
			return;
		
		if ( false == m_Data.m_Item.ItemDef.HasValue )
			return;
		
		if ( null == Icon )
			return;
		
		if ( Icon.Data == null )
			return;
		
		CItemIcon2D kTargetIcon = Icon as CItemIcon2D;
		
		SItemCraft? kCraftBase = IGlobal.DataMgr.GetItemCraft(m_Data.m_Item.ItemDef.Value.CraftId, m_Data.m_Item.ItemDef.Value.Grade);
		if ( false == kCraftBase.HasValue )
			return;
		
		int iIconSlotIdx = (int)Icon.Data;
		// Slots at or past the craft row's ItemCount ignore clicks. Example: with ItemCount 2,
		// slot indices 2 and 3 are rejected.
		if ( kCraftBase.Value.ItemCount <= (ushort)iIconSlotIdx )
			return;
		
		CItemWorkshopWindow kWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.ItemWorkshopWindow );
		if ( null != kWindow && kWindow.IsActive() && kWindow.Craft.IsActive() )
		{
			// Returns the first locked slot up to the clicked one, or -1; the cast turns -1 into
			// 65535 for the price lookup.
			int iOpenSlotIdx = OpenSlotIdx(iIconSlotIdx);
			
			SItemCraftPrice? kOptionPrice = IGlobal.DataMgr.GetItemCraftPrice(m_Data.m_Item.ItemDef.Value.CraftId, (ushort)iOpenSlotIdx);

			// The tooltip and selection steps below run only when no opening price exists for that
			// slot index.
			if ( kOptionPrice == null )
			{
				CItemInfoWindow kTiptWindow = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
				if ( kTiptWindow != null )
				{
					if ( kTiptWindow.IsActive() && kTiptWindow.CenterToolTipType == EITEM_TOOL_TIP_TYPE.WORKSHOP_SUPPORT )
						Global.ItemMgr.HideToolTip();

					if ( kTargetIcon.m_Item != null )
						Global.ItemMgr.HideToolTip();
				}
				
				kWindow.Craft.SetItem(m_Data.m_Item);
				
					
				// A support item shows its tooltip and is then selected; any other bound item goes
				// to AllDetach, and nothing is selected.
				if ( kTargetIcon.m_Item != null )
				{
					if ( kTargetIcon.m_Item.ItemDef.Value.Type == (ushort)EITEM_TYPE.ETC && kTargetIcon.m_Item.ItemDef.Value.SubType == (ushort)SUBTYPE_ETC.ITEM_CRAFT_SUPPORT
									)
					{
						Global.ItemMgr.ShowToolTip( kTargetIcon.m_Item, EITEM_TOOL_TIP_TYPE.WORKSHOP_SUPPORT );
					}
					else
					{
						kWindow.Craft.AllDetach(kTargetIcon.m_Item, kTargetIcon, m_Data.Index);
						return;
					}
				}
				
				if ( kCraftBase.Value.ItemCount <= (ushort)iIconSlotIdx )
					kWindow.Craft.OnSelectItem(m_CraftSlotIcon[0], m_Data.Index, (int)m_CraftSlotIcon[0].Data);
				else
				{
					kWindow.Craft.OnSelectItem(kTargetIcon, m_Data.Index, iIconSlotIdx);
				}
			}
		}
	}

	int OpenSlotIdx( int iIconSlotIdx )
	{
		if( m_Data == null )
			return -1;

		if( m_Data.m_Item == null )
			return -1;

		if( !m_Data.m_Item.ItemDef.HasValue )
			return -1;

		SItemCraft? kCraftBase = IGlobal.DataMgr.GetItemCraft(m_Data.m_Item.ItemDef.Value.CraftId, m_Data.m_Item.ItemDef.Value.Grade);
		if ( !kCraftBase.HasValue )
			return -1;

		if ( kCraftBase.Value.ItemCount <= (ushort)iIconSlotIdx )
			return -1;

		// Scans slots 0 through the clicked index and returns the first one holding the craft
		// row's item, skipping empty options. Example: options [support, craft item, 0, 0] and a
		// click on slot 3 return 1.
		for(int i = 0; i <= iIconSlotIdx; ++i)
		{
			CItem.OptionItem? kOption	= m_Data.m_Item.GetOptionItem(i);

			ushort iOtionItemId = kOption.Value.OptionItemId;
			if ( 0 == iOtionItemId ) continue;

			if( iOtionItemId ==  kCraftBase.Value.ItemId )
				return i;
		}

		return -1;
	}

	bool CheckSlotOpenPrice(ushort iSlotIdx)
	{
		// Returns false and shows a message box when the price row or its item definition is
		// missing, or when the inventory holds too few of the price item.
		SItemCraftPrice? kOptionPrice = IGlobal.DataMgr.GetItemCraftPrice(m_Data.m_Item.ItemDef.Value.CraftId, iSlotIdx);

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
		
		// The message shows the shortfall as the required count minus the owned count. Example: a
		// price of 5 with 2 owned shows 3.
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

	public void OnSelectCraftTargetIcon()
	{
		// ShowResult must set m_OptionSlotIdx before this call. A value of -1, or an index past
		// ItemCount or past the icon array, leaves the selection unchanged.
		SItemCraft? kCraftBase = IGlobal.DataMgr.GetItemCraft(m_Data.m_Item.ItemDef.Value.CraftId, 0);
		if ( false == kCraftBase.HasValue )
			return;
		
		CItemWorkshopWindow kWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>( EWINDOW_ID.ItemWorkshopWindow );
		if ( null != kWindow )
		{
			if ( 0 > m_OptionSlotIdx )
				return;
			
			if ( m_OptionSlotIdx >= kCraftBase.Value.ItemCount )
				return;
			
			if ( m_OptionSlotIdx >= m_CraftSlotIcon.Length )
				return;
			
			if ( kWindow.IsActive() && kWindow.Craft.IsActive() )
			{
				int iOptionSlotIdx = (int)m_CraftSlotIcon[m_OptionSlotIdx].Data;
				kWindow.Craft.OnSelectItem(m_CraftSlotIcon[m_OptionSlotIdx], m_Data.Index, iOptionSlotIdx);
			}
		}

		// Reached when no workshop window exists or once the reselect has run, after which
		// OnTweenScaleFin returns early.
		m_OptionSlotIdx = -1;
	}

	public void ShowResult(int iOptionSlotIdx, bool bAttach)
	{ 
		// Bounds the index by both tween arrays and the grade 0 ItemCount; a negative index fails
		// only the explicit check below.
		if (m_TweenScale.Length <= iOptionSlotIdx)
			return;

		if (m_TweenAlpha.Length <= iOptionSlotIdx)
			return;

		SItemCraft? kCraftBase = IGlobal.DataMgr.GetItemCraft(m_Data.m_Item.ItemDef.Value.CraftId, 0);
		if ( false == kCraftBase.HasValue )
			return;

		if ( 0 > iOptionSlotIdx )
			return;
		
		if ( iOptionSlotIdx >= kCraftBase.Value.ItemCount )
			return;

		m_OptionSlotIdx = iOptionSlotIdx;
		if ( m_Data != null && m_Data.m_Item != null )
			m_Data.m_Item = Global.ItemMgr.FindItem(m_Data.m_Item.m_SlotPos);
		
		// With an attach, the tweens and sound play and the refresh waits for OnTweenScaleFin.
		// Without one, the refresh runs now and OnSelectCraftTargetIcon clears m_OptionSlotIdx.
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
		if ( 0 > m_OptionSlotIdx )
			return;

		// Hides the scale tween object that ShowResult turned on, then refreshes the same way as
		// the non-attach path.
		m_TweenScale[m_OptionSlotIdx].gameObject.SetActive(false);
		
		SetItemIcon();
		SetOptionItemIcon();
		OnSelectCraftTargetIcon();
		m_OptionSlotIdx = -1;
	}
}
