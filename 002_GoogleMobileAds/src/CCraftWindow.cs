/*
 * A two-tab crafting window that lists items able to take craft options and attaches or detaches
 * option items on them. Tab00 and Tab01 fill m_Grid with candidate items. SetItem and OnSelectItem
 * then record the target item, the grid cell and the option slot in shared fields. ToolTipAttach,
 * ToolTipDetach and AllDetach read those fields, check slot range, occupancy and currency, and ask
 * for confirmation before calling Global.NetworkMgr.ReqCraftItem. UpdateResult plays the result on
 * the matching cell and, while a detach-all batch is pending, sends the next queued detach.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>제조 슬롯 UI</summary>
public class CCraftWindow : CWindow
{
    #region Field
    /// <summary>
    /// Reusable scroll grid holding one CCraftCellData per listed item; both tabs clear it and
    /// refill it.
    /// </summary>
    public UIReuseGrid m_Grid = null;
    /// <summary>
    /// Item receiving or losing options, set through SetItem; Clear calls SetLock(false) on it
    /// before dropping it.
    /// </summary>
    public CItem m_Item = null;
    /// <summary>
    /// Option item handed to ToolTipAttach or ToolTipDetach; it is stored even when validation then
    /// fails, so UpdateResult or Clear can still unlock it.
    /// </summary>
    public CItem m_SelectItem = null;

    /// <summary>
    /// Grid cell index of the selected icon, or -1 for none; ShowResult and IsSelectCell match
    /// cells against it.
    /// </summary>
    private int m_iSelectIdx = -1;
    /// <summary>
    /// Option slot on m_Item, or -1 for none; attach and detach check it against the craft row's
    /// ItemCount, and detach also against 4.
    /// </summary>
    private int m_iSlotIdx = -1;
    private CIcon2D m_SelectIcon = null;
    public UIToggle[] m_Toggle = null;
    /// <summary>
    /// True after an attach request and false after a detach; ShowResult passes it to the cell, and
    /// UpdateResult uses it to decide whether the slot index is dropped.
    /// </summary>
    private bool m_bAttach = false;
    /// <summary>
    /// Total price per currency for the current detach-all batch, filled by AllDetach and checked
    /// against the hero's money in ReqCraftDetachAll.
    /// </summary>
    private Dictionary<EPOINT_TYPE, long> m_CostPoint = new Dictionary<EPOINT_TYPE, long>();
    /// <summary>
    /// Option slots still to be detached in the batch; DetachAllProcess sends one request per
    /// dequeued slot.
    /// </summary>
    private Queue<int> m_DetachSlotIdx = new Queue<int>();
    private CItem m_DetachAllItem = null;

    /// <summary>
    /// Set by AllDetach and cleared by any single attach or detach request or a reset; while it is
    /// set, UpdateResult sends the next queued detach.
    /// </summary>
    private bool m_bDetachAll = false;
    #endregion Field

    #region CreateWindow
    /// <summary>
    /// Returns -1 when no option slot is selected.
    /// </summary>
    public int SlotIdx { get { return m_iSlotIdx; } }

    protected override void InitWindow()
    {
        m_Grid.InitData();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        // Runs on both activation and deactivation, so selection state and item locks never carry
        // over between openings.
        Clear();
    }

    /// <summary>
    /// Resets only the selection and the item locks; the detach-all queue, m_DetachAllItem and
    /// m_CostPoint are cleared only by ResetDetachAll or refilled by AllDetach.
    /// </summary>
    private void Clear()
    {
        m_iSelectIdx = -1;
        m_iSlotIdx = -1;
        if (null != m_SelectIcon)
        {
            m_SelectIcon.SetSelect(false);
            m_SelectIcon = null;
        }
        if(null != m_Item)
        {
            m_Item.SetLock(false);
            m_Item = null;
        }
        if(null != m_SelectItem)
        {
            m_SelectItem.SetLock(false);
            m_SelectItem = null;
        }
        m_bDetachAll = false;
    }
    #endregion CreateWindow

    public void SetToolTipAction(CItem Item)
    {
        // Every toggle is switched off first; with fewer than two toggles they all stay off.
        for (int iLoop = 0; iLoop < (int)m_Toggle.Length; ++iLoop) m_Toggle[iLoop].value = false;

        if (1 < (int)m_Toggle.Length)
        {
            if (Global.ItemMgr.IsItem_InInventory(Item)) m_Toggle[1].value = true;
            else m_Toggle[0].value = true;
        }
    }

    public void Tab00()
    {
        // UIToggle.current is the toggle firing the callback; returning unless it is on keeps a
        // tab rebuild from running for the tab being switched off.
        if (null == UIToggle.current) return;
        if (!UIToggle.current.value) return;

        if (null != m_SelectIcon)
        {
            m_SelectIcon.SetSelect(false);
            m_SelectIcon = null;
        }
        if (null != m_Item) m_Item = null;

        m_iSelectIdx = -1;
        m_iSlotIdx = -1;
        Global.ItemMgr.HideToolTip();        
        m_Grid.ClearItem(true);

        // Scans item slots 0 through 13 and lists each item with a nonzero CraftId; the cell Index
        // is the slot number itself.
        for (ushort i1Loop = 0; i1Loop < 14; ++i1Loop)
        {
            CItem Item = Global.ItemMgr.FindItem(i1Loop);
            if (null == Item) continue;
            
            if(0 != Item.ItemDef.Value.CraftId)
            {
                CCraftCellData CellData = new CCraftCellData();
                CellData.m_Item = Item;
                CellData.Index = i1Loop;
                m_Grid.AddItem(CellData);
            }
        }

        m_Grid.UpdateAllCellData();
    }

    public void Tab01()
    {
        if (null == UIToggle.current) return;
        if (!UIToggle.current.value) return;

        if (null != m_SelectIcon)
        {
            m_SelectIcon.SetSelect(false);
            m_SelectIcon = null;
        }
        if (null != m_Item) m_Item = null;

        m_iSelectIdx = -1;
        m_iSlotIdx = -1;
        Global.ItemMgr.HideToolTip();
        m_Grid.ClearItem(true);

        List<CCraftCellData> listCellData = new List<CCraftCellData>();

        // Scans the inventory range followed by the bag range; the end bound is the inventory
        // start plus the bag count.
        for (ushort i1Loop = (int)EHERO_VAR_CNT.EHERO_VAR_CNT_INVEN; 
            i1Loop < ((int)EHERO_VAR_CNT.EHERO_VAR_CNT_INVEN + (int)EHERO_VAR_CNT.EHERO_VAR_CNT_BAG); 
            ++i1Loop)
        {
            CItem Item = Global.ItemMgr.FindItem(i1Loop);
            if (null == Item) continue;
            // Only item types 10, 11 and 12 are listed on this tab.
            if (Item.ItemDef.Value.Type != 11 && Item.ItemDef.Value.Type != 12 && Item.ItemDef.Value.Type != 10) continue;
            
            if (0 != Item.ItemDef.Value.CraftId)
            {
                CCraftCellData CellData = new CCraftCellData();
                CellData.m_Item = Item;
                // Index is relative to the start of the range, so the first slot of the range gets
                // Index 0.
                CellData.Index = i1Loop - (int)EHERO_VAR_CNT.EHERO_VAR_CNT_INVEN;
                listCellData.Add(CellData);
            }
        }
        // Sorted before any cell is added, so the grid shows the CompareItem order rather than
        // slot order.
        listCellData.Sort(CompareItem);
        for(int i1Loop = 0; i1Loop < listCellData.Count; ++i1Loop)
        {
            m_Grid.AddItem(listCellData[i1Loop]);
        }

        m_Grid.UpdateAllCellData();
    }

    /// <summary>
    /// Orders items that have options before items without, then higher Grade first, then lower
    /// m_SlotPos; for example, an item with two options and Grade 3 comes before an option-less
    /// item with Grade 5.
    /// </summary>
    private int CompareItem(CCraftCellData lhs, CCraftCellData Rhs)
    {
        if (0 < lhs.m_Item.GetOptionCount() && Rhs.m_Item.GetOptionCount() == 0)
        {
            return -1;
        }
        else if(lhs.m_Item.GetOptionCount() == 0 && 0 < Rhs.m_Item.GetOptionCount())
        {
            return 1;
        }

        if (lhs.m_Item.ItemDef.Value.Grade > Rhs.m_Item.ItemDef.Value.Grade) return -1;
        else if(lhs.m_Item.ItemDef.Value.Grade < Rhs.m_Item.ItemDef.Value.Grade) return 1;

        if (lhs.m_Item.m_SlotPos < Rhs.m_Item.m_SlotPos) return -1;
        else if(lhs.m_Item.m_SlotPos > Rhs.m_Item.m_SlotPos) return 1;

        return 0;
    }

    public bool IsSetItem()
    {
        if (null != m_Item) return true;
        return false;
    }

    /// <summary>
    /// Ignores null items and items with CraftId 0; unlocks the previous target, but does not lock
    /// the new one.
    /// </summary>
    public void SetItem(CItem Item)
    {
        if (null == Item) return;
        if (Item.ItemDef.Value.CraftId == 0) return;

        // 제조
        if(null != m_Item)
        {
            m_Item.SetLock(false);
            m_Item = null;
        }

        m_Item = Item;        
    }

    /// <summary>
    /// Deselects the previous icon before selecting the new one, so at most one icon carries the
    /// selected state; AllDetach and DetachAllProcess also call this to move the slot index.
    /// </summary>
    public void OnSelectItem(CIcon2D Icon, int iCellIdx, int iSlotIdx)
    {
        if(null == Icon) return;

        if(null != m_SelectIcon)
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

    public bool IsSelectCell(int iSelectIdx)
    {
        // With nothing selected (-1), no cell counts as selected, including a cell whose index is
        // -1.
        if(-1 == m_iSelectIdx) return false;
        if (iSelectIdx != m_iSelectIdx) return false;

        return true;
    }

    public void ToolTipAttach(ref CItem SelectItem)
    {
        m_SelectItem = SelectItem;

        if (null == m_Item) return;

        SItemCraft? stItemCraft = null;

        // The grade-0 craft row is read only for ItemCount, which is the number of usable option
        // slots.
        stItemCraft = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, 0);
        if (false == stItemCraft.HasValue) return;
        // For example, with ItemCount 2 only slots 0 and 1 pass; slot 2 or -1 shows text 1912.
        if (stItemCraft.Value.ItemCount <= m_iSlotIdx || m_iSlotIdx < 0)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1912), EMSG_BOX_STYLE.MBS_OK);
            return;
        }

        if (true == m_Item.IsFullOptionItem())
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1910), EMSG_BOX_STYLE.MBS_OK);
            return;
        }

        if (false == m_Item.IsEmptyOptionItem(m_iSlotIdx)) // 비어있지 않다면
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1911), EMSG_BOX_STYLE.MBS_OK);
            return;
        }

        //동일한 그룹의 아이템 끼기 체크 
        for (int i1Loop = 0; i1Loop < 4; ++i1Loop)
        {
            ushort OptionItemID = m_Item.GetOptionItem(i1Loop).Value.OptionItemId;
            SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(OptionItemID);
            if (false == ItemDef.HasValue) continue;

            if (ItemDef.Value.GroupId == SelectItem.ItemDef.Value.GroupId)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(407), EMSG_BOX_STYLE.MBS_OK);
                return;
            }
        }

        // The price comes from the craft row keyed by the option item's Grade, not from the
        // grade-0 row used for the slot count.
        stItemCraft = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, SelectItem.ItemDef.Value.Grade);
        if (false == stItemCraft.HasValue) return;

        ushort PointID = stItemCraft.Value.PriceType;
        long PointCost = stItemCraft.Value.Price;

        string szMsg = string.Empty;
        string strPointValue = string.Empty;

        switch ((EPOINT_TYPE)PointID)
        {
            case EPOINT_TYPE.EP_CASH:
                {
                    if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointID) < PointCost)
                    {
                        // The message shows the shortfall; for example, a price of 300 against 120
                        // held gives 180.
                        long lNeed = (PointCost - Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointID));
                        Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(414), lNeed), EMSG_BOX_STYLE.MBS_OK);  
                        return;
                    }
                    // {0:n0} adds group separators with no decimals in the current culture, such
                    // as 1500 written as 1,500.
                    strPointValue = string.Format("{0:n0}", PointCost);
                    szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(403), strPointValue, IGlobal.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
                }
                break;

            case EPOINT_TYPE.EP_GOLD:
                {
                    if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointID) < PointCost)
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(409), EMSG_BOX_STYLE.MBS_OK);
                        return;
                    }
                    strPointValue = string.Format("{0:n0}", PointCost);
                    szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(405), strPointValue, IGlobal.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
                }
                break;

            // Any price type other than cash or gold is refused with text 410.
            default:
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(410), EMSG_BOX_STYLE.MBS_OK);
                return;
        }

        Global.WindowMgr.CreateMsgBoxPoint(IGlobal.DataMgr.GetInterFaceText(401), szMsg, (EPOINT_TYPE)PointID, PointCost, this,
            delegate(bool bResult)
            {
                // The delegate reads m_Item, m_SelectItem and m_iSlotIdx when the user confirms,
                // not when the box opens. A net lock on ITEM drops the request without any
                // message.
                if (false == bResult) return;
                if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM)) return;
                Global.WindowMgr.WaitingWindow.Play();
                Global.NetworkMgr.ReqCraftItem(m_Item.m_SlotPos, m_SelectItem.m_SlotPos, (ushort)m_iSlotIdx);

                // Marks the pending result as an attach and cancels any detach-all continuation in
                // UpdateResult.
                m_bAttach = true;
                m_bDetachAll = false;
            }
        );        
    }

    public void ToolTipDetach(ref CItem SelectItem)
    {
        m_SelectItem = SelectItem;

        if (null == m_Item) return;

        SItemCraft? stItemCraft = null;

        stItemCraft = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, 0);
        if (false == stItemCraft.HasValue) return;
        // Unlike attach, detach also rejects slot 4 and above, because an item has at most four
        // option slots.
        if (-1 >= m_iSlotIdx || 4 <= m_iSlotIdx || stItemCraft.Value.ItemCount <= m_iSlotIdx)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1912), EMSG_BOX_STYLE.MBS_OK);
            return;
        }

        // A detach needs an occupied slot; an empty one shows text 1913.
        if (true == m_Item.IsEmptyOptionItem(m_iSlotIdx)) //비어있다면
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1913), EMSG_BOX_STYLE.MBS_OK);
            return;
        }

        stItemCraft = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, SelectItem.ItemDef.Value.Grade);
        if (false == stItemCraft.HasValue) return;

        ushort PointID = stItemCraft.Value.PriceType;
        long PointCost = stItemCraft.Value.Price;

        string szMsg = string.Empty;

        switch ((EPOINT_TYPE)PointID)
        {
            case EPOINT_TYPE.EP_CASH:
                {
                    if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointID) < PointCost)
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(408), EMSG_BOX_STYLE.MBS_OK);
                        return;
                    }
                    // Here the cost is written with plain ToString, without the group separators
                    // used in the attach message.
                    szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(404), PointCost.ToString(), IGlobal.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
                }
                break;

            case EPOINT_TYPE.EP_GOLD:
                {
                    if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointID) < PointCost)
                    {
                        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(409), EMSG_BOX_STYLE.MBS_OK);
                        return;
                    }
                    szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(406), PointCost.ToString(), IGlobal.DataMgr.GetNameText(SelectItem.ItemDef.Value.NameId));
                }
                break;

            default:
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(410), EMSG_BOX_STYLE.MBS_OK);
                return;
        }

        // On confirmation ReqCraftDetach checks everything again, because the target, the slot or
        // the net lock may change while the box is open.
        Global.WindowMgr.CreateMsgBoxPoint(IGlobal.DataMgr.GetInterFaceText(402), szMsg, (EPOINT_TYPE)PointID, PointCost, this, ReqCraftDetach);        
    }

    private void ReqCraftDetach(bool bResult)
    {
        if (false == bResult) return;
        if (null == m_Item) return;

        SItemCraft? stItemCraft = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, 0);
        if (false == stItemCraft.HasValue) return;
        if (true == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM)) return;

        if (-1 >= m_iSlotIdx || 4 <= m_iSlotIdx || stItemCraft.Value.ItemCount <= m_iSlotIdx)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1912), EMSG_BOX_STYLE.MBS_OK);
            return;
        }

        if (true == m_Item.IsEmptyOptionItem(m_iSlotIdx)) //비어있다면
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1913), EMSG_BOX_STYLE.MBS_OK);
            return;
        }

        if (true == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM)) return;
        Global.WindowMgr.WaitingWindow.Play();
        // A detach passes INVEN plus BAG as the second slot, which is the first index past the
        // range Tab01 scans, in place of an option item's slot.
        Global.NetworkMgr.ReqCraftItem(m_Item.m_SlotPos, (ushort)EHERO_VAR_CNT.EHERO_VAR_CNT_INVEN + (ushort)EHERO_VAR_CNT.EHERO_VAR_CNT_BAG, (ushort)m_iSlotIdx);
        m_bAttach = false;
        m_bDetachAll = false;
    }

    public void UpdateResult()
    {
        // The result is shown first, while m_iSlotIdx and m_bAttach still describe the request
        // just answered.
        ShowResult();

        if(true == m_bDetachAll)
        {
            DetachAllProcess();
        }

        if (null != m_SelectItem)
        {   
            // When the option item's count has reached zero, the tooltip showing it is hidden.
            if(0 == m_SelectItem.GetItemCount())
                Global.ItemMgr.HideToolTip();

            m_SelectItem.SetLock(false);
            m_SelectItem = null;            
        }
        else
            Global.ItemMgr.HideToolTip();

        // After an attach the slot index is dropped until the cell's attach tween ends and selects
        // the slot again (CCraftCell.OnTweenScaleFin); after a detach it stays selected.
        if (true == m_bAttach)
            m_iSlotIdx = -1;
    }

    private void ShowResult()
    {
        // Only cells currently built by the reusable grid are searched; if no cell has the
        // selected index, nothing is shown. Every cell is cast to CCraftCell.
        UIReuseScrollViewCell[] CellArray = m_Grid.CellListData;
        if (null != CellArray)
        {
            for (int i1Loop = 0; i1Loop < CellArray.Length; ++i1Loop)
            {
                CCraftCell CraftCell = (CellArray[i1Loop] as CCraftCell);
                if (CraftCell.GetCellIdx == m_iSelectIdx) // 해당 제조시도한 아이콘 찾기
                {
                    CraftCell.ShowResult(this.m_iSlotIdx, this.m_bAttach);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Scrolls the grid so the selected cell is in view.
    /// </summary>
    private void MoveSelectCell()
    { m_Grid.SetPostion(m_iSelectIdx); }

    public override
    void OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, EHEROMENUWIN_TYPE BeforType)
    {
        base.OnHeroMenuBack(HeroMenuWindow, BeforType);
    }

    /// <summary>제조 해제 모두</summary>
    /// <param name="Item">해제할 아이템</param>
    public void AllDetach(CItem Item, CIcon2D Icon, int iCellIdx)
    {
        // AllDetach builds the list of options to detach, the total cost per currency and the
        // confirmation text; nothing is sent until the user confirms.
        if(true == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM)) return;

        if (null == Item) return;
        if (Item.GetOptionCount() <= 0) return;

        SItemCraft? stItemSrc = null;
        m_CostPoint.Clear();
        m_DetachSlotIdx.Clear();

        StringBuilder strTextAll = new StringBuilder();

        for (int i1Loop = 0; i1Loop < 4; ++i1Loop)
        {            
            CItem.OptionItem? OptItem = Item.GetOptionItem(i1Loop);
            if (false == OptItem.HasValue) continue;
            ushort OptItemID = OptItem.Value.OptionItemId;
            if (OptItemID <= 0) continue;

            SItemDEF? ItemOpt = IGlobal.DataMgr.GetItemDef(OptItemID);
            if (false == ItemOpt.HasValue) continue;

            stItemSrc = IGlobal.DataMgr.GetItemCraft(Item.ItemDef.Value.CraftId, ItemOpt.Value.Grade);
            if (false == stItemSrc.HasValue) continue;
            // An option whose id equals the craft row's ItemId is left out of both the cost total
            // and the queue.
            if (stItemSrc.Value.ItemId == OptItemID) continue;

            // Prices are summed per currency; for example, two gold options priced 100 and 200
            // give a gold total of 300.
            if (true == m_CostPoint.ContainsKey((EPOINT_TYPE)stItemSrc.Value.PriceType))
            {
                m_CostPoint[(EPOINT_TYPE)stItemSrc.Value.PriceType] += stItemSrc.Value.Price;
            }
            else
            {
                m_CostPoint.Add((EPOINT_TYPE)stItemSrc.Value.PriceType, stItemSrc.Value.Price);
            }

            m_DetachSlotIdx.Enqueue(i1Loop);

            strTextAll.Append(IGlobal.DataMgr.GetNameText(ItemOpt.Value.NameId));
            strTextAll.AppendLine();
        }

        strTextAll.Append(IGlobal.DataMgr.GetInterFaceText(776));
        strTextAll.AppendLine();
        
        StringBuilder strPT = new StringBuilder();
        Dictionary<EPOINT_TYPE, long>.Enumerator enumKT = m_CostPoint.GetEnumerator();
        while(enumKT.MoveNext())
        {
            strPT.AppendFormat("{0}: {1:n0} ", CCurrencyManager.GetPointName(enumKT.Current.Key), enumKT.Current.Value);
        }
        // Text 777 is formatted with the combined list of per-currency totals and is appended
        // after the option names and text 776.
        strTextAll.AppendFormat(IGlobal.DataMgr.GetInterFaceText(777), strPT);        

        // The batch state is set before the box opens, and the icon is selected with slot 0, so
        // DetachAllProcess has a cell and icon to reuse.
        m_DetachAllItem = Item;
        m_bDetachAll = true;

        Global.WindowMgr.CreateMsgBox(strTextAll.ToString(), EMSG_BOX_STYLE.MBS_OKCANCEL, this, ReqCraftDetachAll);
        OnSelectItem(Icon, iCellIdx, 0);
        return;        
    }

    private void ReqCraftDetachAll(bool bResult)
    {
        // A cancel, or a batch already cleared by another request, discards the whole batch
        // through ResetDetachAll.
        if (false == bResult || false == m_bDetachAll)
        {
            ResetDetachAll();
            return;
        }

        if (true == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
        {
            ResetDetachAll();
            return;
        }

        StringBuilder PT = new StringBuilder();
        bool bFront = true;
        Dictionary<EPOINT_TYPE, long>.Enumerator enumKT = m_CostPoint.GetEnumerator();
        while (enumKT.MoveNext())
        {
            // Each currency is checked separately; for example, a total of 500 gold against 200
            // held adds "gold: 300". A shortage in any one currency stops the whole batch.
            if (Global.HERO.Money.GetCurrency(enumKT.Current.Key) < enumKT.Current.Value)
            {
                PT.AppendFormat("{0}: {1:n0} ", CCurrencyManager.GetPointName(enumKT.Current.Key), (enumKT.Current.Value - Global.HERO.Money.GetCurrency(enumKT.Current.Key)));
                bFront = false;
            }
        }

        if(false == bFront)
        {
            PT.Append(IGlobal.DataMgr.GetInterFaceText(775));
            Global.WindowMgr.CreateMsgBox(PT.ToString(), EMSG_BOX_STYLE.MBS_OK);
            ResetDetachAll();
            return;
        }

        // 한개씩 제조 해제 요청
        DetachAllProcess();
    }

    /// <summary>
    /// Stops the waiting indicator, empties the queue and then calls Clear, which also unlocks the
    /// items and resets the selection.
    /// </summary>
    public void ResetDetachAll()
    {
        Global.WindowMgr.WaitingWindow.Stop();
        m_DetachAllItem = null;
        m_DetachSlotIdx.Clear();
        m_bDetachAll = false;
        Clear();
    }

    /// <summary>
    /// Each call sends at most one request; the next slot is handled when UpdateResult runs again.
    /// An empty queue ends the batch with a reset.
    /// </summary>
    private void DetachAllProcess()
    {
        // 한개씩 제조 해제 요청
        if(0 >= m_DetachSlotIdx.Count ||
            false == m_bDetachAll)
        {
            ResetDetachAll();
            return;
        }

        ushort iNum = (ushort)m_DetachSlotIdx.Dequeue();
        CItem.OptionItem? OptItem = m_DetachAllItem.GetOptionItem(iNum);
        if(false == OptItem.HasValue)
        {
            // Slots that have become empty are skipped by recursing; since the queue holds at most
            // four slots, the recursion stays shallow.
            DetachAllProcess();
            return;
        }
        if(0 == OptItem.Value.OptionItemId)
        {
            DetachAllProcess();
            return;
        }

        Global.WindowMgr.WaitingWindow.Play();

        if (true == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM)) return;
        Global.WindowMgr.WaitingWindow.Play();

        // Re-selects the same icon and cell with the dequeued slot, so ShowResult and UpdateResult
        // refer to the option being detached.
        OnSelectItem(m_SelectIcon, m_iSelectIdx, iNum);
        Global.NetworkMgr.ReqCraftItem(m_DetachAllItem.m_SlotPos, (ushort)EHERO_VAR_CNT.EHERO_VAR_CNT_INVEN + (ushort)EHERO_VAR_CNT.EHERO_VAR_CNT_BAG, iNum);
        // The result is marked as a detach, so UpdateResult keeps the slot index; m_bDetachAll
        // stays set so the batch goes on.
        m_bAttach = false;
    }

    /// <summary>
    /// Confirmation handler that sends the same attach request as the delegate in ToolTipAttach and
    /// sets the same flags.
    /// </summary>
    private void ReqCraftAttach(bool bResult)
    {
        if (false == bResult) return;
        if (true == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM)) return;
        Global.WindowMgr.WaitingWindow.Play();
        Global.NetworkMgr.ReqCraftItem(m_Item.m_SlotPos, m_SelectItem.m_SlotPos, (ushort)m_iSlotIdx);

        m_bAttach = true;
        m_bDetachAll = false;
    }
}
