/*
 * Shows one item chosen for polishing, lists its polished ability lines and the cost of the next
 * polish, and sends the polish request. SetItem locks the item, fills its name and icon, builds
 * the ability grid in SetAbilityText and prices the step in SetPrice. Clear unlocks and forgets
 * the item, and runs on deactivation and before each new item. For items with the
 * selectable-polish attribute, a slot chosen through SetSelectPolishingIdx becomes the request
 * index in Send. UpdateResult plays a work effect, then a success effect, and reloads the same
 * item through SetItem if the window is still active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//------------------------------------------------------------------------

public class CPolishingWindow : CWindow {

    public UILabel m_ItemName;
    public UISprite m_IconPos;
    CIcon2D m_Icon;

    public UISprite m_IconMaterialPos;
    CIcon2D m_MaterialIcon;

    /// <summary>
    /// Reusable grid of CPolishingAbilityCellData entries; it is cleared and rebuilt by
    /// SetAbilityText.
    /// </summary>
    public UIReuseGrid m_Grid;

    /// <summary>
    /// The item being shown. It stays locked while held here and is unlocked by Clear.
    /// </summary>
    CItem m_Item;
    /// <summary>
    /// The slot chosen for a selectable polish, or -1 when none is chosen; Send only sends values 0
    /// to 3 as a choice.
    /// </summary>
    int m_iSelectPolishingIdx = -1;

    //------------------------------------------------------------------------
    #region Properties
    public int SelectPolishingIdx
    {
        get { return m_iSelectPolishingIdx; }
    }
    #endregion

	//------------------------------------------------------------------------
	protected override void InitWindow()
	{
		// Both icons are created here, and Clear uses them, so InitWindow must run before any
		// SetItem call. Their callbacks are passed as method names, so OnIconClick and
		// OnMaterialIcon must keep these names.
		m_Icon = Global.WindowMgr.CreateIcon2D(m_IconPos.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
		m_MaterialIcon = Global.WindowMgr.CreateIcon2D(m_IconMaterialPos.gameObject, this, "OnMaterialIcon").GetComponent<CIcon2D>();
		m_MaterialIcon.SetSize(64, 64);

		m_Grid.InitData(null);

		Clear();
	}
	//------------------------------------------------------------------------
	public override void OnActive( bool bActive )
	{
		base.OnActive(bActive);
		if ( bActive == false )
		{
			Clear();
		}
	}
	//------------------------------------------------------------------------
	private void Clear()
	{
		// The item is unlocked before the reference is dropped, so it does not stay locked after
		// it leaves the window.
		if( m_Item != null )
		{
			m_Item.SetLock( false, true );
		}
		
		m_Item = null;
				
		m_ItemName.text = string.Empty;
		
		m_Icon.Reset(true);
        m_MaterialIcon.Reset(true);

		m_MaterialIcon.Data = null;

        m_Grid.ClearItem( false );
        m_Grid.UpdateAllCellData();

        m_iSelectPolishingIdx = -1;
	}

    //------------------------------------------------------------------------
    public void SetSelectPolishingIdx(int iIdx)
    {
        // The choice is reset to -1 unless a loaded item has a definition with the
        // selectable-polish attribute. Otherwise the index is stored without a range check and
        // every cell is refreshed; the early returns skip the refresh.
        if (m_Item == null)
        {
            m_iSelectPolishingIdx = -1;
            return;
        }
        
        if (!m_Item.ItemDef.HasValue)
        {
            m_iSelectPolishingIdx = -1;
            return;
        }

        if ((m_Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.EITEM_ATTRIB_CAN_STAT_SELECTED_POLISH) <= 0)
        {
            m_iSelectPolishingIdx = -1;
            return;
        }

        m_iSelectPolishingIdx = iIdx;

        m_Grid.UpdateAllCellData();
    }

    //------------------------------------------------------------------------
    public void SetItem(CItem Item)
	{
        // A previous choice survives only when the new item has the same definition id as the old
        // one, as when ShowResult reloads the same item after a polish. It is captured here
        // because Clear resets it to -1.
        int iSelectIdx = -1;
        if (m_Item != null && Item != null && Item.m_ItemDefID == m_Item.m_ItemDefID)
        {
            iSelectIdx = m_iSelectPolishingIdx;
        }
        
        Clear();
		
		if (Item == null)
			return;

		// An item whose definition has PolishingId 0 leaves the window cleared.
		if (Item.ItemDef.Value.PolishingId == 0 )
		{
			return;
		}
		
		m_Item = Item;
		m_Item.SetLock( true, true );

		SetItemInfo();
		SetAbilityText();

        // When no price can be shown, the item stays on display but the earlier choice is not
        // restored.
        if (!SetPrice())
        {
            return;
        }

        if ((m_Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.EITEM_ATTRIB_CAN_STAT_SELECTED_POLISH) > 0)
        {
            // Only slot indexes 0 to 3 are restored, the same range Send accepts.
            if (0 <= iSelectIdx && iSelectIdx < 4)
            {
                SetSelectPolishingIdx(iSelectIdx);
            }
        }
    }
    //------------------------------------------------------------------------
    void SetItemInfo()
    {
        if (m_Item == null)
            return;
        
        m_ItemName.text = IGlobal.DataMgr.GetNameText( m_Item.ItemDef.Value.NameId );
        m_Icon.SetItem(m_Item, 0);
    }
    //------------------------------------------------------------------------
    bool SetAbilityText()
    {
         // Returns false without rebuilding the grid when the item's polishing table is missing or
         // empty, or when it has no polishing ability map.
         List<SItemPolishing> lsItemPolishing =IGlobal.DataMgr.GetItemPolishingList( m_Item.ItemDef.Value.PolishingId );
         if (lsItemPolishing == null)
            return false;

        if (lsItemPolishing.Count == 0)
             return false;

        Dictionary<EITEMABILITY_TYPE, float> ItemAbility = m_Item.GetItemPolishingAbility();
        if (ItemAbility == null)
            return false;

        Dictionary<EITEMABILITY_TYPE, float> akReforgeAbility = m_Item.GetItemReforgeAbility();

        m_Grid.ClearItem( false );

        int iCellIdx = 0;
        bool bSelectPolishing = false;
        if ((m_Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.EITEM_ATTRIB_CAN_STAT_SELECTED_POLISH) > 0)
        {
            bSelectPolishing = true;
        }

        // For each ability type, the shown value is the polishing amount plus the reforge bonus on
        // it, and types that total zero get no cell. iCellIdx advances for every nonzero type,
        // even when no cell is added.
        for(int i = 0; i < (int)EITEMABILITY_TYPE.EITEM_ABILTIY_COUNT; i ++)
        {
            float fValue =  ItemAbility[(EITEMABILITY_TYPE)i] + m_Item.GetReforgeAbility_Polishingability((EITEMABILITY_TYPE)i);
            if (fValue == 0)
                continue;

            // Casting through GetHashCode, ToString and Parse yields ARTIFACT_ATT0's numeric
            // value. The factor is the interface text at that id plus the type index, parsed with
            // the invariant culture, so type 2 reads the entry two past ARTIFACT_ATT0.
            float fFactor = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint)(UInt32.Parse(((UInt32)EINTERFACE_TEXT.ARTIFACT_ATT0.GetHashCode()).ToString()) + i)), System.Globalization.CultureInfo.InvariantCulture);

            CPolishingAbilityCellData CellData = new CPolishingAbilityCellData ();
            CellData.Index = iCellIdx;
            CellData.m_bPolishingIdx = bSelectPolishing;
			// The label is the format text at ITEM_ABILITY0 plus the type index, filled with value
			// times factor.
			CellData.m_AbilityText = string.Format( IGlobal.DataMgr.GetInterFaceText((uint)(UInt32.Parse(((UInt32)EINTERFACE_TEXT.ITEM_ABILITY0.GetHashCode()).ToString()) + i)), fValue * fFactor );
            if (!string.IsNullOrEmpty(CellData.m_AbilityText))
            {
                // The cell is added to the grid only when a polished slot carries this ability
                // type, and m_iPolishingIdx records that slot.
                for (EABILITY_NUM eAN = EABILITY_NUM.EABILITY_NUM_SLOT0; eAN < EABILITY_NUM.EABILITY_NUM_MAX; eAN++)
                {
                    byte eAbilityType = m_Item.GetPolishingAbility(eAN);
                    if (eAbilityType > 0)
                    {
                        SItemPolishing? ItemPolishing = IGlobal.DataMgr.GetItemPolishing(m_Item.ItemDef.Value.PolishingId, eAbilityType);
                        if (ItemPolishing.HasValue)
                        {
                            if (ItemPolishing.Value.Type == (byte)i)
                            {
                                if ((m_Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.EITEM_ATTRIB_CAN_STAT_SELECTED_POLISH) > 0)
                                {
                                    // For selectable-polish items, the maximum comes from the
                                    // polishing table. It is raised by the reforge bonus when the
                                    // item uses EITEM_REFORGE_ADD at a reforge level above 0, and
                                    // the max text is appended only when that maximum is nonzero
                                    // and differs from the current value.
                                    float fMaxValue = ItemPolishing.Value.MaxValue;
                                    if (akReforgeAbility != null)
                                    {
                                        EITEM_REFORGE_TYPE eType = m_Item.GetItemReforgeType();

                                        if (eType == EITEM_REFORGE_TYPE.EITEM_REFORGE_ADD)
                                        {
                                            if (m_Item.GetReforgeLev() > 0)
                                                fMaxValue += Global.ItemMgr.Calculate_Ability((EITEMABILITY_TYPE)ItemPolishing.Value.Type, akReforgeAbility, fMaxValue);
                                        }
                                    }

                                    if (fMaxValue != 0f)
                                    {
                                        if (fValue != fMaxValue)
                                        {
                                            CellData.m_AbilityText += " ";
                                            CellData.m_AbilityText += string.Format(IGlobal.DataMgr.GetInterFaceText((uint)(UInt32.Parse(((UInt32)EINTERFACE_TEXT.ITEM_ABILITY_MAX0.GetHashCode()).ToString()) + i)), fMaxValue * fFactor);
                                        }
                                    }
                                }
                                CellData.m_iPolishingIdx = (int)eAN;

                                m_Grid.AddItem(CellData, false);
                            }
                        }
                    }
                }
            }
            
            CellData.m_Win = this;
            iCellIdx++; 
        }
        
        m_Grid.UpdateAllCellData();
        return true;
    }

    //------------------------------------------------------------------------
    bool SetPrice()
    {
        // The price row is picked by how many abilities are already polished. With three rows,
        // counts 0, 1 and 2 use rows 0 to 2, and any higher count reuses the last row, except that
        // eternity items return false once past the table.
        List<SItemPolishingPrice> lsItemPolishingPrice = IGlobal.DataMgr.GetItemPolishingPriceList(m_Item.ItemDef.Value.PolishingId);
        if (lsItemPolishingPrice == null)
            return false;
     
        SItemPolishingPrice? ItemPrice = null;

        UInt16 iPolishingAbilityCount = m_Item.GetPolishingAbilityCount();
        if (iPolishingAbilityCount < lsItemPolishingPrice.Count)
        {
            ItemPrice = lsItemPolishingPrice[iPolishingAbilityCount];
        }
        else
        {
            if ((m_Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.EITEM_ATTRIB_ETERNITY) > 0)
            {
                return false;
            }
            else
            {
                ItemPrice = lsItemPolishingPrice[lsItemPolishingPrice.Count - 1];
            }
        }

        // The price is stored on the material icon before its type is checked, so OnMaterialIcon
        // can read it back even when a later check returns false.
        m_MaterialIcon.Data = ItemPrice;

        // Money prices treat ItemId as a point type and item prices treat it as an item definition
        // id; any other price type fails.
        if (ItemPrice.Value.Type == (byte)EITEM_CONDITION.EITEM_CONDITION_MONEY)
        {
            SPointDEF? PointDEF = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)ItemPrice.Value.ItemId);
            if (!PointDEF.HasValue)
            {
                return false;
            }
            m_MaterialIcon.SetPoint(PointDEF, (uint)ItemPrice.Value.Amount);
        }
        else if (ItemPrice.Value.Type == (byte)EITEM_CONDITION.EITEM_CONDITION_ITEM)
        {
            SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(ItemPrice.Value.ItemId);
            if (!ItemDef.HasValue)
            {
                return false;
            }
            m_MaterialIcon.SetItem(ItemDef, (uint)ItemPrice.Value.Amount, true);
        }
        else
        {
            return false;
        }

        return true;
    }
    //------------------------------------------------------------------------
    public void OnMaterialIcon(CBaseIcon Icon)
    {
        // Reads back the price stored by SetPrice and opens the currency or item tooltip for it;
        // nothing shows when no price was stored.
        if (Icon.Data == null)
            return;

        SItemPolishingPrice? ItemPrice = (SItemPolishingPrice?)Icon.Data;

        if (ItemPrice.Value.Type == (byte)EITEM_CONDITION.EITEM_CONDITION_MONEY)
        {
            SPointDEF? PointDEF = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)ItemPrice.Value.ItemId);
            if (!PointDEF.HasValue)
            {
                return;
            }
            CCurrencyManager.ShowToolTip((EPOINT_TYPE)ItemPrice.Value.ItemId);
        }
        else if (ItemPrice.Value.Type == (byte)EITEM_CONDITION.EITEM_CONDITION_ITEM)
        {
            SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(ItemPrice.Value.ItemId);
            if (!ItemDef.HasValue)
            {
                return;
            }
            Global.ItemMgr.ShowSimpleToolTip(ItemDef);
        }
    }
    //------------------------------------------------------------------------
    public void OnPolishing()
    {
        // The request is sent only after the cost check passes.
        if( CheckPolishing() == true )
        {
            Send();
        }
    }
	//////////////////////////////////////////////////////////////////////////

	//------------------------------------------------------------------------
    bool CheckPolishing()
    {
        if (m_Item == null)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(EERROR.ERROR_MATERIAL_ITEM_INDEX))));
            return false;
        }

        List<SItemPolishingPrice> lsItemPolishingPrice = IGlobal.DataMgr.GetItemPolishingPriceList(m_Item.ItemDef.Value.PolishingId);
        if (lsItemPolishingPrice == null)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(EERROR.ERROR_ITEM_REFORGE_ARTIFACT))));
            return false;
        }

        SItemPolishingPrice? ItemPrice = null;

        // Row selection mirrors SetPrice but always falls back to the last row, with no eternity
        // check.
        if (lsItemPolishingPrice.Count <= m_Item.GetPolishingAbilityCount())
        {
            ItemPrice = lsItemPolishingPrice[lsItemPolishingPrice.Count - 1];
        }
        else
        {
            ItemPrice = lsItemPolishingPrice[m_Item.GetPolishingAbilityCount()];
        }

        if (ItemPrice.Value.Type == (byte)EITEM_CONDITION.EITEM_CONDITION_MONEY)
        {
            // With no hero loaded, the money check is skipped and the cost passes. A money
            // shortfall returns false without a popup from this method.
            if (Global.HERO != null)
            {
                if (!Global.HERO.Money.CheckPoint((EPOINT_TYPE)ItemPrice.Value.ItemId, ItemPrice.Value.Amount, true))
                {
                    return false;
                }
            }
        }
        else if (ItemPrice.Value.Type == (byte)EITEM_CONDITION.EITEM_CONDITION_ITEM)
        {
            // Item costs compare the inventory count of ItemId against Amount and show a popup
            // when it falls short.
            if ((long)Global.ItemMgr.GetItemCount_Inven(ItemPrice.Value.ItemId) < ItemPrice.Value.Amount)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((Int16)(EERROR.ERROR_ITEM_COUNT))));
                return false;
            }
        }

        return true;
    }
	//------------------------------------------------------------------------
    void Send()
    {
        // Nothing is sent while the network is locked.
        if (Global.NetworkMgr.IsNetLock())
            return;

        // Items without selectable polish, or with no added polishing abilities, send 4 as the
        // index, which lies outside the 0 to 3 range used for a chosen slot.
        if ((m_Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.EITEM_ATTRIB_CAN_STAT_SELECTED_POLISH) <= 0)
        {
            Global.NetworkMgr.ReqPolishingItem(m_Item.m_SlotPos, 4);
        }
        else if (0 >= m_Item.GetAddPolishingAbilityCount())
        {
            Global.NetworkMgr.ReqPolishingItem(m_Item.m_SlotPos, 4);
        }
        else
        {
            // When a slot can be chosen but none has been, a message box is shown and no request
            // is sent.
            if (m_iSelectPolishingIdx == -1)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(393u), EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK_CANCLE, this, null);
                return;
            }

            if (m_iSelectPolishingIdx < 0)
                return;

            if (m_iSelectPolishingIdx >= 4)
                return;

            Global.NetworkMgr.ReqPolishingItem(m_Item.m_SlotPos, (UInt16)m_iSelectPolishingIdx);
        }

        // The tooltip is hidden only after a request was issued; the early returns leave it open.
        Global.ItemMgr.HideToolTip();
    }
	//------------------------------------------------------------------------
	public void UpdateResult()
	{
        // Hands ShowResult and 1.3f to ShowWorkEffect, so the success effect follows the work
        // effect.
        CDirectorWindow pIDWin = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        pIDWin.ShowWorkEffect(this.gameObject, ShowResult, 1.3f);
	}
	//------------------------------------------------------------------------
    void ShowResult()
    {
        CDirectorWindow pIDWin = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        Vector3 vPos = new Vector3(40, -30, 0);
        // When the callback runs, the same item is reloaded through SetItem, which keeps the
        // chosen slot because the definition id matches. The reload is skipped if the window was
        // hidden in the meantime.
        pIDWin.ShowSlotSuccessEffect(this.gameObject, m_IconPos.transform, vPos, () =>
        {
            if (!IsActive())
                return;
                
            SetItem(m_Item);
        });

        IGlobal.SoundAction.PlaySFX(9014u, false);
    }
    #region Callback
    public override void OnIconClick(CBaseIcon Icon)
    {
        // Shows m_Item's tooltip in the cannot-equip style rather than using the clicked icon's
        // data.
        Global.ItemMgr.ShowToolTip(m_Item, EITEM_TOOL_TIP_TYPE.EITEM_TOOL_TIP_TYPE_GENERAL_CANT_EQUITE);
    }
    #endregion
}
