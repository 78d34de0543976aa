/*
 * Offers to turn the hero's rest experience into gained experience for a price, in one of two
 * states set by InitUI. REQ lists one button per price entry from the data tables; ANS shows the
 * resulting amount. Each button keeps its price entry in m_TempData. OnClickReqOKBtn reads that
 * entry back, recomputes the price from m_RestExpRate, checks the hero's currency and sends the
 * request. The end callback given to InitUI is called by OnClickAnsOKBtn directly, or by OnDestroy
 * only when the window was closed with the back button, so neither path calls it twice. While
 * shown, the window sits on the window manager's display stack.
 */
using System.Collections.Generic;
using UnityEngine;

public class CRestExpWindow : CWindow
{
    public GameObject UIStateReq;
    public GameObject UIStateAns;

    public CButtonControl[] m_ReqBtns;
    
    public UI2DSprite[] m_PriceTypeSprite;
    public UILabel[] m_PriceLabel;
    public UILabel[] m_ExpLabel;
    public UILabel[] m_BasePriceLabel;
    public UILabel[] m_DisCountPriceLabel;

    public UILabel m_ExpInfoLabel;
    public UILabel m_RestExpInfoLabel;

    /// <summary>
    /// Rest experience from InitUI. Each row's exp label multiplies it by that row's bonus.
    /// </summary>
    private long                  m_RestExp;
    /// <summary>
    /// Percentage of MaxPrice charged, read by GetExpPrice. A value of 0 means MinPrice is charged.
    /// </summary>
    private ushort                  m_RestExpRate;

    private System.Action           m_EndCallBack;

    private bool isEndBackBtn = false;   // 안드로이드 백버튼으로 끝나면 처리함.

    public override bool AndroidBackBtn()
    {
        // In REQ state, back does not close the window: it asks whether to quit the application
        // and returns false. In any other state it marks a back-button exit, destroys the window
        // and returns true.
        if (UIStateReq != null && UIStateReq.activeSelf == true)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12159), EMSG_BOX_STYLE.NORMAL_2BUTTON, this, delegate (bool bResult)
            {
                if (bResult == true)
                {
                    Global.GameMgr.AppliactionQuit();
                }
            });
            return false;
        }
        isEndBackBtn = true;
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.RestExpWindow);
        return true;
    }

    public void OnDestroy()
    {
        // Only a back-button exit runs the callback and CashEventOpen here. On the OnClickAnsOKBtn
        // path the flag stays false, because that method has already run the callback.
        if(isEndBackBtn == true)
        {
            if (m_EndCallBack != null)
            {
                m_EndCallBack();
            }

            Global.CashShopMgr.CashEventOpen();
        }
    }

    public override void SetActiveWindow(bool bActive)
    {
        // Showing pushes this window as a display popup, and hiding pops the top of the display
        // stack, so show and hide calls must stay paired.
        base.SetActiveWindow(bActive);

        if (bActive)
        {
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.RestExpWindow, this);
        }
        else
        {
            Global.WindowMgr.PopDisplayStack(false);
        }
    }

    protected override void InitWindow()
    {
        Clear();
    }

    private void Clear()
    {
        // Drops stored price entries, so a button pressed before its entry is set returns early in
        // OnClickReqOKBtn.
        for(int i=0; i<m_ReqBtns.Length; ++i)
        {
            m_ReqBtns[i].m_TempData = null;
        }
    }

    public void InitUI(ERESTEXP_UI_STATE eUIType, long RestExp, ushort RestExpRate, System.Action EndCallBack)
    {
        // Stored first because InitReqStateBtn uses both values, through GetExpPrice and the exp
        // labels.
        m_RestExp = RestExp;
        m_RestExpRate = RestExpRate;

        switch (eUIType)
        {
            case ERESTEXP_UI_STATE.REQ:
                {
                    UIStateReq.SetActive(true);
                    UIStateAns.SetActive(false);

                    InitReqStateBtn();

                    // {0:n0} groups thousands, so 1234567 becomes 1,234,567 under an English
                    // culture.
                    m_ExpInfoLabel.text = string.Format("{0:n0}", RestExp);
                }
                break;

            case ERESTEXP_UI_STATE.ANS:
                {
                    UIStateReq.SetActive(false);
                    UIStateAns.SetActive(true);
                            
                    m_RestExpInfoLabel.text = string.Format("{0:n0}", RestExp);
                }
                break;
        }

        m_EndCallBack = EndCallBack;
    }

    private void InitReqStateBtn()
    {
        // A missing or empty price table leaves the buttons as they are.
        Dictionary<ushort, SCharacterExpPrice> DicExpPrice = IGlobal.DataMgr.GetCharacterExpPrice();
        if (DicExpPrice == null)
            return;

        if (DicExpPrice.Count == 0)
            return;

        var DicIter = DicExpPrice.GetEnumerator();

        // Entries map to buttons in the dictionary's enumeration order, the first to button 0.
        // Entries past the checked UI arrays are skipped by the bounds checks in InitReqPriceInfo.
        int DicIndex = 0;
        while(DicIter.MoveNext() == true)
        {
            InitReqPriceInfo(DicIndex, DicIter.Current.Value);
            DicIndex++;
        }
    }
    
    private void InitReqPriceInfo(int i, SCharacterExpPrice? PriceData)
    {
        // The index must be inside each parallel UI array checked here.
        if (i >= m_ReqBtns.Length)
            return;

        if (i >= m_PriceTypeSprite.Length)
            return;

        if (i >= m_PriceLabel.Length)
            return;

        if (i >= m_BasePriceLabel.Length)
            return;

        if (i >= m_DisCountPriceLabel.Length)
            return;

        // A null entry hides the button at this index.
        if (PriceData == null)
        {
            m_ReqBtns[i].gameObject.SetActive(false);
            return;
        }

        // Kept for OnClickReqOKBtn, which reads it back with an as-cast.
        m_ReqBtns[i].m_TempData = PriceData;

        // The currency icon stays hidden unless a point definition is found below.
        m_PriceTypeSprite[i].gameObject.SetActive(false);
        
        int PriceValue = GetExpPrice(PriceData);
        
        // A price of 0 shows a fixed interface text instead of a number. A price at MaxPrice shows
        // a single label, and a lower price shows MaxPrice beside the reduced price.
        if (PriceValue != 0)
        {
            // GetExpPrice clamps to MaxPrice, so >= here means the full price with no reduction.
            if (PriceValue >= PriceData.Value.MaxPrice)
            {
                // 할인이 없음.

                if (m_PriceLabel[i].gameObject.activeSelf == false)
                    m_PriceLabel[i].gameObject.SetActive(true);

                if (m_BasePriceLabel[i].gameObject.activeSelf == true)
                    m_BasePriceLabel[i].gameObject.SetActive(false);

                if (m_DisCountPriceLabel[i].gameObject.activeSelf == true)
                    m_DisCountPriceLabel[i].gameObject.SetActive(false);

                SPointDEF? PointData = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)PriceData.Value.PriceType);
                if (PointData != null)
                {
                    m_PriceTypeSprite[i].gameObject.SetActive(true);
                    IGlobal.DataMgr.SetAtlasSprite2D(PointData.Value.IconId, m_PriceTypeSprite[i]);

                    m_PriceLabel[i].text = string.Format(IGlobal.DataMgr.GetInterFaceText(48), PriceValue);
                }
            }
            else
            {
                // 할인이 있음.

                if (m_PriceLabel[i].gameObject.activeSelf == true)
                    m_PriceLabel[i].gameObject.SetActive(false);

                if (m_BasePriceLabel[i].gameObject.activeSelf == false)
                    m_BasePriceLabel[i].gameObject.SetActive(true);

                if (m_DisCountPriceLabel[i].gameObject.activeSelf == false)
                    m_DisCountPriceLabel[i].gameObject.SetActive(true);

                SPointDEF? PointData = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)PriceData.Value.PriceType);
                if (PointData != null)
                {
                    m_PriceTypeSprite[i].gameObject.SetActive(true);
                    IGlobal.DataMgr.SetAtlasSprite2D(PointData.Value.IconId, m_PriceTypeSprite[i]);

                    m_BasePriceLabel[i].text = string.Format(IGlobal.DataMgr.GetInterFaceText(48), PriceData.Value.MaxPrice);
                    m_DisCountPriceLabel[i].text = string.Format(IGlobal.DataMgr.GetInterFaceText(48), PriceValue);
                }
            }
        }
        else
        {
            if (m_PriceLabel[i].gameObject.activeSelf == false)
                m_PriceLabel[i].gameObject.SetActive(true);

            m_PriceLabel[i].text = IGlobal.DataMgr.GetInterFaceText(470);

            if (m_BasePriceLabel[i].gameObject.activeSelf == true)
                m_BasePriceLabel[i].gameObject.SetActive(false);

            if (m_DisCountPriceLabel[i].gameObject.activeSelf == true)
                m_DisCountPriceLabel[i].gameObject.SetActive(false);
        }

        // The bonus is shown as a percentage of the base: ExpBonus 0.5 gives 0.5*100 + 100 = 150.
        m_ReqBtns[i].SetText(string.Format(IGlobal.DataMgr.GetInterFaceText(471), PriceData.Value.ExpBonus* 100f + 100f));
        // Preview of the gained exp: RestExp 10000 with ExpBonus 0.5 gives (long)15000.0 = 15000.
        // The cast drops any fraction.
        m_ExpLabel[i].text = string.Format("{0:n0}", (long)(m_RestExp * (PriceData.Value.ExpBonus + 1)));
    }

    /// <summary>
    /// Scales MaxPrice by m_RestExpRate percent and clamps the result to [MinPrice, MaxPrice]. The
    /// argument must hold a value, since .Value throws on null.
    /// </summary>
    public int GetExpPrice(SCharacterExpPrice? ExpPriceData)
    {
        int HurryUpPrice = 0;

        // m_RestExpRate is unsigned, so this catches only 0, which charges MinPrice.
        if (m_RestExpRate <= 0)
        {
            HurryUpPrice = ExpPriceData.Value.MinPrice;
        }
        else
        {
            // Example: MaxPrice 1000 at rate 30 gives 300, which is raised to MinPrice if MinPrice
            // is 500. Rate 150 gives 1500, which is lowered to 1000.
            HurryUpPrice = (int)(ExpPriceData.Value.MaxPrice * (m_RestExpRate / 100f));

            if(HurryUpPrice <= ExpPriceData.Value.MinPrice)
            {
                HurryUpPrice = ExpPriceData.Value.MinPrice;
            }
            if (HurryUpPrice >= ExpPriceData.Value.MaxPrice)
            {
                HurryUpPrice = ExpPriceData.Value.MaxPrice;
            }
        }

        return HurryUpPrice;
    }

    public void OnClickReqOKBtn(CButtonControl BtnCtrl)
    {
        if (null == BtnCtrl)
            return;

        // The cast yields null if m_TempData is null or not a price entry, so an unset button
        // returns at the null check below.
        SCharacterExpPrice? ExpPriceData = BtnCtrl.m_TempData as SCharacterExpPrice?;
        if (ExpPriceData == null)
            return;

        SPointDEF? PointInfo = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)ExpPriceData.Value.PriceType);
        if (PointInfo == null)
            return;

        // Recomputed at click time from the current rate, the same way InitReqPriceInfo computed
        // the displayed price.
        int ReqPrice = GetExpPrice(ExpPriceData);

        // If the hero has too little of the entry's currency, a notice names that currency and
        // nothing is sent.
        if (Global.HERO.Money.GetCurrency((EPOINT_TYPE)ExpPriceData.Value.PriceType) < ReqPrice)
        {
            Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(473), IGlobal.DataMgr.GetGameText(PointInfo.Value.NameId)));
            return;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        Global.NetworkMgr.ReqCharacterRestExp(ExpPriceData.Value.Id);
    }

    public void OnClickAnsOKBtn()
    {
        // Hides first so the display stack is popped, then runs the callback, then destroys the
        // window. isEndBackBtn is still false, so OnDestroy does not call the callback again.
        SetActiveWindow(false);

        if (m_EndCallBack != null)
        {
            m_EndCallBack();
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.RestExpWindow);

        Global.NoticePopupMgr.ShowFirstPopup();
    }
}
