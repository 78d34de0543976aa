/*
 * Runs a cash shop window. When the window is activated, it resets the selected shop type and
 * category, hides its sub panels and marks, fills the category buttons from the cash shop
 * definitions, shows the waiting window and requests the event list. A button click, or a call
 * from another UI, stores the type and category and requests that category's items. The network
 * answer comes back through the public AnsCashItemList, which sends the items to the
 * monthly-support panel, the growth-plan panel or the item grid, and then refreshes the button
 * highlights and marks. Purchase completion, reset times and event updates all read the stored
 * category.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CShopWindow : CWindow
{
    /// <summary>
    /// m_ScrollObj is the container that is shown for ordinary item categories, and m_Grid holds
    /// the item, event and end-message cells inside it.
    /// </summary>
    public GameObject m_ScrollObj = null;
    public UIReuseGrid m_Grid = null;

    /// <summary>
    /// The limited grid and its container are shown only by AnsCashItemList_Limited and hidden by
    /// the ordinary item list.
    /// </summary>
    public GameObject m_ScrollLimitedObj = null;
    public UIReuseGrid m_LimitedGrid = null;

    /// <summary>
    /// The marks and new sprites match the buttons by index. The two-argument CheckBtnState indexes
    /// m_BtnNewSprite with the button index without a bounds check, so m_BtnNewSprite needs at
    /// least as many entries as m_ShopBtns.
    /// </summary>
    public GameObject[] m_EventMark = null;
    public GameObject[] m_BtnNewSprite = null;
    /// <summary>
    /// Each active button's m_TempData holds the SCashShopDef that InitBtn assigned to it.
    /// Highlighting, marks and clicks all read it back from there.
    /// </summary>
    public CButtonControl[] m_ShopBtns = null;

    /// <summary>
    /// This is the current selection. After Clear it is INVALID, so the first button click never
    /// matches the selection and always sends a request.
    /// </summary>
    public ECASHSHOP_TYPE m_eShopType = ECASHSHOP_TYPE.ECST_INVALID;
    public ECASHSHOP_CATEGORY_TYPE m_eShopCategoryType = ECASHSHOP_CATEGORY_TYPE.ECSC_INVALID;

    public CMounthPayWindow m_MounthPayWin = null;
    public CGrowthPlanWindow m_GrowthPlanWin = null;

    protected override void InitWindow()
    {
        // The grid is initialised once with null data. Items are only added when an item list
        // answer arrives.
        m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            // The selection is reset before anything is requested. A list answer that arrives
            // while it is INVALID then fails the category check in AnsCashItemList and only
            // refreshes the buttons.
            Clear();
            ClearUI();
            InitBtn();
            // 기본 코인샵으로 
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
            Global.NetworkMgr.ReqCashItemEventList(0xFFFF);
        }
    }

    // 캐쉬목록에서 다른 메뉴로 갔다가 이후 캐쉬 목록으로 돌아왔을 
    // 경우 후원캐쉬목록이 코인창으로 나오는 버그가 발생
    // 기본적으로 나오도록 해놈
    private void Clear()
    {
        m_eShopType = ECASHSHOP_TYPE.ECST_INVALID;
        m_eShopCategoryType = ECASHSHOP_CATEGORY_TYPE.ECSC_INVALID;
    }

    // OnActive 시 쓰임! to v1
    private void ClearUI()
    {
        m_MounthPayWin.SetActiveWindow(false);
        m_GrowthPlanWin.SetActiveWindow(false);
        m_ScrollObj.SetActive(false);

        // Only marks that are currently active are switched off, which avoids needless SetActive
        // calls.
        for (int i = 0; i != m_EventMark.Length; i++)
        {
            if (m_EventMark[i].activeSelf)
            {
                m_EventMark[i].SetActive(false);
            }
        }

        for (int i = 0; i != m_BtnNewSprite.Length; i++)
        {
            if (m_BtnNewSprite[i].activeSelf)
            {
                m_BtnNewSprite[i].SetActive(false);
            }
        }
    }

    // OnActive 시 쓰임! to v2
    private void InitBtn()
    {
        // Every button is hidden first, so buttons left over when there are fewer definitions than
        // buttons stay hidden.
        for (int i = 0; i != m_ShopBtns.Length; i++)
        {
            if (m_ShopBtns[i].gameObject.activeSelf)
            {
                m_ShopBtns[i].gameObject.SetActive(false);
            }
        }

        // The definition lists are flattened in the dictionary's enumeration order, and Index runs
        // across all keys. For example, with lists of 3 and 4 definitions and 5 buttons, buttons 0
        // to 2 get the first list, buttons 3 and 4 get the first two of the second list, and the
        // last two definitions get no button.
        Dictionary<ushort, List<SCashShopDef>> dic = IGlobal.DataMgr.GetCashShopDic();
        int Index = 0;
        foreach (KeyValuePair<ushort, List<SCashShopDef>> pair in dic)
        {
            for (int j = 0; j < pair.Value.Count; j++)
            {
                if (Index < m_ShopBtns.Length)
                {
                    m_ShopBtns[Index].gameObject.SetActive(true);
                    SCashShopDef Temp = pair.Value[j];
                    // The button label comes from the definition's ToolTipId, and the definition
                    // itself is kept for the later selection checks.
                    m_ShopBtns[Index].SetText(Temp.ToolTipId);
                    m_ShopBtns[Index].m_TempData = Temp;
                    Index++;
                }
            }
        }
    }

    // 외부에서 세팅하는 버튼 체크 (즉 클릭이 된 상태)
    private void CheckBtnState(ECASHSHOP_TYPE eType, ECASHSHOP_CATEGORY_TYPE eCategoryType)
    {
        // Highlights only the button whose definition matches both the given type and category,
        // with a white label. Other active buttons get a gray label. Buttons without data are
        // hidden.
        for (int i = 0; i != m_ShopBtns.Length; i++)
        {
            m_BtnNewSprite[i].SetActive(false);
            // m_TempData is cast back to a nullable definition, so a button with no stored data
            // has no value and is hidden below.
            SCashShopDef? Temp = (SCashShopDef?)m_ShopBtns[i].m_TempData;
            if (m_ShopBtns[i].gameObject.activeSelf && Temp.HasValue)
            {
                if ((ushort)eType == Temp.Value.Id && (ushort)eCategoryType == Temp.Value.Category)
                {
                    m_ShopBtns[i].SetHighlight(true);
                    m_ShopBtns[i].m_Label.color = Color.white;
                }
                else
                {
                    m_ShopBtns[i].SetHighlight(false);
                    m_ShopBtns[i].m_Label.color = Color.gray;
                }
            }
            else
            {
                m_ShopBtns[i].gameObject.SetActive(false);
            }
        }

        // 변경된 카테고리에 new 표시
        CheckBtnState();
    }

    // 외부에서 세팅하는 버튼 체크 (즉 클릭이 된 상태)
    private void CheckBtnState()
    {
        // For each active button this clears its mark and new sprite and leaves the selected
        // category bare. For grid categories it shows the event mark while the event count is
        // below its maximum; for example, Count 2 with MaxCount 5 shows it, and Count 5 does not.
        // It shows the new sprite when any linked character event is ready to receive.
        for (int i = 0; i != m_ShopBtns.Length; i++)
        {
            if (i < m_BtnNewSprite.Length)
            {
                m_BtnNewSprite[i].SetActive(false);
            }

            if (i < m_EventMark.Length)
            {
                m_EventMark[i].SetActive(false);
            }

            SCashShopDef? Temp = (SCashShopDef?)m_ShopBtns[i].m_TempData;
            if (m_ShopBtns[i].gameObject.activeSelf && Temp.HasValue)
            {
                // 선택된건 안함
                if ((ushort)m_eShopCategoryType == Temp.Value.Category)
                {
                    continue;
                }

                switch (Temp.Value.Category)
                {
                    case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_DIAMOND_CASH:
                    case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_RECOMMEND:
                    case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_SUPPLIES:
                    case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_EQUIPMENT:
                    case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_GOODS:
                    case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_DRESSUP:
                    case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_QUICKBUY:
                        {
                            PacketDataDef.CASHSHOPITEMEVENT? CashItemEvent = Global.CashShopMgr.GetCashItemEventInfo(Temp.Value.Category);
                            if (CashItemEvent.HasValue)
                            {
                                if (CashItemEvent.Value.Count < CashItemEvent.Value.MaxCount)
                                {
                                    if (i < m_EventMark.Length)
                                    {
                                        m_EventMark[i].SetActive(true);
                                    }
                                }
                            }

                            List<SCashShopCategoryEvent> CashShopCategoryEvent = IGlobal.DataMgr.GetCashShopCategoryEvent(Temp.Value.Category);
                            if (CashShopCategoryEvent != null)
                            {
                                for (int j = 0; j < CashShopCategoryEvent.Count; j++)
                                {
                                    // The loop does not stop at the first ready event. Setting the
                                    // sprite active again for later matches has no further effect.
                                    if (Global.EventMgr.IsCharacterEventRecvStandby(CashShopCategoryEvent[j].CharacterEventId))
                                    {
                                        if (i < m_BtnNewSprite.Length)
                                        {
                                            m_BtnNewSprite[i].SetActive(true);
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_GROWTHPLAN:
                        // The growth-plan button's new sprite depends only on whether the first
                        // growth cash achievement is ready to receive.
                        if (Global.AchieveMgr.IsRecvStanbyProcess((uint)PacketDataDef.ECASHACHIEVETYPE.CASH_ACHIEVETYPE_GROWTH_1))
                        {
                            if (i < m_BtnNewSprite.Length)
                            {
                                m_BtnNewSprite[i].SetActive(true);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    // 다른 ui에서의 호출! to v3
    public void SetShopUI(ECASHSHOP_TYPE eType, ECASHSHOP_CATEGORY_TYPE eCategoryType)
    {
        // The selection is stored before the request. AnsCashItemList accepts only an answer whose
        // category equals the stored one.
        m_eShopType = eType;
        m_eShopCategoryType = eCategoryType;

        // The grid is cleared and the waiting window shown before the request, so the old
        // category's cells are gone while the answer is pending.
        m_Grid.ClearItem(true);
        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        Global.NetworkMgr.ReqCashItemList((ushort)m_eShopType, (ushort)m_eShopCategoryType);
    }

    // 버튼 클릭!
    public void OnShopBtnClick(CButtonControl BtnCtrl)
    {
        if (null == BtnCtrl)
        {
            return;
        }

        if (BtnCtrl.gameObject.activeSelf)
        {
            SCashShopDef? Temp = (SCashShopDef?)BtnCtrl.m_TempData;
            if (Temp.HasValue)
            {
                // Clicking the button that is already selected sends nothing. Both Id and Category
                // must match.
                if ((int)m_eShopType == Temp.Value.Id && (int)m_eShopCategoryType == Temp.Value.Category)
                {
                    return;
                }

                SetShopUI((ECASHSHOP_TYPE)Temp.Value.Id, (ECASHSHOP_CATEGORY_TYPE)Temp.Value.Category);
            }
        }
    }

    // 네트워크에서의 호출!
    public void AnsCashItemList(ushort Category, PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        // An answer for a category other than the current one is ignored apart from refreshing the
        // buttons. For example, if category A is requested and category B is clicked before A's
        // answer arrives, A's answer changes nothing and B's answer fills the grid.
        if ((ushort)m_eShopCategoryType != Category)
        {
            CheckBtnState(m_eShopType, m_eShopCategoryType);
            return;
        }

        // Monthly support and growth plan have their own panels, the grid categories share m_Grid,
        // and any other category hides all three.
        switch (Category)
        {
            case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_MONTHSUPPORT:
                AnsCashItemListMounth(CashItem);
                break;
            case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_GROWTHPLAN:
                AnsCashItemListAchieve(CashItem);
                break;
            case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_DIAMOND_CASH:
            case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_RECOMMEND:
            case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_SUPPLIES:
            case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_EQUIPMENT:
            case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_GOODS:
            case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_DRESSUP:
            case (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_QUICKBUY:
                AnsCashItemList(CashItem);
                break;
            default:
                if (m_MounthPayWin.gameObject.activeSelf)
                {
                    m_MounthPayWin.SetActiveWindow(false);
                }
                if (m_GrowthPlanWin.gameObject.activeSelf)
                {
                    m_GrowthPlanWin.SetActiveWindow(false);
                }
                if (m_ScrollObj.activeSelf)
                {
                    m_ScrollObj.SetActive(false);
                }
                break;
        }

        // Button states are refreshed after every routed answer, so the highlight follows the
        // panel that is now shown.
        CheckBtnState(m_eShopType, m_eShopCategoryType);
    }

    // 월간지원결제
    private void AnsCashItemListMounth(PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        // Each routing method makes its own panel the only one visible before it passes the items
        // on.
        if (!m_MounthPayWin.gameObject.activeSelf)
        {
            m_MounthPayWin.SetActiveWindow(true);
        }
        if (m_GrowthPlanWin.gameObject.activeSelf)
        {
            m_GrowthPlanWin.SetActiveWindow(false);
        }
        if (m_ScrollObj.activeSelf)
        {
            m_ScrollObj.SetActive(false);
        }

        m_MounthPayWin.AnsCashItemList(CashItem);
    }

    /// 첫충 성장보너스
    private void AnsCashItemListAchieve(PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        if (m_MounthPayWin.gameObject.activeSelf)
        {
            m_MounthPayWin.SetActiveWindow(false);
        }
        if (!m_GrowthPlanWin.gameObject.activeSelf)
        {
            m_GrowthPlanWin.SetActiveWindow(true);
        }
        if (m_ScrollObj.activeSelf)
        {
            m_ScrollObj.SetActive(false);
        }

        m_GrowthPlanWin.AnsCashItemList(CashItem);
    }

    // 리미티드 전용 캐쉬템 리스트! (비우지 마시오...)
    private void AnsCashItemList_Limited(PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        // Hides the other panels, shows the limited container and rebuilds the limited grid. Items
        // are kept only if they are in the LIMITED category, have a product definition and have
        // the limited-event attribute bit set.
        if (m_MounthPayWin.gameObject.activeSelf)
        {
            m_MounthPayWin.SetActiveWindow(false);
        }
        if (m_GrowthPlanWin.gameObject.activeSelf)
        {
            m_GrowthPlanWin.SetActiveWindow(false);
        }
        if (m_ScrollObj.activeSelf)
        {
            m_ScrollObj.SetActive(false);
        }
        if (!m_ScrollLimitedObj.activeSelf)
        {
            m_ScrollLimitedObj.SetActive(true);
        }

        // Scrolling is stopped before the cells are cleared. The cells are added with false and
        // refreshed once at the end.
        m_LimitedGrid.m_ReuseScrollView.StopScroll();
        m_LimitedGrid.ClearItem(false);

        if (CashItem != null)
        {
            for (int i = 0; i < CashItem.Length; i++)
            {
                if (CashItem[i].Category != (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_LIMITED)
                {
                    continue;
                }

                SCashProduct? ProductData = IGlobal.DataMgr.GetCashProduct(CashItem[i].ProductId);
                if (!ProductData.HasValue)
                {
                    continue;
                }

                // 리미티드이벤트가 돌고 있지 않는 것은 출력하지 않음
                if ((ProductData.Value.Attrib & (uint)ECASHPRODUCTATTRIB.ECPSP_LIMITEDEVENT) == 0)
                {
                    continue;
                }

                CCashShopCellLimitedData Info = new CCashShopCellLimitedData();
                Info.m_Win = this;

                Info.m_ShopItem = CashItem[i];
                Info.m_ProductData = ProductData;

                m_LimitedGrid.AddItem(Info, false);
            }
        }

        m_LimitedGrid.UpdateAllCellData();
    }

    // 캐쉬템 리스트
    private void AnsCashItemList(PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        // Builds the grid in a fixed order: an end-message cell if the category event is still
        // open, then one cell per active character event, then the product cells with same-group
        // products merged.
        if (m_MounthPayWin.gameObject.activeSelf)
        {
            m_MounthPayWin.SetActiveWindow(false);
        }
        if (m_GrowthPlanWin.gameObject.activeSelf)
        {
            m_GrowthPlanWin.SetActiveWindow(false);
        }
        if (m_ScrollLimitedObj.activeSelf)
        {
            m_ScrollLimitedObj.SetActive(false);
        }
        if (!m_ScrollObj.activeSelf)
        {
            m_ScrollObj.SetActive(true);
        }

        m_Grid.m_ReuseScrollView.StopScroll();
        m_Grid.ClearItem(false);

        // 카테고리 마감 창
        PacketDataDef.CASHSHOPITEMEVENT? CashItemEvent = Global.CashShopMgr.GetCashItemEventInfo((ushort)m_eShopCategoryType);
        if (CashItemEvent.HasValue)
        {
            // The end-message cell is added on the same open rule as the event mark, Count below
            // MaxCount. UpdateCashShopCell removes it once the count reaches the maximum.
            if (CashItemEvent.Value.Count < CashItemEvent.Value.MaxCount)
            {
                CCashShopCellData Data = new CCashShopCellData();
                Data.m_eCellType = ECASHSHOP_CELL_TYPE.ECSCT_ENDMSG;
                Data.m_Win = this;

                Data.m_GroupId = 0;
                Data.m_Product = null;
                Data.m_EventInfo = null;
                m_Grid.AddItem(Data, false);
            }
        }

        // 카테고리 이벤트 창
        List<SCashShopCategoryEvent> CashShopCategoryEvent = IGlobal.DataMgr.GetCashShopCategoryEvent((ushort)m_eShopCategoryType);
        if (CashShopCategoryEvent != null)
        {
            for (int i = 0; i < CashShopCategoryEvent.Count; i++)
            {
                // Only events that EventMgr still reports get a cell. Each event cell keeps its
                // event info, which the character-event update reads later.
                SCharacterEventInfo? CharEventInfo = Global.EventMgr.GetCharacterEventInfo(CashShopCategoryEvent[i].CharacterEventId);
                if (CharEventInfo.HasValue)
                {
                    CCashShopCellData Data = new CCashShopCellData();
                    Data.m_eCellType = ECASHSHOP_CELL_TYPE.ECSCT_EVENT;
                    Data.m_Win = this;

                    Data.m_GroupId = 0;
                    Data.m_Product = null;
                    Data.m_EventInfo = CharEventInfo;
                    m_Grid.AddItem(Data, false);
                }
            }
        }

        if (CashItem != null)
        {
            // Product cells are gathered in a separate list first, so SetCategoryList can merge a
            // product into an earlier cell of the same group before any cell reaches the grid.
            List<CCashShopCellData> CashSHopInfoList = new List<CCashShopCellData>();
            for (int i = 0; i < CashItem.Length; i++)
            {
                SCashProduct? ProductData = IGlobal.DataMgr.GetCashProduct(CashItem[i].ProductId);
                List<SCashProductitemList> ProductItemData = IGlobal.DataMgr.GetCashProductItemList(CashItem[i].ProductId);

                // A product without a definition or an item list is skipped and gets no cell.
                if (ProductData.HasValue && ProductItemData != null)
                {
                    SetCategoryList(ProductData, ProductItemData, CashItem[i], ref CashSHopInfoList);
                }
            }

            // 실 ui 반영
            for (int i = 0; i < CashSHopInfoList.Count; i++)
            {
                m_Grid.AddItem(CashSHopInfoList[i], false);
            }
        }

        m_Grid.UpdateAllCellData();
    }

    // 데이터 조합
    private void SetCategoryList(SCashProduct? ProductData, List<SCashProductitemList> ProductItemData, PacketDataDef.CASHSHOPITEM CashShopItem, ref List<CCashShopCellData> CashSHopInfoList)
    {
        // Returns without adding anything when the definition, the item list or its entries are
        // missing. The list is passed by ref so that it can be created here if it is null.
        if (!ProductData.HasValue)
        {
            return;
        }

        if (ProductItemData == null)
        {
            return;
        }

        if (ProductItemData.Count == 0)
        {
            return;
        }

        if (CashSHopInfoList == null)
        {
            CashSHopInfoList = new List<CCashShopCellData>();
        }

        CCashShopCellData CategoryData = new CCashShopCellData();
        CCashShopCellInfo CashShopCellInfo = new CCashShopCellInfo();		// 아이템 정보

        if ((null == CategoryData.m_Product))
        {
            CategoryData.m_Product = new List<CCashShopCellInfo>();
        }

        CashShopCellInfo.ProductData = ProductData;
        CashShopCellInfo.ProductItemData = ProductItemData;
        CashShopCellInfo.ShopItem = CashShopItem;

        // A product whose left time is 0 is flagged, so UpdateInitTime can give it a reset time
        // after a purchase. A product that already has a left time is not flagged.
        if (CashShopCellInfo.ShopItem.LeftTime > 0)
        {
            CashShopCellInfo.m_bSetLeftTime = false;
        }
        else
        {
            CashShopCellInfo.m_bSetLeftTime = true;
        }

        // 디폴트는 아이템으로 설정!
        CategoryData.m_eCellType = ECASHSHOP_CELL_TYPE.ECSCT_ITEM;
        CategoryData.m_Win = this;

        // ============================================
        bool IsSameGroupId = false;

        CategoryData.m_EventInfo = null;

        // Group 0 never merges. A product with a nonzero group joins the first existing cell that
        // has the same group. For example, P1 (group 7), P2 (group 0) and P3 (group 7) become two
        // cells, {P1, P3} and {P2}.
        if (ProductData.Value.GroupId != 0)
        {
            for (int i = 0; i < CashSHopInfoList.Count; i++)
            {
                if (CashSHopInfoList[i].m_GroupId == ProductData.Value.GroupId)
                {
                    if ((null == CashSHopInfoList[i].m_Product))
                    {
                        CashSHopInfoList[i].m_Product = new List<CCashShopCellInfo>();
                    }

                    CashSHopInfoList[i].m_Product.Add(CashShopCellInfo);
                    IsSameGroupId = true;
                    break;
                }
            }
        }

        // Only a product that was not merged creates a new cell. That cell records the group, so
        // later products of the group can find it.
        if (!IsSameGroupId)
        {
            CategoryData.m_GroupId = ProductData.Value.GroupId;
            CategoryData.m_Product.Add(CashShopCellInfo);
            CashSHopInfoList.Add(CategoryData);
        }
    }

    /// <summary>
    /// Returns the current category's event record, so callers outside this class read the same
    /// record that the marks and end-message cell use.
    /// </summary>
    public PacketDataDef.CASHSHOPITEMEVENT? GetCashItemEvent()
    {
        return Global.CashShopMgr.GetCashItemEventInfo((ushort)m_eShopCategoryType);
    }

    public void CompleteBuy(bool bSeccessComplete, uint iInitTime)
    {
        // A successful purchase first updates the event record of the current category. The cell
        // update further down then reads that updated count.
        if (bSeccessComplete)
        {
            Global.CashShopMgr.CashItemEventUpdate((ushort)m_eShopCategoryType);
        }

        switch (m_eShopCategoryType)
        {
            case ECASHSHOP_CATEGORY_TYPE.ECSC_MONTHSUPPORT:
                if (bSeccessComplete)
                {
                    m_MounthPayWin.CompleteBuy(iInitTime);
                }
                break;
            case ECASHSHOP_CATEGORY_TYPE.ECSC_GROWTHPLAN:
                if (bSeccessComplete)
                {
                    m_GrowthPlanWin.CompleteBuy(iInitTime);
                }
                break;
            case ECASHSHOP_CATEGORY_TYPE.ECSC_DIAMOND_CASH:
            case ECASHSHOP_CATEGORY_TYPE.ECSC_RECOMMEND:
            case ECASHSHOP_CATEGORY_TYPE.ECSC_SUPPLIES:
            case ECASHSHOP_CATEGORY_TYPE.ECSC_EQUIPMENT:
            case ECASHSHOP_CATEGORY_TYPE.ECSC_GOODS:
            case ECASHSHOP_CATEGORY_TYPE.ECSC_DRESSUP:
            case ECASHSHOP_CATEGORY_TYPE.ECSC_QUICKBUY:
                {
                    // Reset times are applied even when the purchase failed. Only the closing and
                    // cell refresh need success.
                    UpdateInitTime(iInitTime);

                    if (bSeccessComplete)
                    {
                        UpdateCashShopCell();
                    }
                }
                break;
        }
    }

    // 클릭 했던 CELL에 대하여 마감이 됐는지 체크!
    private void UpdateCashShopCell()
    {
        // BtnState 에서 New 세팅을 하기 때문에 먼저 호출해줘야 한다.
        CheckBtnState();

        // 먼저 현재 글로벌 캐쉬 종류에 표시를 한다!
        PacketDataDef.CASHSHOPITEMEVENT? CashItemEvent = Global.CashShopMgr.GetCashItemEventInfo((ushort)m_eShopCategoryType);
        // The category counts as closed once Count reaches MaxCount. For example, Count 5 with
        // MaxCount 5 closes it, and the end-message cell is removed.
        bool IsClose = false;

        if (CashItemEvent.HasValue)
        {
            if (CashItemEvent.Value.Count >= CashItemEvent.Value.MaxCount)
            {
                IsClose = true;
            }
        }

        if (IsClose)
        {// 마감 했다면, (IsEventClick 체크할 필요 없다 -> 닫혀있을 시에 클릭이 안되기 때문)
            // 왼쪽의 캐쉬템 카테고리 마감 표시
            for (int i = 0; i < m_Grid.CellListData.Length; i++)
            {
                CCashShopCell Cell = m_Grid.CellListData[i] as CCashShopCell;
                if (null == Cell)
                {
                    continue;
                }

                if (Cell.m_Data == null)
                {
                    continue;
                }

                if (Cell.m_Data.m_eCellType == ECASHSHOP_CELL_TYPE.ECSCT_ENDMSG)
                {
                    // AnsCashItemList adds at most one end-message cell, so the search stops at
                    // the first one.
                    m_Grid.RemoveItem(Cell.m_Data, false);
                    break;
                }
            }

            // 레벨미달일 경우 잘못 보여지는 버그 수정
            // 마감이면 무조건 갱신 해주어야 한다.
            m_Grid.UpdateAllCellData();
        }
        else
        {
            // A nonzero ReqProductId marks the product just bought. Each item cell is asked to
            // update for it until one reports that it handled it.
            if (Global.CashShopMgr.ReqProductId != 0)
            {// 클릭 했다면,
                // 왼쪽의 캐쉬템 정보 표시
                for (int i = 0; i < m_Grid.CellListData.Length; i++)
                {
                    CCashShopCell Cell = m_Grid.CellListData[i] as CCashShopCell;
                    if (null == Cell)
                    {
                        continue;
                    }

                    if (Cell.m_Data == null)
                    {
                        continue;
                    }

                    if (Cell.m_Data.m_eCellType == ECASHSHOP_CELL_TYPE.ECSCT_ITEM)
                    {
                        if (Cell.UpdateCashItemInfo(Global.CashShopMgr.ReqProductId))
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    // 캐쉬샵 쓸때마다 생성 마감 처리
    public void UpdateCashShopCell(ECASHSHOP_CELL_TYPE eType)
    {
        // Refreshes every built cell of the given type. Cells without data and cells that are not
        // shop cells are skipped.
        for (int i = 0; i < m_Grid.CellListData.Length; i++)
        {
            CCashShopCell Cell = m_Grid.CellListData[i] as CCashShopCell;
            if (null == Cell)
            {
                continue;
            }

            if (Cell.m_Data == null)
            {
                continue;
            }

            if (eType == Cell.m_Data.m_eCellType)
            {
                Cell.UpdateCell();
            }
        }
    }

    // evnet 특별처리!!! (이벤트 갱신)
    public void UpdateCashShopCell_CharacterEvent()
    {
        // Event cells whose event EventMgr no longer reports are collected first and removed
        // afterwards, so the removal does not shift the indices being walked. The remaining event
        // cells then get fresh event info.
        List<CCashShopCellData> DeleteOld = new List<CCashShopCellData>();

        // 변경된 이벤트 확인!
        for (int i = 0; i < m_Grid.MaxCellData; i++)
        {
            CCashShopCellData Cell = (m_Grid.GetCellData(i) as CCashShopCellData);
            if (Cell == null)
            {
                continue;
            }

            if (Cell.m_eCellType == ECASHSHOP_CELL_TYPE.ECSCT_EVENT)
            {
                // Event cells always carry event info from AnsCashItemList, which is why Value is
                // read without a check here.
                SCharacterEventInfo? EventInfo = Global.EventMgr.GetCharacterEventInfo(Cell.m_EventInfo.Value.EventId);
                if (!EventInfo.HasValue)
                {
                    DeleteOld.Add(Cell);
                }
            }
        }

        for (int i = 0; i < DeleteOld.Count; i++)
        {
            // The event is looked up again just before removal, so an event that has come back in
            // the meantime keeps its cell.
            SCharacterEventInfo? EventInfo = Global.EventMgr.GetCharacterEventInfo(DeleteOld[i].m_EventInfo.Value.EventId);
            if (!EventInfo.HasValue)
            {
                m_Grid.RemoveItem(DeleteOld[i], false);
            }
        }

        for (int i = 0; i < m_Grid.MaxCellData; i++)
        {
            CCashShopCellData Cell = (m_Grid.GetCellData(i) as CCashShopCellData);
            if (Cell == null)
            {
                continue;
            }

            if (Cell.m_eCellType == ECASHSHOP_CELL_TYPE.ECSCT_EVENT)
            {
                SCharacterEventInfo? EventInfo = Cell.m_EventInfo;
                if (EventInfo.HasValue)
                {
                    // The stored info is replaced with the current lookup before the grid redraws.
                    Cell.m_EventInfo = Global.EventMgr.GetCharacterEventInfo(Cell.m_EventInfo.Value.EventId);
                }
            }
        }

        m_Grid.UpdateAllCellData();
    }

    public void UpdateInitTime(uint iInitTime)
    {
        // An init time of 0 changes no data and only redraws the grid. Otherwise every product
        // matching ReqProductId that is still flagged gets the time.
        if (0 != iInitTime)
        {
            // 초기화 되는 시간을 넣어준다.
            for (int i = 0; i < m_Grid.MaxCellData; i++)
            {
                CCashShopCellData Cell = (m_Grid.GetCellData(i) as CCashShopCellData);
                if (Cell == null)
                {
                    continue;
                }

                if (Cell.m_Product != null)
                {
                    for (int j = 0; j < Cell.m_Product.Count; j++)
                    {
                        if (Cell.m_Product[j].ShopItem.ProductId == Global.CashShopMgr.ReqProductId)
                        {
                            if (Cell.m_Product[j].m_bSetLeftTime == true)
                            {
                                // The flag is cleared once the time is written, so a later
                                // purchase cannot overwrite it. For example, a product with left
                                // time 0 that gets 3600 keeps 3600 when a later purchase reports
                                // 1800.
                                Cell.m_Product[j].ShopItem.LeftTime = iInitTime;
                                Cell.m_Product[j].m_bSetLeftTime = false;
                            }
                        }
                    }
                }
            }
        }

        m_Grid.UpdateAllCellData();
    }

    public void UpdateCashAchieveList()
    {
        // The growth-plan list is refreshed only while its panel is active. The button marks,
        // which include the growth-plan new sprite, are always refreshed.
        if (m_GrowthPlanWin.IsActive())
        {
            m_GrowthPlanWin.UpdateCashAchieveList();
        }

        CheckBtnState();
    }

}
