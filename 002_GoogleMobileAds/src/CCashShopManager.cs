/*
 * Tracks cash-shop item events and purchase-guidance popups for the session and decides which
 * popup, if any, to show. Server event lists arrive through SetCashItemEventInfo and item lists
 * through AnsCashItemList. CashEventOpen shows at most one unseen category event per call. Only
 * when none qualifies does it walk the guidance table through CashEventOpen_GuidancePopup. That
 * walk may pause to request a category's item list and resumes when AnsCashItemList caches it. It
 * ends by clearing m_bPurchaseGuiding and showing the system notice popup. Shown or rejected
 * events and guidance entries stay remembered until Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCashShopManager
{
    ///////////////////////////////////////////////////////////////////
    // Member Variable
    ///////////////////////////////////////////////////////////////////
    private SCashPurchaseGuiding? m_PurchaseGuidingData = null;  // 구매권유
    /// <summary>
    /// Latest event per category; SetCashItemEventInfo replaces entries and CashItemEventUpdate
    /// raises their Count.
    /// </summary>
    private Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT> m_CashShopEventInfo = new Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT>();// 상품 이벤트
    /// <summary>
    /// Categories whose event popup was already shown; entries are only added, so each category is
    /// shown at most once until Init.
    /// </summary>
    private Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT> m_OpenCashShopEventInfo = new Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT>();   // 팝업후 보여줬던 이벤트
    /// <summary>
    /// Guidance entries, keyed by Id, that were shown or rejected; SetCashPurchaseGuidanceData
    /// skips them, which lets the guidance walk move on to the next entry.
    /// </summary>
    private Dictionary<ushort, SCashPurchaseGuiding>           m_CashPurchaseGuidingInfo = new Dictionary<ushort, SCashPurchaseGuiding>();       // 팝업후 보여준 구매권유
    /// <summary>
    /// Item lists per shop category, cached by AnsCashItemList only while m_bPurchaseGuiding is
    /// true and read by CheckPurchasingGuiding for its purchase-history test.
    /// </summary>
    private Dictionary<ushort, List<PacketDataDef.CASHSHOPITEM>>   m_CashPurchaseInfo = new Dictionary<ushort, List<PacketDataDef.CASHSHOPITEM>>();           // 캐쉬 상품 정보
    /// <summary>
    /// Stays true until the guidance walk runs out of entries; after that AnsCashItemList neither
    /// caches lists nor continues the walk until Init.
    /// </summary>
    private bool m_bPurchaseGuiding = true; // 구매권유 처리 체크
    private bool m_bFistCashShopEvent = false;

    //구매한 제품의 Idx로 구매 구분 
    private ushort m_iReqProductId = 0;

    public bool bPurchaseGuiding{ get { return m_bPurchaseGuiding; } }

    public ushort ReqProductId
    {
        get { return m_iReqProductId; }
        set { m_iReqProductId = value; }
    }

    ///////////////////////////////////////////////////////////////////
    public void Init()
    {
        // Returns to the starting state, so the event list is requested again and every guidance
        // entry is evaluated anew; each cached item list is cleared before the dictionary holding
        // it.
        m_bFistCashShopEvent = false;
        m_bPurchaseGuiding = true;
        m_PurchaseGuidingData = null;

        if (null != m_CashShopEventInfo) m_CashShopEventInfo.Clear();
        if (null != m_OpenCashShopEventInfo) m_OpenCashShopEventInfo.Clear();

        if (null != m_CashPurchaseGuidingInfo) m_CashPurchaseGuidingInfo.Clear();

        if (null != m_CashPurchaseInfo)
        {
            foreach (var iter in m_CashPurchaseInfo)
            {
                iter.Value.Clear();
            }
            m_CashPurchaseInfo.Clear();
        }
    }

    ///////////////////////////////////////////////////////////////////
    // 구매 유도 팝업창
    ///////////////////////////////////////////////////////////////////	
    private void AddCashPurchaseGuidingData(ushort id, SCashPurchaseGuiding? Data)
    {
        // Keeps the first entry for an id; a repeat id or a null Data changes nothing.
        if (!m_CashPurchaseGuidingInfo.ContainsKey(id))
        {
            if (Data != null) m_CashPurchaseGuidingInfo.Add(id, (SCashPurchaseGuiding)Data);
        }
    }

    private void AddCashPurchaseGuidingData()
    {
        // The ContainsKey guard makes repeat calls for one candidate harmless, since
        // CheckPurchasingGuiding and ShowGuidingPopup can both record the same entry.
        if (m_PurchaseGuidingData != null)
        {
            if (!m_CashPurchaseGuidingInfo.ContainsKey(m_PurchaseGuidingData.Value.Id))
            {
                m_CashPurchaseGuidingInfo.Add(m_PurchaseGuidingData.Value.Id, m_PurchaseGuidingData.Value);
            }
        }
    }

    ///////////////////////////////////////////////////////////////////
    // 캐쉬샵 이벤트
    ///////////////////////////////////////////////////////////////////	
    public void ReqCashShopEvent()
    {
        // Only the first call after Init sends the event-list request; later calls do nothing.
        if (false == m_bFistCashShopEvent)
        {
            m_bFistCashShopEvent = true;
            Global.NetworkMgr.ReqCashItemEventList(0xFFFF);
        }
    }

    public void SetCashItemEventInfo(PacketDataDef.CASHSHOPITEMEVENT[] CashItemEvent)
    {
        if (CashItemEvent != null)
        {
            if (null == m_CashShopEventInfo) m_CashShopEventInfo = new Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT>();

            for (int i = 0; i < CashItemEvent.Length; ++i)
            {
                // Removing first lets a later element with the same Category replace an earlier
                // one instead of making Add throw, so the last entry per category wins.
                if (m_CashShopEventInfo.ContainsKey(CashItemEvent[i].Category))
                {
                    m_CashShopEventInfo.Remove(CashItemEvent[i].Category);
                }

                m_CashShopEventInfo.Add(CashItemEvent[i].Category, CashItemEvent[i]);
            }
        }
        else
        {
            if (null != m_CashShopEventInfo) m_CashShopEventInfo.Clear();
        }

        CShopWindow PopUpWin = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.ShopWindow);

        // No popup is attempted while the shop window is active.
        if (null == PopUpWin)
        {
            CashEventOpen();
        }
    }

    public PacketDataDef.CASHSHOPITEMEVENT? GetCashItemEventInfo(ushort iCategory)
    {
        if (null != m_CashShopEventInfo && m_CashShopEventInfo.ContainsKey(iCategory))
        {
            return m_CashShopEventInfo[iCategory];
        }

        return null;
    }

    public void CashItemEventUpdate(ushort iCategory)
    {
        if (null != m_CashShopEventInfo && m_CashShopEventInfo.ContainsKey(iCategory))
        {
            // The stored value is a struct and cannot be changed in place through the indexer, so
            // a new value with Count + 1 is built and written back. Example: Count 2 with MaxCount
            // 3 becomes 3; further calls then do nothing, and CashEventOpen_CashShopEvent stops
            // offering this category.
            if (m_CashShopEventInfo[iCategory].Count < m_CashShopEventInfo[iCategory].MaxCount)
            {
                PacketDataDef.CASHSHOPITEMEVENT Temp = new PacketDataDef.CASHSHOPITEMEVENT();

                Temp.Idx = m_CashShopEventInfo[iCategory].Idx;
                Temp.Category = m_CashShopEventInfo[iCategory].Category;
                Temp.Count = m_CashShopEventInfo[iCategory].Count + 1;
                Temp.MaxCount = m_CashShopEventInfo[iCategory].MaxCount;
                Temp.Bonus = m_CashShopEventInfo[iCategory].Bonus;
                Temp.szComment = m_CashShopEventInfo[iCategory].szComment;

                m_CashShopEventInfo[iCategory] = Temp;
            }
        }
    }
    
    private void AddOpenCashShopEvent(PacketDataDef.CASHSHOPITEMEVENT CashShopData)
    {
        if (null == m_OpenCashShopEventInfo) m_OpenCashShopEventInfo = new Dictionary<ushort, PacketDataDef.CASHSHOPITEMEVENT>();

        if (false == CheckOpenedEventPage(CashShopData.Category))
        {
            m_OpenCashShopEventInfo.Add(CashShopData.Category, CashShopData);
        }
    }

    public bool IsEvent()
    {
        if (null == m_CashShopEventInfo) return false;
        if (m_CashShopEventInfo.Count == 0) return false;

        // True when some category event is neither suppressed for today nor already shown; unlike
        // CashEventOpen_CashShopEvent, it does not compare Count with MaxCount.
        foreach (var item in m_CashShopEventInfo)
        {
            if (false == Global.GameMgr.m_GameConfig.m_CharacterOption.IsTodayNotOpen(item.Value.Category))
            {
                if (false == CheckOpenedEventPage(item.Value.Category))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsEventInfo(ushort iCategory)
    {
        if (null == m_CashShopEventInfo) return false;

        if (false == m_CashShopEventInfo.ContainsKey(iCategory)) return false;

        return true;
    }

    private bool CheckOpenedEventPage(ushort Category)
    {
        if (null == m_OpenCashShopEventInfo) return false;

        if (false == m_OpenCashShopEventInfo.ContainsKey(Category)) return false;

        return true;
    }

    private bool CashEventOpen_CashShopEvent()
    {
        // Shows only the first event in dictionary order that is unseen, below MaxCount and not
        // suppressed for today. An open event window is reused; otherwise a dynamic one is
        // created. The category is then recorded, so the next call moves on.
        foreach (var item in m_CashShopEventInfo)
        {
            if (false == CheckOpenedEventPage(item.Value.Category))
            {
                if (item.Value.Count < item.Value.MaxCount &&
                    null != Global.GameMgr.m_GameConfig)
                {
                    if (!Global.GameMgr.m_GameConfig.m_CharacterOption.IsTodayNotOpen(item.Value.Category))
                    {
                        CCashShopEventWindow Win = Global.WindowMgr.GetActiveWindow<CCashShopEventWindow>(EWINDOW_ID.CashShopEventWindow);
                        if (null != Win)
                        {
                            if (false == Win.IsActive())
                            {
                                Win.SetActiveWindow(true);
                            }
                        }
                        else
                        {
                            Win = Global.WindowMgr.GetDynamicWindow<CCashShopEventWindow>(EWINDOW_ID.CashShopEventWindow);
                            if (null != Win && !Win.IsActive())
                                Win.SetActiveWindow(true);
                        }
                        Win.SetEventInfo(item.Value);
                        AddOpenCashShopEvent(item.Value);

                        return true;
                    }
                }
            }
        }

        return false;
    }

    private bool SetCashPurchaseGuidanceData()
    {
        // Picks the first table entry that is not yet shown or rejected, not in the character
        // option's m_PurchasingGuidanceData and not suppressed for today, and stores it in
        // m_PurchaseGuidingData. False means no entry is left.
        Dictionary<ushort, SCashPurchaseGuiding> Guiding = IGlobal.DataMgr.GetCashPurcashGuidingDic();

        SCashPurchaseGuiding? temp = null;
        foreach (var iter in Guiding)
        {
            if (!m_CashPurchaseGuidingInfo.ContainsKey(iter.Value.Id))
            {
                // 봤었던 녀석이면 skip~!
                if (null != Global.GameMgr.m_GameConfig &&
                    !Global.GameMgr.m_GameConfig.m_CharacterOption.m_PurchasingGuidanceData.ContainsKey(iter.Value.Id))
                {
                    if (!Global.GameMgr.m_GameConfig.m_CharacterOption.IsTodayNotOpen_PurchaseGuiding(iter.Value.Id))
                    {
                        temp = iter.Value;
                        break;
                    }
                }
            }
        }

        if (null == temp) return false;

        m_PurchaseGuidingData = temp;

        return true;
    }

    private bool CheckPurchasingGuiding()
    {
        // The candidate must pass a hero level range and a purchase-history test on the cached
        // list of GuidingShopCategory. Every false result after the level test also records the
        // candidate, so it is not picked again.
        if (null == m_PurchaseGuidingData) return false;

        // CashEventOpen_GuidancePopup requests the missing list before calling here, because the
        // history test needs it.
        if (false == m_CashPurchaseInfo.ContainsKey(m_PurchaseGuidingData.Value.GuidingShopCategory))
        {
            if (0 != m_PurchaseGuidingData.Value.PurchaseHistoryProductId)
            {
                return false;
            }
        }

        bool IsCheckLevelLimit = true;
        bool IsCheckDayLimit = true;

        // A level outside [LevelMin, LevelMax] fails this condition, but the method continues
        // because CheckAll decides below whether that alone rejects. Example: LevelMin 10,
        // LevelMax 20, hero level 25 fails.
        if (m_PurchaseGuidingData.Value.LevelMax < (double)Global.HERO.ObjectInfo.m_Lev ||
            m_PurchaseGuidingData.Value.LevelMin > (double)Global.HERO.ObjectInfo.m_Lev)
        {
            AddCashPurchaseGuidingData();
            IsCheckLevelLimit = false;
        }
        
        bool IsTargetCheck = true;
        bool IsHistoryCheckDayLimit = true;

        // One pass over the cached list checks both products. The history condition passes only
        // when a non-zero purchase Count agrees with a non-zero PurchaseHistoryAvailability. Count
        // 0 with availability 1 fails; Count 2 with availability 1 passes. If the target product
        // is absent, IsCheckDayLimit stays true and the entry is rejected outright.
        if (0 != m_PurchaseGuidingData.Value.PurchaseHistoryProductId)
        {
            for (int i = 0; i < m_CashPurchaseInfo[m_PurchaseGuidingData.Value.GuidingShopCategory].Count; ++i)
            {
                if (m_CashPurchaseInfo[m_PurchaseGuidingData.Value.GuidingShopCategory][i].ProductId == m_PurchaseGuidingData.Value.PurchaseHistoryProductId)
                {
                    if (0 != m_PurchaseGuidingData.Value.PurchaseHistoryProductId)
                    {
                        if (((0 == m_CashPurchaseInfo[m_PurchaseGuidingData.Value.GuidingShopCategory][i].Count) && (0 != m_PurchaseGuidingData.Value.PurchaseHistoryAvailability))
                        || ((0 != m_CashPurchaseInfo[m_PurchaseGuidingData.Value.GuidingShopCategory][i].Count) && (0 == m_PurchaseGuidingData.Value.PurchaseHistoryAvailability)))
                        {
                            IsHistoryCheckDayLimit = false;
                        }
                        IsTargetCheck = false;
                    }
                }

                if (m_CashPurchaseInfo[m_PurchaseGuidingData.Value.GuidingShopCategory][i].ProductId == m_PurchaseGuidingData.Value.GuidingTargetProductId)
                {
                    IsCheckDayLimit = false;
                }
            }
        }
        else
        {
            IsCheckDayLimit = false;
        }

        if (IsCheckDayLimit)
        {
            AddCashPurchaseGuidingData();
            return false;
        }

        // With no history product set, or one missing from the list, the history condition counts
        // as failed.
        if (IsTargetCheck)
        {
            IsHistoryCheckDayLimit = false;
        }

        //All check
        if (m_PurchaseGuidingData.Value.CheckAll == 0)
        {
            // CheckAll 0 rejects only when both conditions failed; any other value rejects when
            // either failed. Example: a level in range with no history product passes only under
            // CheckAll 0.
            if ((IsCheckLevelLimit == false) && (IsHistoryCheckDayLimit == false))
            {
                AddCashPurchaseGuidingData();
                return false;
            }
        }
        //Or check
        else
        {
            if (IsCheckLevelLimit == false || IsHistoryCheckDayLimit == false)
            {
                AddCashPurchaseGuidingData();
                return false;
            }
        }

        return true;
    }

    private bool ShowGuidingPopup()
    {
        if (null == m_PurchaseGuidingData) return false;

        // The candidate is recorded before it is handed to the window, so the walk will not offer
        // it again.
        if (true == CheckPurchasingGuiding())
        {
            CCashShopEventWindow Win = Global.WindowMgr.GetActiveWindow<CCashShopEventWindow>(EWINDOW_ID.CashShopEventWindow);
            if (null != Win)
            {
                if (false == Win.IsActive())
                {
                    Win.SetActiveWindow(true);
                }
            }
            else
            {
                Win = Global.WindowMgr.GetDynamicWindow<CCashShopEventWindow>(EWINDOW_ID.CashShopEventWindow);
                if (null != Win && !Win.IsActive())
                    Win.SetActiveWindow(true);
            }

            AddCashPurchaseGuidingData();
            Win.SetPurchasingGuidance(m_PurchaseGuidingData);

            return true;
        }

        return false;
    }

    private void CashEventOpen_GuidancePopup()
    {
        // With no entry left the walk ends: the event window is closed and destroyed, guidance is
        // switched off, cached lists are dropped and the system notice popup follows.
        if(false == SetCashPurchaseGuidanceData())
        {
            CCashShopEventWindow Win = Global.WindowMgr.GetActiveWindow<CCashShopEventWindow>(EWINDOW_ID.CashShopEventWindow);
            if(null != Win)
            {
                if(true == Win.IsActive())
                {
                    Win.SetActiveWindow(false);
                }
                Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CashShopEventWindow);
            }

            // 모든 팝업을 출력하였으므로 더이상 구매유도 팝업을 체크하지 않는다.
            m_PurchaseGuidingData = null;
            m_bPurchaseGuiding = false;

            foreach (var iter in m_CashPurchaseInfo)
            {
                iter.Value.Clear();
            }
            m_CashPurchaseInfo.Clear();

            Global.NoticePopupMgr.ShowSystemNoticePopup();
        }
        else
        {
            // An entry that needs purchase history waits for its category's list. The waiting
            // window plays, the list is requested, and AnsCashItemList re-enters this method once
            // the answer is cached.
            if (false == m_CashPurchaseInfo.ContainsKey(m_PurchaseGuidingData.Value.GuidingShopCategory))
            {
                if (0 != m_PurchaseGuidingData.Value.PurchaseHistoryProductId)
                {
                    Global.WindowMgr.WaitingWindow.Play(true, true, false);
                    Global.NetworkMgr.ReqCashItemList(m_PurchaseGuidingData.Value.GuidingShopId, m_PurchaseGuidingData.Value.GuidingShopCategory);
                    return;
                }
            }

            // A rejected candidate is already recorded, so the recursive call picks the next
            // entry. Recursion ends when an entry is shown, a list is requested or none remain.
            if (false == ShowGuidingPopup())
            {
                CashEventOpen_GuidancePopup();
            }
        }        
    }

    // 팝업창 불필요성 체크
    public void CashEventOpen()
    {
        // Nothing opens while Global.RestExpMgr reports IsWillRecv or an active window, or while
        // an EVENT achievement is on standby with IsEventAchieveOpen set. Guidance is tried only
        // when no category event was shown and GlobalLocal.IsCashShopEventWinOpen is true.
        if (Global.RestExpMgr.IsWillRecv() || Global.RestExpMgr.IsWindowActive())
        {
            return;
        }

        if (Global.AchieveMgr.IsRecvStanbyProcessbyCategory((ushort)ECHARACTER_ACHIEVE_CATEGORY.EVENT) && Global.NoticePopupMgr.IsEventAchieveOpen)
        {
            return;
        }

        if(CashEventOpen_CashShopEvent() == false && GlobalLocal.IsCashShopEventWinOpen)
        {
            CashEventOpen_GuidancePopup();
        }  
    }

    public void AnsCashItemList(ushort Category, PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        // An active shop window gets the list in every case; guidance caching happens only while
        // m_bPurchaseGuiding is true, replacing any earlier list for the category.
        CShopWindow Win = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.ShopWindow);
        if (null != Win && true == Win.IsActive())
        {
             Win.AnsCashItemList(Category, CashItem);
        }

        if (true == m_bPurchaseGuiding)
        {
            // 구매 유도관련 팝업창 체크
            if (false == m_CashPurchaseInfo.ContainsKey(Category))
            {
                m_CashPurchaseInfo.Add(Category, new List<PacketDataDef.CASHSHOPITEM>());
            }

            m_CashPurchaseInfo[Category].Clear();
            for (int i = 0; i < CashItem.Length; ++i)
            {
                m_CashPurchaseInfo[Category].Add(CashItem[i]);
            }
            CashEventOpen_GuidancePopup();
        }

        // This runs after the guidance step; the candidate is cleared, and
        // SetCashPurchaseGuidanceData selects again on the next walk.
        Global.WindowMgr.WaitingWindow.Stop();
        m_PurchaseGuidingData = null;
    }

    public void CompleteBuy(bool bSeccessComplete = true, uint iInitTime = 0)
    {
        // The requested product id is reset whether or not a shop window was open.
        CShopWindow Win = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.ShopWindow);
        if (null != Win && true == Win.IsActive())
        {
            Win.CompleteBuy(bSeccessComplete, iInitTime);
        }

        m_iReqProductId = 0;
    }

    //--------------------------------------------------------
    //   캐쉬상품 + 환율에 대한 금액 구함.
    //--------------------------------------------------------

    public float GetPrice(EPROPERTY_TYPE eType, float fPrice , float PriceRate)
    {
        // Only the CA property type goes through GlobalLocal with PriceRate; any other type
        // returns fPrice unchanged.
        if (eType == EPROPERTY_TYPE.CA)
        {
            return GlobalLocal.GetPrice(fPrice, PriceRate);
        }

        return fPrice;
    }

    //--------------------------------------------------------
    //   캐쉬상품 + 환율에 대한 금액 문자열 구함.
    //--------------------------------------------------------

    public string GetPriceStr(EPROPERTY_TYPE eType, float fPrice, float PriceRate, bool bPriceString = false)
    {
        if (eType == EPROPERTY_TYPE.CA)
        {
            return GlobalLocal.GetPriceText(fPrice, PriceRate, bPriceString);
        }

        // The n0 format adds group separators and drops decimals, so 1234.6 shows as 1,235 under a
        // culture using commas.
        return string.Format("{0:n0}", fPrice);
    }
}
