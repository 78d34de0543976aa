/*
 * Fills one row of a reusable scroll list with a single payment log entry and handles that row's
 * withdraw and product-info buttons. UpdateData resolves the entry's cash product and its item
 * list through IGlobal.DataMgr, then runs the Set* steps to fill the labels. SetProductEventBonus
 * also builds m_szDeleteItemIntfo, a text that both click handlers later put into their message
 * boxes. The handlers therefore rely on UpdateData having run for the current entry. When the data
 * cast or the product lookup fails, UpdateData returns early and the labels keep whatever they
 * showed before.
 */
using System.Collections.Generic;

public class CPaymentLogCell : UIReuseScrollViewCell
{
    public UILabel m_CashProductName;
    public UILabel m_CashProductPrice;
    public UILabel m_CashProductZBuyingDate;
    public UILabel m_CashProductwithdrawState;
    public UIButton m_WithdrawBtn;
    public UIButton m_InfoBtn;

    CPaymentLogCellData m_Data = null;
    string m_szDeleteItemIntfo = string.Empty;

    /// <summary>
    /// Nullable because the product lookup can fail; UpdateData stops before the Set* steps when it
    /// is null.
    /// </summary>
    SCashProduct? m_CashProductData = null;
    /// <summary>
    /// Item entries of the resolved product; SetProductName reads only entry 0, while
    /// SetProductEventBonus walks all of them.
    /// </summary>
    List<SCashProductitemList> m_ProductItemData = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CPaymentLogCellData;
        if (null == m_Data)
            return;

        m_CashProductData = IGlobal.DataMgr.GetCashProduct(m_Data.m_PaymentLog.ProductId);
        if (null == m_CashProductData)
            return;

        m_ProductItemData = IGlobal.DataMgr.GetCashProductItemList(m_CashProductData.Value.Id);
        // Reset before SetProductEventBonus, because that method appends to any non-empty text and
        // would otherwise mix in the previous entry's items.
        m_szDeleteItemIntfo = string.Empty;

        SetProductName();
        SetProductEventBonus();
        SetPrice();
        SetBuyingDate();
        SetWithdrawState();
    }

    private void SetProductName()
    {
        // An explicit name id on the product wins; otherwise the name is taken from the first item
        // entry's definition, chosen by its property type.
        if (m_CashProductData.Value.NameId != 0)
            m_CashProductName.text = IGlobal.DataMgr.GetNameText(m_CashProductData.Value.NameId);
        else
        {
            // Types other than ITEM, BAG_ITEM and POINT leave the label unchanged, as does a
            // definition lookup that returns null.
            switch ((EPROPERTY_TYPE)m_ProductItemData[0].Type)
            {
            case EPROPERTY_TYPE.ITEM:
                {
                    var oBootyDef = IGlobal.DataMgr.GetBootyDef(m_ProductItemData[0].Id);
                    if (null != oBootyDef)
                        m_CashProductName.text = IGlobal.DataMgr.GetNameText(oBootyDef.Value.NameId);
                }
                break;

            case EPROPERTY_TYPE.BAG_ITEM:
                {
                    var oItemDef = IGlobal.DataMgr.GetItemDef(m_ProductItemData[0].Id);
                    if (null != oItemDef)
                        m_CashProductName.text = IGlobal.DataMgr.GetNameText(oItemDef.Value.NameId);
                }
                break;

            case EPROPERTY_TYPE.POINT:
                {
                    // For POINT entries the Id field holds a point type, so it is cast through int
                    // to EPOINT_TYPE.
                    var oPointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)(int)m_ProductItemData[0].Id);
                    if (null != oPointDef)
                        m_CashProductName.text = IGlobal.DataMgr.GetGameText(oPointDef.Value.NameId);
                }
                break;
            }
        }
    }

    private void SetProductEventBonus()
    {
        // With the delete-item flag the text is one fixed interface string and the item list is
        // not described at all.
        if (0 < (m_CashProductData.Value.Attrib & (uint)SCashProduct.ATTRIB.E_CASHPRODUCT_ATTRIB_DELETEITEM))   //아이템 직접 삭제일 때 
            m_szDeleteItemIntfo = IGlobal.DataMgr.GetInterFaceText(12132);
        else
        {
            if (null == m_ProductItemData)
                return;
            if (m_ProductItemData.Count == 0)
                return;

            for (int i = 0; i < m_ProductItemData.Count; i++)
            {
                string szInterface = string.Empty;
                uint iItemCount = m_ProductItemData[i].Amount;
                // Bonus quantity is the amount scaled by the log's event bonus; for example, an
                // amount of 100 with a bonus of 2 gives 200.
                float fItemBonusCount = (m_ProductItemData[i].Amount * m_Data.m_PaymentLog.EventBonus);

                switch ((EPROPERTY_TYPE)m_ProductItemData[i].Type)
                {
                case EPROPERTY_TYPE.ITEM:
                    {
                        var oBootyDef = IGlobal.DataMgr.GetBootyDef(m_ProductItemData[i].Id);
                        if (null != oBootyDef)
                        {
                            string StrItemName = IGlobal.DataMgr.GetNameText(oBootyDef.Value.NameId);

                            // Format 12122 receives name, amount and bonus quantity; format 12123,
                            // used when there is no positive bonus, receives only name and amount.
                            if (0 < m_Data.m_PaymentLog.EventBonus)
                                szInterface = string.Format(IGlobal.DataMgr.GetInterFaceText(12122), StrItemName, iItemCount, fItemBonusCount);
                            else
                                szInterface = string.Format(IGlobal.DataMgr.GetInterFaceText(12123), StrItemName, iItemCount);
                        }
                        break;
                    }
                case EPROPERTY_TYPE.BAG_ITEM:
                    {
                        var oItemDef = IGlobal.DataMgr.GetItemDef(m_ProductItemData[i].Id);
                        if (null != oItemDef)
                        {
                            string StrItemName = IGlobal.DataMgr.GetNameText(oItemDef.Value.NameId);

                            if (0 < m_Data.m_PaymentLog.EventBonus)
                                szInterface = string.Format(IGlobal.DataMgr.GetInterFaceText(12122), StrItemName, iItemCount, fItemBonusCount);
                            else
                                szInterface = string.Format(IGlobal.DataMgr.GetInterFaceText(12123), StrItemName, iItemCount);
                        }
                        break;
                    }
                case EPROPERTY_TYPE.POINT:
                    {
                        var oPointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)(int)m_ProductItemData[i].Id);
                        if (null != oPointDef)
                        {
                            string StrPointName = IGlobal.DataMgr.GetGameText(oPointDef.Value.NameId);
                            // CASH points never show the bonus form, even when the log carries a
                            // bonus.
                            if (0 < m_Data.m_PaymentLog.EventBonus && EPOINT_TYPE.CASH != (EPOINT_TYPE)oPointDef.Value.Type)
                                szInterface = string.Format(IGlobal.DataMgr.GetInterFaceText(12122), StrPointName, iItemCount, fItemBonusCount);
                            else
                                szInterface = string.Format(IGlobal.DataMgr.GetInterFaceText(12123), StrPointName, iItemCount);
                        }
                        break;
                    }
                // CONTENTS entries add no text, so the check below skips them.
                case EPROPERTY_TYPE.CONTENTS:
                    break;
                }

                // Entries with a zero amount or with no resolved text are dropped; the rest are
                // joined by newlines, so entries A and B become "A\nB".
                if (iItemCount != 0 && !string.IsNullOrEmpty(szInterface))
                {
                    if (string.IsNullOrEmpty(m_szDeleteItemIntfo))
                        m_szDeleteItemIntfo = szInterface;
                    else
                        m_szDeleteItemIntfo = string.Format("{0}\n{1}", m_szDeleteItemIntfo, szInterface);
                }
            }
        }
    }

    private void SetPrice()
    {
        // Price and rate come from the log rather than the product table, so the row shows the
        // price at the time of purchase.
        m_CashProductPrice.text = Global.CashShopMgr.GetPriceStr(EPROPERTY_TYPE.REAL_MONEY,
                                                        m_Data.m_PaymentLog.Price, m_Data.m_PaymentLog.PriceRate);
    }

    private void SetBuyingDate()
    {
        // The "00" format pads each part to at least two digits, so month 3 and minute 5 print as
        // "03" and "05".
        m_CashProductZBuyingDate.text = string.Format("{0:00}/{1:00}/{2:00}\n{3:00}:{4:00}", m_Data.m_PaymentLog.RegDt.Year, m_Data.m_PaymentLog.RegDt.Month, m_Data.m_PaymentLog.RegDt.Day,
                                                                                             m_Data.m_PaymentLog.RegDt.Hour, m_Data.m_PaymentLog.RegDt.Min);
    }

    private void SetWithdrawState()
    {
        // When the flag is set, the row always shows fixed text 12106 and hides the withdraw
        // button, whatever the payment state.
        if (m_CashProductData.HasValue)
        {
            if (0 < (m_CashProductData.Value.Attrib & (uint)SCashProduct.ATTRIB.E_CASHPRODUCT_ATTRIB_DELETEITEM))
            {
                m_WithdrawBtn.gameObject.SetActive(false);
                m_CashProductwithdrawState.gameObject.SetActive(true);
                m_CashProductwithdrawState.text = IGlobal.DataMgr.GetInterFaceText(12106);
            }
            else
            {
                m_InfoBtn.isEnabled = true;
                // States other than READY, FINISH and WITHDRAW leave the button and the state
                // label as they were.
                switch (m_Data.m_PaymentLog.State)
                {
                case (int)EPAYMENT_STATE.READY:
                    // READY entries show the withdraw button only when the local setting allows
                    // withdrawal; otherwise they show text 12116 in its place.
                    if (GlobalLocal.UsePaymentLogWithdraw == false)
                    {
                        m_WithdrawBtn.gameObject.SetActive(false);     //철회기능 사용안할때
                        m_WithdrawBtn.enabled = false;
                        m_CashProductwithdrawState.gameObject.SetActive(true);
                        m_CashProductwithdrawState.text = IGlobal.DataMgr.GetInterFaceText(12116);
                    }
                    else
                    {
                        m_WithdrawBtn.gameObject.SetActive(true);
                        m_WithdrawBtn.enabled = true;
                        m_CashProductwithdrawState.gameObject.SetActive(false);
                        m_CashProductwithdrawState.text = string.Empty;
                    }
                    break;

                case (int)EPAYMENT_STATE.FINISH:
                    m_WithdrawBtn.gameObject.SetActive(false);
                    m_CashProductwithdrawState.gameObject.SetActive(true);
                    m_CashProductwithdrawState.text = IGlobal.DataMgr.GetInterFaceText(12105);
                    break;

                case (int)EPAYMENT_STATE.WITHDRAW:
                    m_WithdrawBtn.gameObject.SetActive(false);
                    m_CashProductwithdrawState.gameObject.SetActive(true);
                    m_CashProductwithdrawState.text = IGlobal.DataMgr.GetInterFaceText(12107);
                    break;
                }
            }
        }
    }


    public void OnBtnClickWithdraw()
    {
        // Each guard repeats a condition under which the button is hidden, so a stale or inactive
        // row sends nothing.
        if (null == m_Data)
            return;
        if (null == m_Data.m_Win)
            return;
        if (!m_Data.m_Win.IsActive())
            return;
        if ((int)EPAYMENT_STATE.READY != m_Data.m_PaymentLog.State)
            return;
        if (0 < (m_CashProductData.Value.Attrib & (uint)SCashProduct.ATTRIB.E_CASHPRODUCT_ATTRIB_DELETEITEM))
            return;

        // The prompt text depends on the store type: 12151 for GOOGLE_STORE, 12153 for
        // VALVOTO_STORE and 12124 for any other store.
        uint InterfaceTextIdx = 12124;
        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.GOOGLE_STORE:
                InterfaceTextIdx = 12151;
                break;
            case EPAYMENT_STORE.VALVOTO_STORE:
                InterfaceTextIdx = 12153;
                break;                
        }


        // The item description from SetProductEventBonus fills the prompt's {0}, so the user sees
        // what will be taken back.
        CMsgBox m_sOnWithdrawMsgBox = Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(InterfaceTextIdx), m_szDeleteItemIntfo),
                                                        EMSG_BOX_STYLE.TWO_BUTTON, m_Data.m_Win,
                                    delegate (bool bResult)
                                        {
                                            // The request is sent only when the user confirms, and
                                            // it carries the log's Idx and CharacterIdx.
                                            if (bResult)
                                                m_Data.m_Win.ReqOnWithdrawPayment(m_Data.m_PaymentLog.Idx, m_Data.m_PaymentLog.CharacterIdx);
                                        });
        // ResizeHeight runs after the box has its text, so multi-line item lists fit.
        if (null != m_sOnWithdrawMsgBox)
            m_sOnWithdrawMsgBox.ResizeHeight();
    }

    
    public void OnBtnClickProductInfo()
    {
        CMsgBox m_sProductInfoMsg = null;
        // Unlike the list row, this date text also includes seconds.
        string szRegisterdate = string.Format(IGlobal.DataMgr.GetInterFaceText(12109), m_Data.m_PaymentLog.RegDt.Year, m_Data.m_PaymentLog.RegDt.Month, m_Data.m_PaymentLog.RegDt.Day,
                                                m_Data.m_PaymentLog.RegDt.Hour, m_Data.m_PaymentLog.RegDt.Min, m_Data.m_PaymentLog.RegDt.Sec);

        string szMailUseTextInterface = string.Empty;
        if (!m_CashProductData.HasValue)
            return;
        // Delete-item products show the fixed notice in a two-button box; confirming opens the web
        // notice window on the payment service page for the current hero.
        if(0 < (m_CashProductData.Value.Attrib & (uint)SCashProduct.ATTRIB.E_CASHPRODUCT_ATTRIB_DELETEITEM))
        {
            szMailUseTextInterface = m_szDeleteItemIntfo;
            m_sProductInfoMsg = Global.WindowMgr.CreateMsgBox(szMailUseTextInterface, EMSG_BOX_STYLE.TWO_BUTTON, m_Data.m_Win,
                                 delegate (bool bResult)
                                 {
                                     if (bResult)
                                     {
                                         // Confirming does nothing while there is no hero, because
                                         // the URL and the title need the hero's name and index.
                                         if (null == Global.HERO)
                                             return;

                                         CWebNoticeWindow win = Global.WindowMgr.GetDynamicWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
                                         if (null != win)
                                         {
                                             string szCashFaqWebUrl = GlobalLocal.GetServiceUrl(GlobalLocal.ESERVICE_TYPE.SERVICE_PAYMENT, Global.HERO.ObjectIdentity.m_Name, Global.HERO.ObjectIdentity.m_Idx, GlobalValue.EMail);
                                             win.Init(EWEB_TYPE.GAME_CASH, string.Format(IGlobal.DataMgr.GetInterFaceText(12115), Global.HERO.ObjectIdentity.m_Name), szCashFaqWebUrl);
                                         }
                                     }
                                 });
            if (null != m_sProductInfoMsg)
                m_sProductInfoMsg.ResizeHeight();
            return;
        }
        else
        {
            // Other products show one OK-only box: the registration date followed by text 12110
            // wrapped around the item list.
            string szInterFace = string.Format(IGlobal.DataMgr.GetInterFaceText(12110), m_szDeleteItemIntfo);
            m_sProductInfoMsg = Global.WindowMgr.CreateMsgBox(string.Format("{0}{1}", szRegisterdate, szInterFace),
                                                                EMSG_BOX_STYLE.ONE_BUTTON, m_Data.m_Win, null);
            if (null != m_sProductInfoMsg)
                m_sProductInfoMsg.ResizeHeight();
        }
    }
}
