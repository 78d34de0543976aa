/*
 * Shows a cost popup for a currency, an inventory item, a booty or an atlas image with an amount,
 * and checks whether the hero holds enough before OK may confirm. Each Create method fills the
 * labels and icon and stores the required amount. For currencies, items and booty it also marks
 * the box as short when holdings are below that amount. OK then confirms with true, shows a notice
 * for a shortage, or starts the recharge flow in SetPoint for currencies that can be recharged. A
 * pending recharge registers this box in the static field and finishes through UpatePoint, which
 * rechecks the balance and retries OK.
 */
using System;
using UnityEngine;

public class CMsgBoxPoint : CWindow
{
    /// <summary>
    /// Holds the box that is waiting for a recharge item result; set in SetPoint after a successful
    /// use request and cleared at the start of UpatePoint.
    /// </summary>
    public static CMsgBoxPoint m_PointEvent;

    public CButtonControl   m_OkButton;
    public UILabel          m_TitleLabel;
    public UILabel          m_TextLabel;
    public UILabel          m_ValueLabel;
    public UI2DSprite       m_PointSprite;

    private UIPanel         m_WindowPanel;

    private System.Action<bool>     m_BoxEvent;
    /// <summary>
    /// Required amount compared against the holding; the float overload of CreateMsgBoxPointByAtlas
    /// leaves it at 0.
    /// </summary>
    private long                    m_Value;

    private EPOINT_TYPE             m_PointType;
    private EMSGBOXPOINT_TYPE       m_Type;

    /// <summary>
    /// Starts true and is only set false by the Create checks or recomputed in UpatePoint, so a box
    /// of type OTHER always confirms on OK.
    /// </summary>
    private bool    m_IsValue = true;

    // 포인트가 부족하여 충전소 이용 시 사용하는 슬랏포지션
    public ushort   PointItemSlotPos = 0;

    protected override void InitWindow()
    {
        m_WindowPanel = GetComponent<UIPanel>();
    }

    public override bool AndroidBackBtn()
    {
        if (m_BoxEvent != null)
        {
            m_BoxEvent(false);
        }

        Global.WindowMgr.DecPopupCount(this);
        NGUITools.Destroy(gameObject);
        return true;
    }
    
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == false)
        {
            Global.WindowMgr.DecPopupCount(this);

            //UI Window Display 스택에서 pop
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MsgBoxPoint);
        }
        else
        {
            m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);

            //UI Window Display 스택에 push
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgBoxPoint, this);
        }
    }

    // 포인트의 값을 체크하는 팝업 출력
    public void CreateMsgBoxPoint(string Title, string Desc, EPOINT_TYPE Type, long Value, System.Action<bool> BoxEvent)
    {
        m_Type              = EMSGBOXPOINT_TYPE.POINT;
        m_TitleLabel.text   = Title;
        m_TextLabel.text    = Desc;
        m_BoxEvent          = BoxEvent;
        // n0 rounds to a whole number with group separators, so 1234567 shows as 1,234,567 under a
        // culture that groups with commas.
        m_ValueLabel.text   = string.Format("{0:n0}", Value);
        m_Value             = Value;
        m_PointType         = Type;
        IGlobal.DataMgr.SetPointSprite2D(Type, m_PointSprite);

        // Equal holdings pass: with 500 needed and exactly 500 held, OK stays enabled.
        if (Global.HERO.Money.GetCurrency(Type) < m_Value)
        {
            m_IsValue       = false;
            m_OkButton.SetDisabledSprite(true);
        }
    }

    // 아이템의 값을 체크하는 팝업 출력
    public void CreateMsgBoxPointByItem(string Title, string Desc, ushort ItemDefId, long Value, System.Action<bool> BoxEvent)
    {
        m_Type              = EMSGBOXPOINT_TYPE.ITEM;
        m_TitleLabel.text   = Title;
        m_TextLabel.text    = Desc;
        m_BoxEvent          = BoxEvent;
        m_ValueLabel.text   = string.Format("{0:n0}", Value);
        m_Value             = Value;

        SItemDEF? itemDEF = IGlobal.DataMgr.GetItemDef(ItemDefId);

        if (itemDEF == null)
        {
            // An unknown item id closes the box at once, reporting false to the callback before
            // any icon is set.
            OnBtnClose();
            return;
        }

        IGlobal.DataMgr.SetAtlasSprite2D(itemDEF.Value.IconId, m_PointSprite, true);

        if (Global.ItemMgr.GetItemCount_Inven(ItemDefId) < m_Value)
        {
            m_IsValue = false;
            m_OkButton.SetDisabledSprite(true);
        }
    }

    // 부티의 값을 체크하는 팝업 출력
    public void CreateMsgBoxPointByBooty(string Title, string Desc, ushort BootyId, long Value, System.Action<bool> BoxEvent)
    {
        m_Type = EMSGBOXPOINT_TYPE.BOOTY;
        m_TitleLabel.text = Title;
        m_TextLabel.text = Desc;
        m_BoxEvent = BoxEvent;
        m_ValueLabel.text = string.Format("{0:n0}", Value);
        m_Value = Value;

        SBootyDEF? bootyDEF = IGlobal.DataMgr.GetBootyDef(BootyId);

        if (bootyDEF == null)
        {
            OnBtnClose();
            return;
        }

        IGlobal.DataMgr.SetAtlasSprite2D(bootyDEF.Value.IconId, m_PointSprite, true);

        if (Global.BootyMgr.GetBootyCount(BootyId) < m_Value)
        {
            m_IsValue = false;
            m_OkButton.SetDisabledSprite(true);
        }
    }

    // 아틀라스 이미지 & 하나의 값을 가지는 팝업 출력
    public void CreateMsgBoxPointByAtlas(string Title, string Desc, uint AtlasId, long Value, System.Action<bool> BoxEvent)
    {
        m_Type = EMSGBOXPOINT_TYPE.OTHER;
        m_TitleLabel.text = Title;
        m_TextLabel.text = Desc;
        m_BoxEvent = BoxEvent;
        m_ValueLabel.text = string.Format("{0:n0}", Value);
        m_Value = Value;
        IGlobal.DataMgr.SetAtlasSprite2D(AtlasId, m_PointSprite, true);
    }

    // 아틀라스 이미지 & 하나의 값을 가지는 팝업 출력
    public void CreateMsgBoxPointByAtlas(string Title, string Desc, uint AtlasId, float Value, System.Action<bool> BoxEvent)
    {
        m_Type = EMSGBOXPOINT_TYPE.OTHER;
        m_TitleLabel.text = Title;
        m_TextLabel.text = Desc;
        m_BoxEvent = BoxEvent;
        // Up to two decimals without trailing zeros: 1.5f shows as 1.5 and 2.0f as 2.
        m_ValueLabel.text = string.Format("{0:0.##}", Value);
        // The float value is only displayed; with 0 stored there is nothing to compare, and
        // m_IsValue is not touched here.
        m_Value = 0;

        IGlobal.DataMgr.SetAtlasSprite2D(AtlasId, m_PointSprite, true);
    }

    // 닫기
    public void OnBtnClose()
    {
        SetActiveWindow(false);
        if (m_BoxEvent != null)
        {
            m_BoxEvent(false);
        }
        NGUITools.Destroy(gameObject);
    }

    // 확인
    public void OnBtnOk()
    {
        if (m_IsValue)
        {
            SetActiveWindow(false);
            if (m_BoxEvent != null)
            {
                m_BoxEvent(true);
            }
            NGUITools.Destroy(gameObject);
        }
        else
        {
            // 포인트
            if (m_Type == EMSGBOXPOINT_TYPE.POINT)
            {
                // Shortfall shown to the user, e.g. 500 needed and 320 held gives 180.
                long lResult = m_Value - Global.HERO.Money.GetCurrency(m_PointType);

                //크리스탈이 아닌경우, 로얄티 포인트가 아닌경우
                if (m_PointType != EPOINT_TYPE.CASH && m_PointType != EPOINT_TYPE.ROYALTYPOINT && m_PointType != EPOINT_TYPE.GACHA)
                {
                    string szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(372), CCurrencyManager.GetPointName(m_PointType), lResult);
                    
                    Global.NoticeMgr.AddPopUpNotice(szMsg);
                    OnBtnClose();
                }
                else
                {
                    SetPoint();
                }      
            }
            // 유료 아이템
            else
            {
                // Items and booty that fall short cannot be topped up from this box; a notice is
                // shown and the box closes with false.
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(373));
                OnBtnClose();
            }
        }
    }

    // 포인트 재충전
    private void SetPoint()
    {
        // 내부 창고에 재충전아이템이 있는지 체크 후 , 있으면 재충전 서버쪽으로 보냄
        uint recharge_Count = Global.ItemMgr.GetItemCount_Inven(EITEM_TYPE.ETC, EITEM_SUBTYPE.IST_POINT, (int)m_PointType);

        // With at least one recharge item of this currency in the inventory, the user is asked to
        // use one; otherwise the else branch offers the cash shop.
        if (recharge_Count != 0)
        {
            // Interface text id for the confirmation; GACHA switches to a different text, and the
            // other currencies keep this one.
            uint uResult = 178;

            //로얄티 포인트인경우
            if (m_PointType == EPOINT_TYPE.ROYALTYPOINT)
            {
                uResult = 178;
            }
            //뽑기 포인트인경우
            else if (m_PointType == EPOINT_TYPE.GACHA)
            {
                uResult = 749;
            }

            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(uResult), EMSG_BOX_STYLE.BOX_OKCANCLE, null, (bool bResult) =>
            {
                if (bResult == true)
                {
                    var itemData = Global.ItemMgr.Find_Inven_Type(EITEM_TYPE.ETC, EITEM_SUBTYPE.IST_POINT, (int)m_PointType);

                    if (itemData != null)
                    {
                        //캐쉬 충전소 메세지 
                        if (Global.ItemMgr.ItemUse(itemData.m_SlotPos, 1) == true)
                        {
                            // The waiting window stays up until UpatePoint stops it.
                            Global.WindowMgr.WaitingWindow.Play();
                            //result 이벤트 받기 위함
                            m_PointEvent        = this;
                            // Records which inventory slot the pending recharge used.
                            PointItemSlotPos    = itemData.m_SlotPos;
                        }
                        else
                            OnBtnClose();
                    }
                }
            });
        }
        else
        {
            // Same shortfall as in OnBtnOk, recomputed here for the shop offer message.
            Int64 lResult = m_Value - Global.HERO.Money.GetCurrency(m_PointType);
            string szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(374), CCurrencyManager.GetPointName(m_PointType), lResult);

            Global.WindowMgr.CreateMsgBox(szMsg, EMSG_BOX_STYLE.BOX_OKCANCLE, null, (bool bResult) => 
            {
                if (bResult == true)
                {
                    // The box is closed with false before the shop opens, so going to the shop
                    // does not confirm the original action.
                    OnBtnClose();

                    // 충전상품으로 넘어짐
                    CHeroMenuWindow menu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow); 
                    if (menu != null)
                    {
                        // Opens the hero menu if it is hidden, then picks the shop tab by
                        // currency: CASH goes to CHARGE/STOCK, and ROYALTYPOINT and GACHA go to
                        // GET/POINT_BACK.
                        if (menu.IsActive() == false)
                            menu.SetActiveWindow(true);

                        //크리스탈인경우
                        if (m_PointType == EPOINT_TYPE.CASH)
                            menu.OnShowCashShopbyCategory(ECASHSHOP_TYPE.CHARGE, ECASHSHOP_CATEGORY_TYPE.STOCK);

                        ///로얄티 포인트인경우  뽑기포인트인경우
                        if (m_PointType == EPOINT_TYPE.ROYALTYPOINT || m_PointType == EPOINT_TYPE.GACHA)
                            menu.OnShowCashShopbyCategory(ECASHSHOP_TYPE.GET, ECASHSHOP_CATEGORY_TYPE.POINT_BACK);
                    }
                }
                else
                    OnBtnClose();
            });
        }
    }

    // 포인트 갱신 받아 처리
    public void UpatePoint(bool bResult = true)
    {
        // Cleared first so the box no longer counts as waiting, whatever the outcome.
        m_PointEvent = null;
        Global.WindowMgr.WaitingWindow.Stop();

        // A failed recharge closes the box and reports false.
        if (bResult == false)
        {
            OnBtnClose();
            return;
        }

        if (m_Type == EMSGBOXPOINT_TYPE.POINT)
        {
            // Rechecks the balance after the recharge; OnBtnOk then confirms with true if it now
            // suffices, or runs the shortage path again if it still falls short.
            if (Global.HERO.Money.GetCurrency(m_PointType) < m_Value)
                m_IsValue = false;
            else
                m_IsValue = true;

            OnBtnOk();
        }
        else
            OnBtnClose();
    }
}
