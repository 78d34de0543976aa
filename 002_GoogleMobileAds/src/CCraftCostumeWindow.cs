/*
 * Runs a costume crafting window. Two tabs fill a reusable grid with craftable items taken from
 * fixed slot ranges. The window remembers the chosen cell and option slot, and each attach, detach
 * or detach-all request is confirmed through a message box before it goes to the network manager.
 * Attach and detach check the slot state and the player's currency against the craft table price
 * first. Detach-all adds up the cost for each currency type, then sends one detach request per
 * filled slot, from the last slot downward. Each call to UpdateResult sends the next request, and
 * Clear or ResetDetachAll releases the item locks and resets the selection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CCraftCostumeWindow : CWindow
{
    public UIReuseGrid m_Grid;

    /// <summary>
    /// Costume whose option slots are being edited. SetItem replaces it, and Clear unlocks it and
    /// sets it to null.
    /// </summary>
    public CItem m_Item;
    /// <summary>
    /// Item chosen in the tooltip to attach or detach. UpdateResult and Clear unlock it and set it
    /// to null.
    /// </summary>
    public CItem m_SelectItem;

    /// <summary>
    /// Grid cell index of the selected cell. The value -1 means no cell, and IsOpenSlot and
    /// IsSelectCell treat it that way.
    /// </summary>
    int m_iSelectIdx = -1;
    /// <summary>
    /// Option slot index within the selected cell. The value -1 means no slot is chosen.
    /// </summary>
    int m_iSlotIdx = -1;

    CIcon2D m_SelectIcon;

    public UIToggle[] m_Toggle;

    /// <summary>
    /// Tells the cell's ShowResult whether the last request attached an item (true) or detached one
    /// (false).
    /// </summary>
    bool m_bAttach;
    /// <summary>
    /// Slots still to visit during detach-all. It counts down, and DetachAllCount - 1 is the next
    /// slot index handled.
    /// </summary>
    int DetachAllCount;
    CItem DetachAllItem;
    bool m_bDetachAll;

    /// <summary>
    /// Per-currency totals built by AllDetach and checked against the hero's money in
    /// ReqCraftDetachAll. Keys come from each craft entry's PriceType.
    /// </summary>
    Dictionary<EPOINT_TYPE, Int64> CostPoint = new Dictionary<EPOINT_TYPE, Int64>();

    public int SlotIdx 
    {
        get { return m_iSlotIdx; }
    }

    protected override void InitWindow()
    {
        // The grid starts empty. Tab00 or Tab01 fills it later.
        m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // Clear runs on both activation and deactivation, so any lock on m_Item or m_SelectItem is
        // released whichever way the window changes state.
        Clear();
    }

    /// <summary>
    /// Turns every toggle off, then switches on the second toggle if the item is in the inventory,
    /// otherwise the first. With fewer than two toggles, all of them stay off.
    /// </summary>
    public void SetToolTipAction(CItem Item)
    {           
        for (int i = 0; i < m_Toggle.Length; ++i)
        {
            m_Toggle[i].value = false;
        }

        if (1 < m_Toggle.Length)
        {
            if (Global.ItemMgr.IsItem_InInventory(Item))
            {
                m_Toggle[1].value = true;
            }
            else
            {
                m_Toggle[0].value = true;
            }
        }
    }

    void Clear()
    {
        m_iSelectIdx = -1;
        m_iSlotIdx = -1;

        if (null != m_SelectIcon)
        {
            m_SelectIcon.SetSelect(false);
            m_SelectIcon = null;
        }

        if (m_Item != null)
        {
            m_Item.SetLock(false, true);
            m_Item = null;
        }

        if (m_SelectItem != null)
        {
            m_SelectItem.SetLock(false, true);
            m_SelectItem = null;
        }

        m_bDetachAll = false;       
    }
  
    public void Tab00()
    {
        // 토글을 끌 때 이벤트 중복을 방지
        if (UIToggle.current == null)
        {
            return;
        }

        // Only the toggle that is switching on rebuilds the grid, so turning a toggle off does
        // nothing.
        if (!UIToggle.current.value)
        {
            return;
        }

        if (m_SelectIcon != null)
        {
            m_SelectIcon.SetSelect(false);
            m_SelectIcon = null;
        }

        if (m_Item != null)
        {
            m_Item = null;
        }

        m_iSelectIdx = -1;
        m_iSlotIdx = -1;

        Global.ItemMgr.HideToolTip();
        // Old cells are cleared before refilling so entries from the other tab do not remain.
        m_Grid.ClearItem(true);

        // Scans slot positions 16 to 21. Index is relative, so the item at slot 18 gets Index 2.
        // Empty slots and items with CraftId 0 are skipped.
        for ( UInt16 i = 16; i < 22; ++i )
        {
            CItem Item = Global.ItemMgr.FindItem(i);
            if (Item != null)
            {
                if (Item.ItemDef.Value.CraftId == 0)
                {
                    continue;
                }

                CCraftCostumeCellData kData = new CCraftCostumeCellData();
                kData.m_Item = Item;
                kData.Index = i - 16;
                kData.m_CraftData = IGlobal.DataMgr.GetItemCraft(Item.ItemDef.Value.CraftId, Item.ItemDef.Value.Grade);
                m_Grid.AddItem(kData, false);
            }
        }
        // AddItem is called with false for each cell, and the grid refreshes once after all cells
        // are added.
        m_Grid.UpdateAllCellData();
    }

    public void Tab01()
    {
        // 토글을 끌 때 이벤트 중복을 방지
        if (UIToggle.current == null)
        {
            return;
        }

        if (!UIToggle.current.value)
        {
            return;
        }

        if (m_SelectIcon != null)
        {
            m_SelectIcon.SetSelect(false);
            m_SelectIcon = null;
        }

        if (m_Item != null)
        {
            m_Item = null;
        }
        
        m_iSelectIdx = -1;
        m_iSlotIdx = -1;

        Global.ItemMgr.HideToolTip();
        m_Grid.ClearItem(true);

        List<CCraftCostumeCellData> kList = new List<CCraftCostumeCellData>();

        // Scans slot positions 32 to 181 and keeps only items of Type 13 with a nonzero CraftId.
        // Index is relative to 32, so slot 40 gets Index 8.
        for (UInt16 i = 32; i < 182; ++i)
        {
            CItem Item = Global.ItemMgr.FindItem(i);
            if (Item != null)
            {
                if (Item.ItemDef.Value.CraftId == 0)
                {
                    continue;
                }

                if (Item.ItemDef.Value.Type != 13)
                {
                    continue;
                }

                CCraftCostumeCellData kData = new CCraftCostumeCellData();
                kData.m_Item = Item;
                kData.Index = i - 32;
                kData.m_CraftData = IGlobal.DataMgr.GetItemCraft(Item.ItemDef.Value.CraftId, Item.ItemDef.Value.Grade);
                kList.Add(kData);
            }
        }

        // Sorting changes the display order only. Each cell keeps the Index it got from its slot
        // position.
        kList.Sort(CompareItem);

        for (int i = 0; i < kList.Count; ++i)
        {
            m_Grid.AddItem(kList[i], false);
        }

        m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Items that have any options come first, then higher Grade, then lower m_SlotPos. Example: a
    /// Grade 1 item with an option sorts before a Grade 3 item with none, and two Grade 2 items
    /// without options sort by slot position.
    /// </summary>
    int CompareItem(CCraftCostumeCellData lhs, CCraftCostumeCellData Rhs)
    {
        if (lhs.m_Item.GetOptionCount() > 0 && Rhs.m_Item.GetOptionCount() == 0)
        {
            return -1;
        }

        if (lhs.m_Item.GetOptionCount() == 0 && Rhs.m_Item.GetOptionCount() > 0)
        {
            return 1;
        }

        if (lhs.m_Item.ItemDef.Value.Grade > Rhs.m_Item.ItemDef.Value.Grade)
        {
            return -1;
        }
        else if (lhs.m_Item.ItemDef.Value.Grade < Rhs.m_Item.ItemDef.Value.Grade)
        {
            return 1;
        }

        if (lhs.m_Item.m_SlotPos < Rhs.m_Item.m_SlotPos)
        {
            return -1;
        }
        else if (lhs.m_Item.m_SlotPos > Rhs.m_Item.m_SlotPos)
        {
            return 1;
        }

        return 0;
    }   
    
    public bool IsSetItem()
    {
        if (m_Item != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when a cell and a slot are selected, a costume is set, and that slot of the
    /// costume is empty.
    /// </summary>
    public bool IsOpenSlot()
    {
        if (m_iSelectIdx == -1)
        {
            return false;
        }

        if (m_iSlotIdx == -1)
        {
            return false;
        }

        if (m_Item == null )
        {
            return false;
        }

        if (m_Item.IsEmptyOptionItem(m_iSlotIdx) == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Matches the given index against the current selection. With nothing selected (-1), every
    /// index gives false.
    /// </summary>
    public bool IsSelectCell(int iSelectIdx)
    {
        if (m_iSelectIdx == -1)
        {
            return false;
        }

        if (iSelectIdx != m_iSelectIdx)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Ignores null items and items with CraftId 0. Before replacing, it unlocks the previous
    /// costume, and it does not lock the new one itself.
    /// </summary>
    public void SetItem(CItem Item)
    {
        if (Item == null)
        {
            return;
        }

        if (Item.ItemDef.Value.CraftId == 0)
        {
            return;
        }

        if (m_Item != null)
        {
            m_Item.SetLock(false, true);
            m_Item = null;
        }

        m_Item = Item;
    }

    /// <summary>
    /// A null icon is ignored and the previous selection stays. Otherwise the old icon is
    /// deselected before the new icon is shown, selected and its indices stored.
    /// </summary>
    public void OnSelectItem(CIcon2D Icon, int iCellIdx, int iSlotIdx)
    {
        if (null == Icon)
        {
            return;
        }

        if (null != m_SelectIcon)
        {
            m_SelectIcon.SetSelect(false);
            m_SelectIcon = null;
        }

        m_SelectIcon = Icon;
        m_SelectIcon.gameObject.SetActive(true);
        m_SelectIcon.SetSelect(true);

        m_iSelectIdx = iCellIdx;
        m_iSlotIdx = iSlotIdx;
    }

    /// <summary>
    /// m_SelectItem is stored before any check, so UpdateResult or Clear still unlocks it even when
    /// this method returns early.
    /// </summary>
    public void ToolTipAttach(ref CItem SelectItem)
    {
        m_SelectItem = SelectItem;

        if (m_Item == null)
        {
            return;
        }
        
        // A costume with every option slot filled cannot take another item, so only a notice is
        // shown.
        if (m_Item.IsFullOptionItem() == true)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_COSTUMECRAFT_FULLSLOT), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
            return;
        }

      

        // When the chosen slot is occupied, the notice differs by whether the slot holds the item
        // matching the craft entry's ItemId for the costume's own grade. No request is sent in
        // either case.
        if (m_Item.IsEmptyOptionItem(m_iSlotIdx) == false)
        {
            // 슬롯이 열려있기 때문에 장착하려는 아이템이 중복아이템일 경우 메세지 처리
            System.Nullable<SItemCraft> kCraftData = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, m_Item.ItemDef.Value.Grade);
            if (kCraftData.HasValue == false)
            {
                return;
            }

            if (m_Item.GetOptionItem(m_iSlotIdx).HasValue == false)
            {
                return;
            }

            if (m_Item.GetOptionItem(m_iSlotIdx).Value.OptionItemId == kCraftData.Value.ItemId)
            {
                 Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_COSTUME_CRAFT_EQUIP_OVERLAPPING), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
            }
            else
            {
                 Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_COSTUME_CRAFT_EQUIP_CHANGE), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);    
            }
               
            return;
        }

        // 장착가능한 부위는 하나만 장착할수 있다.
        for (int i = 0; i < 4; ++i)
        {
            UInt16 iEquipItemID = m_Item.GetOptionItem(i).Value.OptionItemId;
            System.Nullable<SItemDEF> kSource = IGlobal.DataMgr.GetItemDef(iEquipItemID);
            if (kSource.HasValue == false)
            {
                continue;
            }

            if (kSource.Value.GroupId == SelectItem.ItemDef.Value.GroupId)
            {
                 Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_COSTUME_CRAFT_EQUIP_ITEM_DUPLICATION), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
                return;
            }
        }


        // The price comes from the costume's CraftId combined with the selected item's Grade, not
        // the costume's Grade.
        System.Nullable<SItemCraft> kItemCraft = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, SelectItem.ItemDef.Value.Grade);
        if (kItemCraft.HasValue == false)
        {
            return;
        }

        UInt16 iCostType = kItemCraft.Value.PriceType;
        Int64 iCostCount = kItemCraft.Value.Price;

        string kCountText = string.Empty;
        string kContent = string.Empty;

        switch ( (EPOINT_TYPE)iCostType )
        {
            case EPOINT_TYPE.POINT_TYPE_CASH:
                {
                    if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)iCostType) < iCostCount)
                    {
                        // The shortfall is shown in the message. For example, a cost of 500 with
                        // 320 held reports 180.
                        Int64 iLack = iCostCount - Global.HERO.Money.GetCurrency((EPOINT_TYPE)iCostType);
                        Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_LACK_CASH), iLack), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
                        return;
                    }

                    // The n0 format adds group separators and no decimals, for example 12000
                    // becomes 12,000 under an English culture.
                    kCountText = string.Format("{0:n0}", iCostCount);
                    kContent = string.Format(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_PROCESS_TYPE_CASH), kCountText, IGlobal.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
                }
                break;
            case EPOINT_TYPE.POINT_TYPE_GOLD:
                {
                    if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)iCostType) < iCostCount)
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_NOT_ENOUGH_GOLD), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
                        return;
                    }
                    kCountText = string.Format("{0:n0}", iCostCount);
                    kContent = string.Format(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_PROCESS_TYPE_GOLD), kCountText, IGlobal.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
                }
                break;
            // Only cash and gold prices are supported. Any other PriceType shows an error and
            // stops.
            default:
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_PROCESS_COSTUME_CRAFT_COST_TYPE_ERROR), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
                    return;
                }
        }

        // The delegate reads m_Item, m_SelectItem and m_iSlotIdx when the player confirms, not
        // when the box opens, so selection changes in between affect the request.
        Global.WindowMgr.CreateMsgBoxPoint(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_PROCESS_COSTUME_CRAFT), kContent, (EPOINT_TYPE)iCostType, iCostCount, this, 
            delegate (bool bResult)
            {
                if (bResult == false)
                {
                    return;
                }

                if ( Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true )
                {
                    return;
                }

                // The waiting window stays up until the result arrives. m_bAttach is set so that
                // ShowResult reports an attach.
                Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                Global.NetworkMgr.ReqCraftItem( m_Item.m_SlotPos, m_SelectItem.m_SlotPos, (UInt16)m_iSlotIdx);

                m_bAttach = true;
                m_bDetachAll = false;
            }
        );
    }

    /// <summary>
    /// Mirrors ToolTipAttach but requires the chosen slot to be filled. The cost is again looked up
    /// with the selected item's Grade, and the amount is shown without group separators.
    /// </summary>
    public void ToolTipDetach(ref CItem SelectItem)
    {
        m_SelectItem = SelectItem;
        
        if (m_Item == null)
        {
            return;
        }
         
        if (m_Item.IsEmptyOptionItem(m_iSlotIdx) == true)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_COSTUMECRAFT_NOTOPEN), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
            return;
        }

        System.Nullable<SItemCraft> kItemCraft = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, SelectItem.ItemDef.Value.Grade);
        if (kItemCraft.HasValue == false)
        {
            return;
        }

        UInt16 iCostType = kItemCraft.Value.PriceType;
        Int64 iCostCount = kItemCraft.Value.Price;

        string kContent = string.Empty;
        
        switch ((EPOINT_TYPE)iCostType)
        {
            case EPOINT_TYPE.POINT_TYPE_CASH:
                {
                    if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)iCostType) < iCostCount)
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_NOT_ENOUGH_CASH), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
                        return;
                    }

                    kContent = string.Format(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_PROCESS_TYPE_EXTRACTION_CASH), iCostCount.ToString(), IGlobal.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
                }
                break;
            case EPOINT_TYPE.POINT_TYPE_GOLD:
                {
                    if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)iCostType) < iCostCount)
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_NOT_ENOUGH_GOLD), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
                        return;
                    }

                    kContent = string.Format(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_PROCESS_TYPE_EXTRACTION_GOLD), iCostCount.ToString(), IGlobal.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));

                }
                break;
            default:
                {
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_PROCESS_COSTUME_CRAFT_COST_TYPE_ERROR), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
                    return;
                }               
        }
          
        Global.WindowMgr.CreateMsgBoxPoint(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_PROCESS_COSTUME_CRAFT), kContent, (EPOINT_TYPE)iCostType, iCostCount, this,
             ReqCraftDetach
        );
    }

    /// <summary>
    /// Confirmation callback for a single detach. It checks the costume and slot again because they
    /// can change while the box is open.
    /// </summary>
    void ReqCraftDetach(bool bResult)
    {
        if (bResult == false)
        {
            return;
        }

        if (m_Item == null)
        {
            return;
        }

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true)
        {
            return;
        }

        if (m_Item.IsEmptyOptionItem(m_iSlotIdx) == true)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_COSTUMECRAFT_NOTOPEN), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
            return;
        }
        
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true)
        {
            return;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        // Sends the constant 182 in place of a selected item's slot position, together with the
        // costume's slot position and the option slot index.
        Global.NetworkMgr.ReqCraftItem(m_Item.m_SlotPos, 182, (UInt16)m_iSlotIdx);

        m_bAttach = false;
        m_bDetachAll = false;
    }

    /// <summary>
    /// Does nothing while the window is inactive. Otherwise it shows the outcome on the selected
    /// cell, continues a pending detach-all, and then unlocks the item used for the request.
    /// </summary>
    public void UpdateResult()
    {
        if (IsActive() == false)
        {
            return;
        }

        ShowResult();

        if (m_bDetachAll == true)
        {
            DetachAllProcess();
        }

        if (m_SelectItem != null)
        {
            m_SelectItem.SetLock(false, true);
            m_SelectItem = null;
        }
    }

    /// <summary>
    /// Updates only the first cell whose index equals m_iSelectIdx. When no cell matches, nothing
    /// is shown.
    /// </summary>
    void ShowResult()
    {
        UIReuseScrollViewCell[] CellArray = m_Grid.CellListData;
        if (CellArray != null)
        {
            for (int i = 0; i < CellArray.Length; ++i)
            {
                CCraftCostumeCell Data = CellArray[i] as CCraftCostumeCell;
                if (Data.GetCellIdx == m_iSelectIdx)
                {
                    Data.ShowResult(m_iSlotIdx, m_bAttach);
                    break;
                }
            }
        }
    }

    void MoveSelectCell()
    {       
        // Scrolls the grid to the selected cell index.
        m_Grid.SetPostion(m_iSelectIdx);
    }
    
    public override void OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, EHEROMENUWIN_TYPE BeforType)
    {
        base.OnHeroMenuBack(HeroMenuWindow, BeforType);
    }

    


    /// <summary>
    /// Ignored while item network traffic is locked, for a null item, or for an item with no
    /// options.
    /// </summary>
    public void AllDetach(CItem Item, CIcon2D Icon, int iCellIdx)
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true)
        {
            return;
        }

        if ( Item == null)
        {
            return;
        }


        if (Item.GetOptionCount() <= 0)
        {
            return;
        }

        CostPoint.Clear();

        StringBuilder kContent = new StringBuilder();
        bool bResult = false;

        // Visits option slots 0 to GetOptionCount() - 1. It skips empty slots, items with no
        // definition or craft entry, and slots holding the craft entry's own ItemId for that
        // grade.
        for (int i = 0; i < Item.GetOptionCount(); ++i)
        {
            System.Nullable<CItem.OptionItem> kSlotData = Item.GetOptionItem(i);
            if (kSlotData.HasValue == false)
            {
                continue;
            }

            UInt16 iEquipItemID = kSlotData.Value.OptionItemId;
            if (iEquipItemID <= 0)
            {
                continue;
            }

            System.Nullable<SItemDEF> kSource = IGlobal.DataMgr.GetItemDef(iEquipItemID);
            if (kSource.HasValue == false)
            {
                continue;
            }

            System.Nullable<SItemCraft> kItemCraft = IGlobal.DataMgr.GetItemCraft(Item.ItemDef.Value.CraftId, kSource.Value.Grade);
            if (kItemCraft.HasValue == false)
            {
                continue;
            }


            if ( kSlotData.Value.OptionItemId != 0)
            {
                if ( kItemCraft.Value.ItemId == kSlotData.Value.OptionItemId)
                {
                    continue;
                }
            }

            


            // Adds the price to its currency's total. For example, gold prices of 100 and 250 plus
            // a cash price of 5 give Gold 350 and Cash 5.
            if (CostPoint.ContainsKey((EPOINT_TYPE)kItemCraft.Value.PriceType))
            {
                CostPoint[(EPOINT_TYPE)kItemCraft.Value.PriceType] = CostPoint[(EPOINT_TYPE)kItemCraft.Value.PriceType] + kItemCraft.Value.Price;
            }
            else
            {
                CostPoint.Add((EPOINT_TYPE)kItemCraft.Value.PriceType, kItemCraft.Value.Price);
            }
           
            
            kContent.Append( IGlobal.DataMgr.GetNameText(kSource.Value.NameId) );
            kContent.AppendLine();
            bResult = true;
        }

        // The box appears only if at least one slot was counted. Its text lists the item names, a
        // price heading and one "name: amount" pair per currency.
        if (bResult == true)
        {
            kContent.Append(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.BASE_INFO_PRICE) );
            kContent.AppendLine();

            StringBuilder kBuilder = new StringBuilder();
            foreach(var e in CostPoint)
            {
                kBuilder.AppendFormat("{0}: {1:n0} ", CCurrencyManager.GetPointName(e.Key), e.Value);
            }

            kContent.AppendFormat(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_COSTUMECRAFT_ALL_DETACH_ITEM_INFO), kBuilder.ToString());

            // State is stored before the box opens. DetachAllCount starts at the full option
            // count, not at the number of billable slots, so DetachAllProcess visits every slot
            // again.
            DetachAllItem = Item;
            DetachAllCount = Item.GetOptionCount();
            m_bDetachAll = true;
            Global.WindowMgr.CreateMsgBox(kContent.ToString(), EMSG_BOX_STYLE.EMSG_BTN_OK_CANCEL, this, ReqCraftDetachAll);

            // Selects the cell at slot 0 so DetachAllProcess can reuse m_SelectIcon and
            // m_iSelectIdx for each request.
            OnSelectItem(Icon, iCellIdx, 0);
        }
    }

    /// <summary>
    /// Callback for the detach-all box. It resets on cancel, when the flag was cleared meanwhile,
    /// or when item network traffic is locked.
    /// </summary>
    void ReqCraftDetachAll(bool bResult)
    {
        if (bResult == false || m_bDetachAll == false)
        {
            ResetDetachAll();
            return;
        }

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true)
        {
            ResetDetachAll();
            return;
        }

        StringBuilder kBuilder = new StringBuilder();
        bool bCheck = true;

        // Lists every currency that falls short. For example, needing 350 gold with 200 held adds
        // "Gold: 150" to the message.
        foreach (var e in CostPoint)
        {
            if (Global.HERO.Money.GetCurrency(e.Key) < e.Value)
            {
                kBuilder.AppendFormat("{0}: {1:n0} ", CCurrencyManager.GetPointName(e.Key), e.Value - Global.HERO.Money.GetCurrency(e.Key));
                bCheck = false;
            }
        }

        if (bCheck == false)
        {
            kBuilder.Append(IGlobal.DataMgr.GetInterFaceText((int)INTERFACE_TEXT.MSG_BOX_COSTUMECRAFT_ALL_DETACH_ITEM_NOT_ENOUGH));
            Global.WindowMgr.CreateMsgBox(kBuilder.ToString(), EMSG_BOX_STYLE.EMSG_BTN_CLOSE, this);
            ResetDetachAll();
            return;
        }

        // Sends the first request. Later ones follow from UpdateResult.
        DetachAllProcess();
    }


    /// <summary>
    /// Ends a detach-all. It stops the waiting window, drops the target and count, and through
    /// Clear also clears the selection and releases the locks.
    /// </summary>
    public void ResetDetachAll()
    {
        Global.WindowMgr.WaitingWindow.Stop();
        DetachAllItem = null;
        DetachAllCount = 0;
        m_bDetachAll = false;
        Clear();
    }


    /// <summary>
    /// Handles slot DetachAllCount - 1 and moves downward. Example: with a count of 3 and slot 2
    /// empty, it recurses with 2, sends a request for slot 1 and leaves the count at 1. The next
    /// UpdateResult then handles slot 0, and a count of 0 resets everything.
    /// </summary>
    void DetachAllProcess()
    {    
        if ( DetachAllCount <= 0 ||
            m_bDetachAll == false )
        {
            ResetDetachAll();
            return;
        }


        System.Nullable<SItemCraft> kItemCraft = IGlobal.DataMgr.GetItemCraft(DetachAllItem.ItemDef.Value.CraftId, DetachAllItem.ItemDef.Value.Grade);
        if (kItemCraft.HasValue == false)
        {
            return;
        }

        UInt16 iCraftItemID = kItemCraft.Value.ItemId;

        // The index of the slot handled on this call, one below the remaining count.
        UInt16 iMaxSlotCount = (UInt16) (DetachAllCount - 1);

        System.Nullable<CItem.OptionItem> kSlotData = DetachAllItem.GetOptionItem((UInt16)iMaxSlotCount);
        if (kSlotData.HasValue == false)
        {
            DetachAllCount--;
            DetachAllProcess();
            return;
        }

        if (kSlotData.Value.OptionItemId == 0)
        {
            DetachAllCount--;
            DetachAllProcess();
            return;
        }


        // Slots holding the craft entry's own ItemId are skipped, the same rule AllDetach used
        // when it added up the cost.
        if (kSlotData.Value.OptionItemId != 0)
        {
            if (iCraftItemID == kSlotData.Value.OptionItemId)
            {
                DetachAllCount--;
                DetachAllProcess();
                return;
            }
        }

        // When locked, the method returns without decrementing, so this slot is not advanced past.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true)
        {
            return;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

        // Selects the current slot on the same cell so ShowResult marks the slot that this request
        // changes.
        OnSelectItem(m_SelectIcon, m_iSelectIdx, (int)iMaxSlotCount);

        Global.NetworkMgr.ReqCraftItem(DetachAllItem.m_SlotPos, 182, iMaxSlotCount);
        m_bAttach = false;

        // Decremented only after a request is sent, so the next UpdateResult call moves to the
        // slot below.
        DetachAllCount--;
    }
}
