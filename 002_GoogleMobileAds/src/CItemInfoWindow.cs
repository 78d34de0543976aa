/*
 * Manages a popup holding three item tooltips placed at left, center and right anchors, all built
 * from one prefab in InitWindow. Callers pick which tooltip shows an item, and showing one hides
 * the others, except in compare mode: there the center tip shows the item and the left tip shows
 * the equipped item it is compared with. Hiding the window depends on the tips, because
 * SetActiveWindow(false) keeps the window open while any tip is still active, which is why Close
 * hides the tips first. Panel depth is captured once and restored on each show, hide or back
 * press. Guide steps hook callbacks onto the center tip's buttons.
 */
using UnityEngine;

public class CItemInfoWindow : CWindow
{
    #region SERIALIZE_FIELD
    /// <summary>
    /// Selects which of the three tooltips SetItemToolTip(SItemDEF?) and SetItemToolTipView fill;
    /// the other two are hidden.
    /// </summary>
    public enum EType
    {
        Left    = 0,
        Center  = 1,
        Right   = 2,
    }

    /// <summary>
    /// Serialized references that InitWindow replaces with instances of m_ItemToolTip_Prefab; they
    /// keep their serialized value only when the prefab is missing.
    /// </summary>
    [SerializeField] private CItemToolTip m_LeftTip;
    [SerializeField] private CItemToolTip m_CenterTip;
    [SerializeField] private CItemToolTip m_RightTip;
    #endregion

    #region MEMBER_FIELD
    public GameObject m_ItemToolTip_Prefab  = null;
    public GameObject m_LeftPos             = null;
    public GameObject m_CenterPos           = null;
    public GameObject m_RightPos            = null;
    /// <summary>
    /// Shown or hidden on each call according to the bCloseCollider argument; InitWindow starts it
    /// hidden.
    /// </summary>
    public GameObject m_CloseCollider       = null;
    public UIPanel m_UIPanel                = null;
    #endregion

    #region PRIVATE_MEMBER_FIELD
    /// <summary>
    /// Mode last given to the center tip. Every OnActive call resets it to NONE,
    /// SetItemToolTipView's center case sets it to VIEW, and SetItemToolTip(CItem,
    /// EITEM_TOOL_TIP_TYPE) sets it to the requested type.
    /// </summary>
    private EITEM_TOOL_TIP_TYPE m_CenterToolTipType = EITEM_TOOL_TIP_TYPE.NONE;
    /// <summary>
    /// -1 means the panel's starting depth has not been captured yet; whichever of InitWindow,
    /// SetActiveWindow or AndroidBackBtn runs first stores it.
    /// </summary>
    private int                 m_DefultDepth       = -1;
    #endregion

    #region PROPERTY
    /// <summary>
    /// Exposes the center tooltip; the guide methods reach its buttons through this property.
    /// </summary>
    public CItemToolTip CToolTip
    {
        get { return m_CenterTip; }
    }

    public EITEM_TOOL_TIP_TYPE CenterToolTipType
    {
        get { return m_CenterToolTipType; }
    }
    #endregion

    #region MONOBEHAVIOUR_METHOD
    #endregion

    #region PRIVATE_METHOD
    protected override void InitWindow()
    {
        GameObject pObj;
        // With no prefab, only a log line is written and the serialized tip stays in place;
        // Initialization below is still called on it.
        if (m_ItemToolTip_Prefab != null)
        {
            pObj        = NGUITools.AddChild(m_LeftPos, m_ItemToolTip_Prefab);
            m_LeftTip   = pObj.GetComponent<CItemToolTip>();
            m_LeftTip.m_ItemInfoWindow = this;
        }
        else
        {
            Debug.Log("m_ItemToolTip_Prefab Err");
        }

        if (m_ItemToolTip_Prefab != null)
        {
            pObj        = NGUITools.AddChild(m_CenterPos, m_ItemToolTip_Prefab);
            m_CenterTip = pObj.GetComponent<CItemToolTip>();
            m_CenterTip.m_ItemInfoWindow = this;
        }
        else
        {
            Debug.Log("m_ItemToolTip_Prefab Err");
        }

        if (m_ItemToolTip_Prefab != null)
        {
            pObj        = NGUITools.AddChild(m_RightPos, m_ItemToolTip_Prefab);
            m_RightTip  = pObj.GetComponent<CItemToolTip>();
            m_RightTip.m_ItemInfoWindow = this;
        }
        else
        {
            Debug.Log("m_ItemToolTip_Prefab Err");
        }

        m_LeftTip.Initialization();
        m_CenterTip.Initialization();
        m_RightTip.Initialization();

        // Offsets the center and right tab groups from the left one so the three never share a
        // group: a left group of 5 gives 15 and 25.
        m_CenterTip.ResetTabGroup(m_LeftTip.GetTabGroup() + 10);
        m_RightTip.ResetTabGroup(m_LeftTip.GetTabGroup() + 20);

        m_LeftTip.SetActiveWindow(false);
        m_CenterTip.SetActiveWindow(false);
        m_RightTip.SetActiveWindow(false);

        m_CloseCollider.gameObject.SetActive(false);

        if (m_DefultDepth == -1)
        {
            m_DefultDepth = m_UIPanel.depth;
        }
    }

    /// <summary>
    /// Hides each active tip before the window itself; otherwise SetActiveWindow(false) would see
    /// an active tip and return without closing.
    /// </summary>
    public void Close()
    {
        if (m_LeftTip != null && m_LeftTip.IsActive() == true)
        {
            m_LeftTip.SetActiveWindow(false);
        }

        if (m_CenterTip != null && m_CenterTip.IsActive() == true)
        {
            m_CenterTip.SetActiveWindow(false);
        }

        if (m_RightTip != null && m_RightTip.IsActive() == true)
        {
            m_RightTip.SetActiveWindow(false);
        }

        if (IsActive() == true)
        {
            SetActiveWindow(false);
        }
    }
    #endregion

    #region PUBLIC_METHOD
    public override void SetActiveWindow(bool bActive)
    {
        //< @brief tooltip window is popupable
        //  알아서 닫히게 처리해주자.
        if (bActive == false)
        {
            if (m_LeftTip != null)
            {
                m_LeftTip.ClearTabIdx();
            }

            if (m_CenterTip != null)
            {
                m_CenterTip.ClearTabIdx();
            }

            if (m_RightTip != null)
            {
                m_RightTip.ClearTabIdx();
            }

            // When all three tips exist and any of them is still active, the window stays open:
            // the display stack is left alone and the base call is skipped. If any tip is missing,
            // this check is skipped and the window closes.
            if (m_LeftTip != null && m_CenterTip != null && m_RightTip != null)
            {
                if (m_LeftTip.IsActive() == true ||
                    m_CenterTip.IsActive() == true ||
                    m_RightTip.IsActive() == true)
                {
                    return;
                }
            }

            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ItemInfoWindow);
        }
        else
        {
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ItemInfoWindow, this);
        }

        // Restores the captured depth whenever SetDepth has changed it: a default of 30 raised to
        // 50 goes back to 30 on the next show or hide.
        if (m_DefultDepth == -1)
        {
            m_DefultDepth = m_UIPanel.depth;
        }
        else if (m_UIPanel.depth != m_DefultDepth)
        {   //< @brief 뒤로가기버튼 PopDisplayStack 과 PanelDepth가 구분되는 오류로 문제가 생겨서 체크 처리. ㅋㅋㅋ
            m_UIPanel.depth = m_DefultDepth;
        }

        base.SetActiveWindow(bActive);
    }

    /// <summary>
    /// Calls the base hide directly, bypassing this class's override, so tab indices are not
    /// cleared and PopDisplayStack is not called here; depth is restored the same way as in
    /// SetActiveWindow.
    /// </summary>
    public override bool AndroidBackBtn()
    {
        if (m_DefultDepth == -1)
        {
            m_DefultDepth = m_UIPanel.depth;
        }
        else if (m_UIPanel.depth != m_DefultDepth)
        {   //< @brief 뒤로가기버튼 PopDisplayStack 과 PanelDepth가 구분되는 오류로 문제가 생겨서 체크 처리. ㅋㅋㅋ
            m_UIPanel.depth = m_DefultDepth;
        }

        base.SetActiveWindow(false);
        return true;
    }

    /// <summary>
    /// Hiding hides all three tips and decrements the manager's popup count, while showing
    /// increments it, so each show is expected to be matched by one hide. In both cases the center
    /// mode returns to NONE.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == false)
        {
            m_LeftTip.SetActiveWindow(false);
            m_CenterTip.SetActiveWindow(false);
            m_RightTip.SetActiveWindow(false);

            Global.WindowMgr.DecPopupCount(this);
        }
        else
        {
            Global.WindowMgr.IncPopupCount(this);
        }

        m_CenterToolTipType = EITEM_TOOL_TIP_TYPE.NONE;
    }

    /// <summary>
    /// The new depth lasts only until the next SetActiveWindow or AndroidBackBtn, which put the
    /// captured depth back.
    /// </summary>
    public void SetDepth(int nDepth)
    {
        m_UIPanel.depth = nDepth;
    }

    /// <summary>
    /// Shows an item definition in the chosen tip, always in VIEW mode, after hiding whichever of
    /// the other two is active; m_CenterToolTipType is not updated here.
    /// </summary>
    public void SetItemToolTip(SItemDEF   ? Def, 
                               SItemOwner ? ItemOwner, 
                               EType Type, 
                               bool bCloseCollider = false)
    {
        switch (Type)
        {
            case EType.Left:
                {
                    if (m_CenterTip.gameObject.activeSelf == true)
                    {
                        m_CenterTip.SetActiveWindow(false);
                    }

                    if (m_RightTip.gameObject.activeSelf == true)
                    {
                        m_RightTip.SetActiveWindow(false);
                    }

                    m_LeftTip.SetActiveWindow(true);
                    m_LeftTip.SetItemToolTip(Def, ItemOwner, EITEM_TOOL_TIP_TYPE.VIEW, false);
                }
                break;
            case EType.Center:
                {
                    if (m_LeftTip.gameObject.activeSelf == true)
                    {
                        m_LeftTip.SetActiveWindow(false);
                    }

                    if (m_RightTip.gameObject.activeSelf == true)
                    {
                        m_RightTip.SetActiveWindow(false);
                    }

                    m_CenterTip.SetActiveWindow(true);
                    m_CenterTip.SetItemToolTip(Def, ItemOwner, EITEM_TOOL_TIP_TYPE.VIEW, false);
                }
                break;
            case EType.Right:
                {
                    if (m_LeftTip.gameObject.activeSelf == true)
                    {
                        m_LeftTip.SetActiveWindow(false);
                    }

                    if (m_CenterTip.gameObject.activeSelf == true)
                    {
                        m_CenterTip.SetActiveWindow(false);
                    }

                    m_RightTip.SetActiveWindow(true);
                    m_RightTip.SetItemToolTip(Def, ItemOwner, EITEM_TOOL_TIP_TYPE.VIEW, false);
                }
                break;
        }

        m_CloseCollider.gameObject.SetActive(bCloseCollider);
    }

    public void SetItemToolTipView(CItem Item,
                                   SItemOwner? ItemOwner,
                                   EType Type,
                                   bool bCloseCollider = false)
    {
        // A null item returns before any tip or the close collider changes.
        if (Item == null)
        {
            return;
        }

        switch (Type)
        {
            case EType.Left:
                {
                    if (m_CenterTip.gameObject.activeSelf == true)
                    {
                        m_CenterTip.SetActiveWindow(false);
                    }

                    if (m_RightTip.gameObject.activeSelf == true)
                    {
                        m_RightTip.SetActiveWindow(false);
                    }

                    m_LeftTip.SetActiveWindow(true);
                    m_LeftTip.SetItemToolTip(Item, ItemOwner, EITEM_TOOL_TIP_TYPE.VIEW);
                }
                break;
            case EType.Center:
                {
                    if (m_LeftTip.gameObject.activeSelf == true)
                    {
                        m_LeftTip.SetActiveWindow(false);
                    }

                    if (m_RightTip.gameObject.activeSelf == true)
                    {
                        m_RightTip.SetActiveWindow(false);
                    }

                    m_CenterTip.SetActiveWindow(true);                    
                    m_CenterTip.SetItemToolTip(Item, ItemOwner, EITEM_TOOL_TIP_TYPE.VIEW);                    
                    // Only the center case records the mode, since CenterToolTipType describes the
                    // center tip.
                    m_CenterToolTipType = EITEM_TOOL_TIP_TYPE.VIEW;
                }
                break;
            case EType.Right:
                {
                    if (m_LeftTip.gameObject.activeSelf == true)
                    {
                        m_LeftTip.SetActiveWindow(false);
                    }

                    if (m_CenterTip.gameObject.activeSelf == true)
                    {
                        m_CenterTip.SetActiveWindow(false);
                    }

                    m_RightTip.SetActiveWindow(true);                    
                    m_RightTip.SetItemToolTip(Item, ItemOwner, EITEM_TOOL_TIP_TYPE.VIEW);
                }
                break;
        }

        m_CloseCollider.gameObject.SetActive(bCloseCollider);
    }

    /// <summary>
    /// Left and center tips are hidden first, even for a null item; the right tip is left as it is.
    /// The mode is stored before the switch, so an ITEM_COMPARE item without an ItemDef still
    /// records the type but returns before the close collider is updated.
    /// </summary>
    public void SetItemToolTip(CItem Item, SItemOwner? ItemOwner, EITEM_TOOL_TIP_TYPE Type, bool bCloseCollider = false)
    {
        m_LeftTip.SetActiveWindow(false);
        m_CenterTip.SetActiveWindow(false);

        if (Item == null)
        {
            return;
        }

        m_CenterToolTipType = Type;

        switch (Type)
        {
            case EITEM_TOOL_TIP_TYPE.ITEM_MARKET:
                {
                    m_CenterTip.SetActiveWindow(true);
                    m_CenterTip.SetItemToolTip(Item, ItemOwner, Type);
                }
                break;
            case EITEM_TOOL_TIP_TYPE.ITEM_COMPARE:
                {
                    CItem CompItem = null;

                    if (Item.ItemDef.HasValue == false)
                    {
                        return;
                    }

                    // A comparison partner is looked up only for a nonzero Type below 20 that has
                    // an ItemLimit, using its Equip value; otherwise CompItem stays null and only
                    // the center tip shows.
                    if (Item.ItemDef.Value.Type != 0)
                    {
                        if (Item.ItemDef.Value.Type < 20)
                        {
                            if (Item.ItemLimit.HasValue == true)
                            {
                                CompItem = Global.ItemMgr.FindItem(Item.ItemLimit.Value.Equip);
                            }
                        }
                    }

                    SetItemCompare(Item, CompItem, ItemOwner, Type);
                }
                break;
            case EITEM_TOOL_TIP_TYPE.ITEM_STROOM_COMPARE:
            case EITEM_TOOL_TIP_TYPE.VIEW:
            case EITEM_TOOL_TIP_TYPE.ITEM_EFFECT_OPTION:
            case EITEM_TOOL_TIP_TYPE.ITEM_ENHANCE_INFO:
            case EITEM_TOOL_TIP_TYPE.ITEM_PURCHASE:
            case EITEM_TOOL_TIP_TYPE.ITEM_PREORDER:
            case EITEM_TOOL_TIP_TYPE.ITEM_CRAFT:
            case EITEM_TOOL_TIP_TYPE.ITEM_POLISHING:
            case EITEM_TOOL_TIP_TYPE.ITEM_DECOMPOSE:
            // Every other mode, listed or not, shows the item in the center tip alone.
            default:
                {
                    m_CenterTip.SetActiveWindow(true);                    
                    m_CenterTip.SetItemToolTip(Item, ItemOwner, Type);
                }
                break;
        }

        m_CloseCollider.gameObject.SetActive(bCloseCollider);
    }

    /// <summary>
    /// The center tip shows the item in ITEM_COMPARE mode. The left tip shows the compare item with
    /// an extra true argument, or stays hidden, as SetItemToolTip left it, when there is no compare
    /// item.
    /// </summary>
    private void SetItemCompare(CItem Item, CItem CompareItem, SItemOwner? ItemOwner, EITEM_TOOL_TIP_TYPE Type)
    {
        if (Type != EITEM_TOOL_TIP_TYPE.ITEM_COMPARE)
        {
            return;
        }

        m_CenterTip.SetActiveWindow(true);
        m_CenterTip.SetItemToolTip(Item, ItemOwner, Type);

        if (CompareItem != null)
        {
            m_LeftTip.SetActiveWindow(true);
            m_LeftTip.SetItemToolTip(CompareItem, ItemOwner, Type, true);
        }
    }

    public void OnBtnClose()
    {
        Close();
    }

    /// <summary>
    /// Returns the widget a guide step should highlight and, for button steps, adds
    /// target.FunctionName to that button's click list; unknown steps log an error and leave widget
    /// null.
    /// </summary>
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out UIWidget widget)
    {
        widget = null;

        switch (step)
        {
            case EGUIDE_STEP.STEP_3008_HERO_EQUIP_OPTION:
                {
                    // 아이템 벗고,강화,장비, 장착, 업그레이드 중 [업그레이드]
                    widget = CToolTip.m_TipButtons[3].GetComponentInChildren<UIWidget>();

                    // Added on every call, so repeating this step appends another copy.
                    EventDelegate callback = new EventDelegate(target, FunctionName);
                    CToolTip.m_TipButtons[3].m_Button.onClick.Add(callback);
                }
                break;
            case EGUIDE_STEP.STEP_3011_HERO_EQUIP_SETTING:
                {
                    // 아이템 벗고,강화,장비, 장착, 업그레이드 중 [장착]
                    widget = CToolTip.m_TipButtons[1].GetComponentInChildren<UIWidget>();

                    EventDelegate callback = new EventDelegate(target, FunctionName);
                    // Adds the callback only when the button holds just its own handler, so
                    // repeated calls add the guide callback once.
                    if (CToolTip.m_TipButtons[1].m_Button.onClick.Count == 1)
                    {
                        CToolTip.m_TipButtons[1].m_Button.onClick.Add(callback);
                    }
                }
                break;
            case EGUIDE_STEP.STEP_3018_HERO_EQUIPOPTION_ARROW:
            case EGUIDE_STEP.STEP_3028_HERO_REFORGE_OPTIONARROW:
                {
                    // 툴팁 이전/우측/이후 아이템 선택
                    widget = CToolTip.GetComponent<UIWidget>();
                }
                break;
            default:
                Debug.LogError("Out of Range... " + step.ToString());
                return;
        }
    }

    /// <summary>
    /// Removes the guide callback added at index 1 after the default handler. Button 1, used by
    /// STEP_3011, is cleaned up here as well as button 3.
    /// </summary>
    public void DisableGuide()
    {
        // A count other than one means entries follow the button's own handler; each call removes
        // only the entry at index 1.
        if (CToolTip.m_TipButtons[1].m_Button.onClick.Count != 1)
        {
            CToolTip.m_TipButtons[1].m_Button.onClick.RemoveAt(1);
        }

        if (CToolTip.m_TipButtons[3].m_Button.onClick.Count != 1)
        {
            CToolTip.m_TipButtons[3].m_Button.onClick.RemoveAt(1);
        }
    }

    // CItemInfoWindow
    #endregion
}
