/*
 * A popup that runs in one of two modes: a cash-shop bonus event filled by SetEventInfo, or
 * purchase guidance for one cash product filled by SetPurchasingGuidance. Whichever setter ran
 * last stores the mode in m_eCashShopEventWinType, and both the move button and closing (OnClose,
 * Android back) branch on it. Moving opens the hero menu's cash shop at the event's category or at
 * the guidance's shop and category. Closing destroys the window and calls the notice popup
 * manager's ShowFirstPopup. In either path, if the today toggle is on, the event category or
 * guidance id is saved into the character options. OnActive(true) empties the labels and the
 * toggle, so the setter has to run after activation for its text to remain.
 */
using System.Collections.Generic;
using PacketDataDef;
using UnityEngine;

/// <summary>
/// Values start at 1, so until a setter runs the mode field stays 0 and the switches in Close and
/// OnMoveCashItemWindow match no case.
/// </summary>
public enum ECASHSHOPEVENTWIN_TYPE
{
    ECASHSHOPWINTYPE_EVENT = 1,
    ECASHSHOPWINTYPE_PURCHASE
}

public class CCashShopEventWindow : CWindow
{
    public UILabel m_TitleLabel;
    public UILabel m_BonusLabel;
    public UILabel m_DetailLabel;
    public UILabel m_CountLabel;
    public UIToggle m_TodayOpenToggle;
    public UIButton m_MoveCashItem;
    public GameObject m_CashShopEventObj ;
    public GameObject m_PurchasingGuidanceObj;

    public GameObject m_SaleObj;
    public UILabel m_SaleLabel;
    public UI2DSprite m_IconImage;
    public UIPanel m_ScrollViewPanel;
    public UIReuseGrid m_Grid;
    /// <summary>
    /// Set by SetEventInfo; its Category is read when moving to the shop and when saving the today
    /// option.
    /// </summary>
    private CASHSHOPITEMEVENT? m_CashShopEvent;
    private ECASHSHOPEVENTWIN_TYPE m_eCashShopEventWinType;
    /// <summary>
    /// Set by SetPurchasingGuidance; supplies the shop id, category and the id saved by the today
    /// option.
    /// </summary>
    private SCashPurchaseGuiding? m_PurchaseGuidingData;
    private UIPanel m_WindowPanel;
    /// <summary>
    /// Threshold in pixels: an icon narrower or shorter than this is drawn at double size.
    /// </summary>
    private int m_iIconSize = 200;

    protected override void InitWindow()
    {
        // Cached so SetActiveWindow can assign its depth and the scroll view panel can be placed
        // one level above it.
        m_WindowPanel = GetComponent<UIPanel>();
        m_Grid.InitData(null);
    }

    public override void SetActiveWindow(bool bActive)
    {
        if (bActive)
        {
            // The depth comes from the popup counter, so this window draws above popups opened
            // before it.
            m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.CashShopEventWindow, this);
        }
        else
        {
            Global.WindowMgr.DecPopupCount(this);
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.CashShopEventWindow);
        }
    }

    /// <summary>
    /// Decrements the popup count directly instead of through SetActiveWindow(false), so
    /// PopDisplayStack is not called on this path before Close runs the mode-specific close.
    /// </summary>
    public override bool AndroidBackBtn()
    {
        Global.WindowMgr.DecPopupCount(this);
        Close();

        return true;
    }

    public override void OnActive(bool bActive)
    {
        if (bActive)
        {
            Clear();
        }
    }

    void Clear()
    {
        m_TodayOpenToggle.value = false;
        m_TitleLabel.text   = string.Empty;
        m_BonusLabel.text   = string.Empty;
        m_DetailLabel.text  = string.Empty;
        m_CountLabel.text   = string.Empty; 

    }
    public void SetEventInfo(CASHSHOPITEMEVENT CashShopEvent)
    {
        m_CashShopEvent = CashShopEvent;

        if (!m_CashShopEvent.HasValue)
        {
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CashShopEventWindow);
            return;
        }
        m_eCashShopEventWinType = ECASHSHOPEVENTWIN_TYPE.ECASHSHOPWINTYPE_EVENT;

        m_CashShopEventObj.SetActive(true);
        m_PurchasingGuidanceObj.SetActive(false);

        // Bonus is shown as a multiplier: a Bonus of 0.5 is passed to the format as 1.5.
        m_TitleLabel.text    = string.Format(IGlobal.DataMgr.GetInterFaceText(2900), 1f + CashShopEvent.Bonus);
        m_BonusLabel.text    = string.Format(IGlobal.DataMgr.GetInterFaceText(2902), 1f + CashShopEvent.Bonus);
        m_DetailLabel.text   = CashShopEvent.szComment;
        // The count is clamped to the maximum: Count 7 with MaxCount 5 passes 5 and 5 to the
        // format.
        m_CountLabel.text    = string.Format(IGlobal.DataMgr.GetInterFaceText(2903), CashShopEvent.Count > CashShopEvent.MaxCount ? CashShopEvent.MaxCount : CashShopEvent.Count, CashShopEvent.MaxCount);

        // Re-enabled on every call, then disabled again while an active guide window is waiting
        // for a guide step.
        m_MoveCashItem.isEnabled = true;
        CGuideWindow tGuideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if (null != tGuideWindow && tGuideWindow.IsActive() && tGuideWindow.IsWaitGuide)
        {
            m_MoveCashItem.isEnabled = false;
        }
    }

    /// <summary>
    /// A null argument destroys the window at once; otherwise the guidance panel replaces the event
    /// panel and is filled from the product definition.
    /// </summary>
    public void SetPurchasingGuidance(SCashPurchaseGuiding? PurchaseGuidingData)
    {
        if(!PurchaseGuidingData.HasValue)
        {
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CashShopEventWindow);
            return;
        }
        m_eCashShopEventWinType = ECASHSHOPEVENTWIN_TYPE.ECASHSHOPWINTYPE_PURCHASE;
        m_PurchaseGuidingData = PurchaseGuidingData;

        m_CashShopEventObj.SetActive(false);
        m_PurchasingGuidanceObj.SetActive(true);

        // Unlike SetEventInfo, this path does not re-enable the button first, so it keeps whatever
        // state it already had unless disabled here.
        CGuideWindow tGuideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if (null != tGuideWindow && tGuideWindow.IsActive() && tGuideWindow.IsWaitGuide)
        {
            m_MoveCashItem.isEnabled = false;
        }

        if (m_PurchaseGuidingData.HasValue)
        {
            SCashProduct? tCashProductData = IGlobal.DataMgr.GetCashProduct(m_PurchaseGuidingData.Value.GuidingTargetProductId);

            // An unknown target product ends the window the same way closing does: the notice
            // popup is shown and the window destroyed.
            if(!tCashProductData.HasValue)
            {
                Global.NoticePopupMgr.ShowFirstPopup();
                Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CashShopEventWindow);
                return;
            }

            m_TitleLabel.text = IGlobal.DataMgr.GetNameText(tCashProductData.Value.NameId);

            // The sale badge appears only for a nonzero SaleValue, shown as its plain number.
            if(m_PurchaseGuidingData.Value.SaleValue != 0)
            {
                m_SaleObj.SetActive(true);
                m_SaleLabel.text = string.Format("{0}",m_PurchaseGuidingData.Value.SaleValue);
            }
            else
            {
                m_SaleObj.SetActive(false);
            }

            IGlobal.DataMgr.SetAtlasSprite2D(tCashProductData.Value.AtlasId, m_IconImage, true);

            // If either dimension is under 200, both are doubled: a 120x250 icon becomes 240x500,
            // while a 200x300 icon stays 200x300.
            if (m_iIconSize > tCashProductData.Value.IconHeight
                || m_iIconSize > tCashProductData.Value.IconWidth)
            {
                m_IconImage.width   = (int)(tCashProductData.Value.IconWidth * 2.0f);
                m_IconImage.height  = (int)(tCashProductData.Value.IconHeight * 2.0f);
            }
            else
            {
                m_IconImage.width   = (int)tCashProductData.Value.IconWidth;
                m_IconImage.height  = (int)tCashProductData.Value.IconHeight;
            }

            List<SCashProductitemList> tCashProductItemList = IGlobal.DataMgr.GetCashProductItemList(tCashProductData.Value.Id);

            // One level above the window panel so the item list draws over the window's own
            // widgets.
            m_ScrollViewPanel.depth = m_WindowPanel.depth + 1;
            // Cells are added with refresh off and redrawn once by UpdateAllCellData after the
            // loop.
            m_Grid.ClearItem(false);

            if (tCashProductItemList != null)
            {
                for(int Index = 0; Index < tCashProductItemList.Count; ++Index)
                {
                    CPurchaseGuidingItemCellData tPurchaseGuidingItemCellData = new CPurchaseGuidingItemCellData();

                    tPurchaseGuidingItemCellData.m_eCellType = ECASHPURCHASE_GUIDINGCELL_TYPE.ECASHPURCHASE_GUIDINGCELL_TYPE_NAME;
                    tPurchaseGuidingItemCellData.m_szName    = GetCashProductItemNameWithAmount(tCashProductItemList[Index]);

                    m_Grid.AddItem(tPurchaseGuidingItemCellData, false);

                    // A separator goes between items but not after the last: three items give
                    // name, separator, name, separator, name, five cells.
                    if(Index < tCashProductItemList.Count - 1)
                    { 
                        CPurchaseGuidingItemCellData tPurchaseGuidingItemCellDataSeporator = new CPurchaseGuidingItemCellData();

                        tPurchaseGuidingItemCellDataSeporator.m_eCellType = ECASHPURCHASE_GUIDINGCELL_TYPE.ECASHPURCHASE_GUIDINGCELL_TYPE_SEPARATOR;
                        tPurchaseGuidingItemCellDataSeporator.m_szName = string.Empty;

                        m_Grid.AddItem(tPurchaseGuidingItemCellDataSeporator, false);
                    }
                }
            }

            m_Grid.UpdateAllCellData();
        }
    }

    /// <summary>
    /// Builds "name [FFE400]xAmount", where the bracketed hex is an NGUI colour tag colouring the
    /// amount. Returns an empty string for null input, buff entries, unknown types, or an id with
    /// no definition.
    /// </summary>
    string GetCashProductItemNameWithAmount(SCashProductitemList? ProductItemData)
    {
        if(!ProductItemData.HasValue)
        {
            return string.Empty;
        }

        switch((EPROPERTY_TYPE)ProductItemData.Value.Type)
        {
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
                {
                    SBootyDEF? tBootyData = IGlobal.DataMgr.GetBootyDef(ProductItemData.Value.Id);
                    if (tBootyData.HasValue)
                    {
                        return string.Format("{0} [FFE400]x{1}", IGlobal.DataMgr.GetNameText(tBootyData.Value.NameId), ProductItemData.Value.Amount);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
                {
                    SItemDEF? tItemData = IGlobal.DataMgr.GetItemDef(ProductItemData.Value.Id);
                    if(tItemData.HasValue)
                    {
                        return string.Format("{0} [FFE400]x{1}", IGlobal.DataMgr.GetNameText(tItemData.Value.NameId), ProductItemData.Value.Amount);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
                {
                    // Point names are looked up with GetGameText, where booty and item names use
                    // GetNameText.
                    SPointDEF? tPointData = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)ProductItemData.Value.Id);
                    if(tPointData.HasValue)
                    {
                        return string.Format("{0} [FFE400]x{1}", IGlobal.DataMgr.GetGameText(tPointData.Value.NameId), ProductItemData.Value.Amount);
                    }
                }
                break;
            case EPROPERTY_TYPE.EPROPERTY_TYPE_BUFF:
                return string.Empty;
        }
        return string.Empty;
    }

    /// <summary>
    /// While an active guide window is waiting or guiding, the button is disabled and nothing else
    /// happens. Otherwise the window is deactivated, navigation follows the mode, and the window is
    /// destroyed; unlike closing, ShowFirstPopup is not called here.
    /// </summary>
    public void OnMoveCashItemWindow()
    {
        CGuideWindow tGuideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

        if (null != tGuideWindow && tGuideWindow.IsActive())
        {
            if(tGuideWindow.IsWaitGuide || tGuideWindow.IsGuide)
            {
                m_MoveCashItem.isEnabled = false;
                return;
            }
        }

        SetActiveWindow(false);
        switch(m_eCashShopEventWinType)
        {
            case ECASHSHOPEVENTWIN_TYPE.ECASHSHOPWINTYPE_EVENT:
                MoveCashShop();
                break;
            case ECASHSHOPEVENTWIN_TYPE.ECASHSHOPWINTYPE_PURCHASE:
                MovePurchaseGuidence();
                break;
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CashShopEventWindow);
    }

    /// <summary>
    /// Shows the hero menu if it exists and is inactive, then opens the cash shop found from the
    /// event's category; if no shop definition matches, the menu opens without a category change.
    /// </summary>
    void MoveCashShop()
    {
        if (!m_CashShopEvent.HasValue)
        {
            return;
        }

        CHeroMenuWindow HeroMenuwindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuwindow != null)
        {

            if (!HeroMenuwindow.IsActive())
            {
                HeroMenuwindow.SetActiveWindow(true);
            }

            SCashShopDef? tCashShopDef = IGlobal.DataMgr.GetCashShopDefByCategory(m_CashShopEvent.Value.Category);

            if (tCashShopDef.HasValue)
            {
                HeroMenuwindow.OnShowCashShopbyCategory((ECASHSHOP_TYPE)tCashShopDef.Value.Id, (ECASHSHOP_CATEGORY_TYPE)tCashShopDef.Value.Category);
            }
        }
        // Saving the today option here too means it is stored whether the user leaves by moving to
        // the shop or by closing.
        if (m_CashShopEvent.HasValue &&
            m_TodayOpenToggle.value &&
            Global.GameMgr.m_GameConfig != null)
        {
            Global.GameMgr.m_GameConfig.m_CharacterOption.SaveCashShopEvent(m_CashShopEvent.Value.Category);
            Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
        }
    }

    void MovePurchaseGuidence()
    {
        // Without a hero menu window, nothing is opened, but the today option below is still
        // saved.
        CHeroMenuWindow HeroMenuwindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenuwindow != null)
        {
            if (m_PurchaseGuidingData.HasValue)
            {
                if(!HeroMenuwindow.IsActive())
                {
                    HeroMenuwindow.SetActiveWindow(true);
                }

                HeroMenuwindow.OnShowCashShopbyCategory
                    ((ECASHSHOP_TYPE)m_PurchaseGuidingData.Value.GuidingShopId, (ECASHSHOP_CATEGORY_TYPE)m_PurchaseGuidingData.Value.GuidingShopCategory);
            }
        }

        if(m_TodayOpenToggle.value && 
            Global.GameMgr.m_GameConfig != null)
        {
            if (m_PurchaseGuidingData.HasValue)
            {
                Global.GameMgr.m_GameConfig.m_CharacterOption.AddPurchaseGuiding(m_PurchaseGuidingData.Value.Id);
                Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
            }
        }
    }

    /// <summary>
    /// Deactivates (popping the display stack and popup count) before running the mode-specific
    /// close.
    /// </summary>
    public void OnClose()
    {
        SetActiveWindow(false);
        Close();
    }

    void Close()
    {
        switch(m_eCashShopEventWinType)
        {
            case ECASHSHOPEVENTWIN_TYPE.ECASHSHOPWINTYPE_EVENT:
                CloseCashShopEvent();
                break;
            case ECASHSHOPEVENTWIN_TYPE.ECASHSHOPWINTYPE_PURCHASE:
                ClosePurChaseGuidence();
                break;
        }
    }

    /// <summary>
    /// The option is written by SaveCashShopEvent and then persisted by Save; both run only when
    /// the toggle is on and a game config exists.
    /// </summary>
    void CloseCashShopEvent()
    {
        if (m_CashShopEvent.HasValue &&
                    m_TodayOpenToggle.value &&
                    Global.GameMgr.m_GameConfig != null)
        {
            Global.GameMgr.m_GameConfig.m_CharacterOption.SaveCashShopEvent(m_CashShopEvent.Value.Category);
            Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CashShopEventWindow);
        Global.NoticePopupMgr.ShowFirstPopup();
    }

    /// <summary>
    /// Same close sequence as the event mode, but stores the guidance id through
    /// AddPurchaseGuiding.
    /// </summary>
    void ClosePurChaseGuidence()
    {
        if(m_TodayOpenToggle.value && Global.GameMgr.m_GameConfig != null)
        {
            if (m_PurchaseGuidingData.HasValue)
            {
                Global.GameMgr.m_GameConfig.m_CharacterOption.AddPurchaseGuiding(m_PurchaseGuidingData.Value.Id);
                Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
            }
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.CashShopEventWindow);
        Global.NoticePopupMgr.ShowFirstPopup();
    }
}
