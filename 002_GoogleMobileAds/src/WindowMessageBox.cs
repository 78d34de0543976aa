/*
 * Scroll-view cells that display reward, notice, and NPC entries in message and NPC windows, each
 * a UIReuseScrollViewCell refilled through UpdateData whenever the list hands it a new
 * IReuseCellData. Most cells cast that data to their own type, create a CIcon2D under a
 * placeholder object once per cell instance, reset it on every reuse, and then fill labels from
 * definitions looked up in IGlobal.DataMgr. Clicks either open a tooltip for the shown definition
 * or forward to a manager or the active CNpcWindow. CNoticeListCell keeps a countdown label
 * current with a coroutine. CNpcCommCell works out gift costs from a stepped price list, then
 * sends one friendship-gift request per timer call until the amount chosen in a number box has
 * been sent.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one cash shop product as an icon plus amount labels: a single count, optionally with an
/// extra message, or before-and-after amounts when an event bonus multiplier is present.
/// </summary>
public class CMsgCashShopCell : UIReuseScrollViewCell
{
    //! @param 현재 얻는 상품
    public UILabel m_AmountBeforeEventLabel;
    //! @param 이벤트로 추가로 얻는 상품
    public UILabel m_AmountAfterEventLabel;
    
    //! @param 개수 오브젝트(이벤트x)
    public UILabel m_AmountLabel;
    
    //! @param 추가 정보
    public UILabel m_AddStringLabel;
    //! @param 스프라이트
    public UISprite m_IconPos;
    
    /// <summary>
    /// Created on the first UpdateData and kept for the life of the cell, so reused cells only
    /// reset it.
    /// </summary>
    private CIcon2D m_Icon;
    private CMsgCashShopCellData m_Data = null;

    /// <summary>
    /// If the data is not a CMsgCashShopCellData, m_Data becomes null and nothing on screen is
    /// touched.
    /// </summary>
    public override void UpdateData( IReuseCellData CellData )
    {        
        m_Data = CellData as CMsgCashShopCellData;
        
        if ( m_Data == null )
        {
            return;
        }
                
        // InitIcon must run first, because SetIconImage and SetAmount both use m_Icon.
        InitIcon();
        SetIconImage();
        SetAmount();
    }

    void InitIcon()
    {
        if ( m_Icon == null )
        {
            // Runs only once per cell; the icon is created under the placeholder sprite's object
            // so it takes that position.
            m_Icon = Global.WindowMgr.CreateIcon2D(m_IconPos.gameObject ).GetComponent<CIcon2D>();

            m_Icon.SetSize( 100, 100 );
            m_Icon.SetEventParent( gameObject );
            m_Icon.SetCountShowOne( true );
            // The icon's bottom-right count is drawn into m_AmountLabel using interface text 217
            // as the format, the same format SetAmount uses for the event labels, so all amounts
            // read alike.
            m_Icon.SetMatchingLabel( CBaseIcon.ELABEL.BottomRight, m_AmountLabel );

            m_Icon.SetCountStringFormat ( IGlobal.DataMgr.GetInterFaceText(217) );
        }

        // Resetting on every update clears the previous product before the new one is applied.
        m_Icon.Reset(false);
    }

    void SetIconImage()
    {
        // Types other than the three handled leave the icon empty after the reset; the count is
        // passed as zero here because SetAmount sets it afterwards.
        switch ( m_Data.Info.Type )
        {
            case EPROPERTY_TYPE.ITME:
            {
                SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef( m_Data.Info.Id );

                if ( ItemDef != null )
                {
                    m_Icon.SetItem( ItemDef, 0u );
                }
            }
            break;

            case EPROPERTY_TYPE.BOOTY:
            {
                SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef( m_Data.Info.Id );

                if ( Booty != null )
                {
                    m_Icon.SetBooty( Booty, 0 );
                }
            }            
            break;
            
            case EPROPERTY_TYPE.POINT:
            {
                // For points the product Id is read as an EPOINT_TYPE value.
                SPointDEF? Point = IGlobal.DataMgr.GetPointDef( (EPOINT_TYPE)m_Data.Info.Id );

                if ( Point != null )
                {
                    m_Icon.SetPoint(Point);
                }
            }
            break;
        }
    }

    /// <summary>
    /// Bonus zero means no event: both event labels are hidden and the count goes on the icon, with
    /// the extra-message label shown only when szAddMsg is non-empty. Otherwise the icon count is
    /// cleared and the two event labels show Count and Count times Bonus.
    /// </summary>
    void SetAmount()
    {
        if ( m_Data.Bonus == 0 )
        {
            // The activeSelf checks call SetActive only when the state actually changes.
            if ( m_AmountBeforeEventLabel.gameObject.activeSelf == true )
            {
                m_AmountBeforeEventLabel.gameObject.SetActive( false );
            }

            if ( m_AmountAfterEventLabel.gameObject.activeSelf == true )
            {
                m_AmountAfterEventLabel.gameObject.SetActive( false );
            }
            
            if ( string.IsNullOrEmpty( m_Data.Info.szAddMsg ) == true )
            {
                if ( m_AddStringLabel.gameObject.activeSelf == true )
                {
                    m_AddStringLabel.gameObject.SetActive( false );
                }

                m_Icon.SetCount( (uint)m_Data.Info.Count );
            }
            else
            {
                if ( m_AddStringLabel.gameObject.activeSelf == false )
                {
                    m_AddStringLabel.gameObject.SetActive( true );
                }

                m_Icon.SetCount( (uint)m_Data.Info.Count );

                m_AddStringLabel.text = m_Data.Info.szAddMsg;
            }
        }
        else
        {
            if ( m_AmountBeforeEventLabel.gameObject.activeSelf == false )
            {
                m_AmountBeforeEventLabel.gameObject.SetActive( true );
            }

            if ( m_AmountAfterEventLabel.gameObject.activeSelf == false )
            {
                m_AmountAfterEventLabel.gameObject.SetActive( true );
            }

            // Zero is passed so the amount is carried only by the two event labels.
            m_Icon.SetCount( 0 );

            m_AmountBeforeEventLabel.text = string.Format ( IGlobal.DataMgr.GetInterFaceText(217), m_Data.Info.Count );
            // Bonus is a multiplier, not an addition: Count 100 with Bonus 2 shows 100 in the
            // first label and 200 in the second.
            m_AmountAfterEventLabel.text = string.Format ( IGlobal.DataMgr.GetInterFaceText(217), m_Data.Info.Count * m_Data.Bonus );
        }
    }

    /// <summary>
    /// Looks the definition up again by Id and opens the matching tooltip; points need no lookup
    /// and go straight to CCurrencyManager.
    /// </summary>
    public void OnClick()
    {
        switch ( m_Data.Info.Type )
        {
            case EPROPERTY_TYPE.ITME:
            {
                SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef( m_Data.Info.Id );

                if ( ItemDef != null )
                {
                    Global.ItemMgr.ShowSimpleToolTip(ItemDef);
                }
            }
                break;

            case EPROPERTY_TYPE.BOOTY:
            {
                SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef( m_Data.Info.Id );

                if ( Booty != null )
                {
                    Global.BootyMgr.ShowToolTip ( Booty );
                }
            }            
                break;
                
            case EPROPERTY_TYPE.POINT:
            {
                CCurrencyManager.ShowToolTip ( (EPOINT_TYPE)m_Data.Info.Id );
            }
                break;
        }
    }
}



/// <summary>
/// Shows one entry of an item box message: an icon with its count and a name label, for items,
/// booty, points or coins.
/// </summary>
public class CMsgItemBoxCell : UIReuseScrollViewCell
{
    //! @param 현재 얻는 상품
    public UILabel m_NameLabel;
    
    //! @param 개수 오브젝트(이벤트x)
    public UILabel m_CountLabel;

    //! @param 스프라이트
    public UISprite m_IconPos;
    
    private CIcon2D m_Icon;
    private CMsgItemBoxCellData m_Data = null;

    /// <summary>
    /// The cast result is used without a null check, so the list must supply CMsgItemBoxCellData
    /// here.
    /// </summary>
    public override void UpdateData( IReuseCellData CellData )
    {        
        m_Data = CellData as CMsgItemBoxCellData;
        
        if ( null == m_Icon )
        {
            m_Icon = Global.WindowMgr.CreateIcon2D(m_IconPos.gameObject ).GetComponent<CIcon2D>();

            m_Icon.SetEventParent( gameObject );
            m_Icon.SetMatchingLabel( CBaseIcon.ELABEL.BottomRight, m_CountLabel );

            // Counts use "x{0:n0}", so 1500 shows as x1,500 with the current culture's group
            // separator.
            m_Icon.SetCountStringFormat ( "x{0:n0}" );
        }

        m_Icon.Reset(false);

        switch ( m_Data.Info.Type )
        {
            case EMSGITEMBOX_TYPE.ITEM:
            {
                SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef( m_Data.Info.Id );

                if ( ItemDef != null )
                {
                    m_Icon.SetItem( ItemDef, ( uint )m_Data.Info.Count, true );

                    m_NameLabel.text = IGlobal.DataMgr.GetNameText( ItemDef.Value.NameId );

                    // A sub grade is applied only when ItemMgr reports the item can take one;
                    // RefogeLev is read as an EITEM_SUB_GRADE.
                    if( Global.ItemMgr.IsTrySubGrade(ItemDef) == true )
                    {
                        m_Icon.SetSubGrade((EITEM_SUB_GRADE)m_Data.Info.RefogeLev);
                    }
                }
            }
            break;

            case EMSGITEMBOX_TYPE.BOOTY:
            {
                SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef( m_Data.Info.Id );

                if ( Booty != null )
                {
                    m_Icon.SetBooty( Booty, ( uint )m_Data.Info.Count );

                    m_NameLabel.text = IGlobal.DataMgr.GetNameText( Booty.Value.NameId );
                }
            }            
            break;
            
            case EMSGITEMBOX_TYPE.POINT:
            {
                SPointDEF? Point = IGlobal.DataMgr.GetPointDef( (EPOINT_TYPE)m_Data.Info.Id );

                if ( Point != null )
                {
                    m_Icon.SetPoint( Point, ( uint )m_Data.Info.Count );

                    // Point names come from GetGameText, while item and booty names come from
                    // GetNameText.
                    m_NameLabel.text = IGlobal.DataMgr.GetGameText( Point.Value.NameId );
                }
            }

            break;
            
            // Coins have no definition lookup; they use a fixed back sprite, the raw count and
            // interface text 13 as the name.
            case EMSGITEMBOX_TYPE.COIN:
            {
                m_Icon.SetBackSprite(EICON_SPRITE_ID.ICON_SPRITE_067);
                m_Icon.SetCount((uint)m_Data.Info.Count);
                m_NameLabel.text = IGlobal.DataMgr.GetInterFaceText(13);
            }
            break;
        }
    }

    /// <summary>
    /// Coins have no case here, so clicking a coin entry does nothing.
    /// </summary>
    void OnClick()
    {
        switch ( m_Data.Info.Type )
        {
            case EMSGITEMBOX_TYPE.ITEM:
            {
                SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef( m_Data.Info.Id );

                if (ItemDef != null)
                {
                    Global.ItemMgr.ShowSimpleToolTip(ItemDef);
                }
            }
                break;

            case EMSGITEMBOX_TYPE.BOOTY:
            {
                SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef( m_Data.Info.Id );

                if ( Booty != null )
                {
                    Global.BootyMgr.ShowToolTip ( Booty );
                }
            }            
                break;
                
            case EMSGITEMBOX_TYPE.POINT:
            {
                CCurrencyManager.ShowToolTip ( (EPOINT_TYPE)m_Data.Info.Id );
            }
                break;
        }
    }
}



/// <summary>
/// Shows one notice line; a Top notice with a nonzero delete time gets the remaining seconds
/// appended in parentheses, refreshed every second.
/// </summary>
public class CNoticeListCell : UIReuseScrollViewCell
{
    // ! @param 라벨
    public UILabel m_Label;

    /// <summary>
    /// Its object is active only for Top notices, as set at the end of UpdateData.
    /// </summary>
    public UISprite m_C;

    CNoticeListData m_Data = null;

    /// <summary>
    /// Reused for every label rebuild so no new builder is allocated per tick.
    /// </summary>
    System.Text.StringBuilder SB = new System.Text.StringBuilder();

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CNoticeListData;

        // Stops any countdown left from the notice this cell showed before reuse; the string form
        // matches the StartCoroutine("Co_Update") call below.
        StopCoroutine("Co_Update");

        if(m_Data.m_NoticeAlarm.Value.m_DeleteTime != 0 && m_Data.m_MsgType == CNoticeListData.EType.Top)
        {
            SB.Clear();
            SB.Append( m_Data.m_NoticeMsg );

            // m_DeleteTime is compared with Time.time, so both are seconds on the same clock:
            // delete time 130.4 at time 100.0 gives 30.4, rounded to 30, and the label reads
            // message(30).
            int nTime = Mathf.RoundToInt(m_Data.m_NoticeAlarm.Value.m_DeleteTime - Time.time);
            SB.AppendFormat("({0})", nTime);

			m_Label.text = SB.ToString();

            // Coroutines cannot start on an inactive object, so an inactive cell keeps the first
            // computed number until it is updated again.
            if(gameObject.activeInHierarchy == true)
            {
                StartCoroutine("Co_Update");
            }
                      
        }
        else
        {
            m_Label.text = m_Data.m_NoticeMsg;
        }

        if(m_Data.m_MsgType == CNoticeListData.EType.Top)
        {
            m_C.gameObject.SetActive(true);
        }
        else
        {
            m_C.gameObject.SetActive(false);
        }
            
    }

    /// <summary>
    /// Recomputes the remaining time about once a second and stops when it reaches zero or below,
    /// leaving the last written text, such as (1), on the label.
    /// </summary>
    System.Collections.IEnumerator Co_Update()
    {
        // One WaitForSeconds instance is created and yielded on every pass.
        WaitForSeconds Wait = new WaitForSeconds(1.0f);

        while( true)
        {
            int nTime = Mathf.RoundToInt(m_Data.m_NoticeAlarm.Value.m_DeleteTime - Time.time);

            if(nTime <= 0)
            {
                yield break;
            }

            SB.Clear();
            SB.Append( m_Data.m_NoticeMsg );
            SB.AppendFormat("({0})", nTime);
			m_Label.text = SB.ToString();

            yield return Wait;
        }
    }

    /// <summary>
    /// Hands the notice's alarm data to NoticeMgr to run its associated action.
    /// </summary>
    public void OnClick()
    {
        Global.NoticeMgr.SetFunction(m_Data.m_NoticeAlarm);
    }
}
/// <summary>
/// Shows one NPC communication option. A TALK option shows a line of text and on click sets the
/// NPC's answer and requests friendship. A GIFT option shows the needed gift with a have/need count
/// and a friendship range, and on click checks holdings, opens a number box and sends the gifts.
/// </summary>
public class CNpcCommCell : UIReuseScrollViewCell
{
    public GameObject m_GiftPos;

    public UILabel m_Explain00;

    public UILabel m_Explain01;

    public UILabel m_Explain02;

    CIcon2D m_Icon = null;
    CNpcWindow m_NpcWin = null;
    /// <summary>
    /// Per-step prices for cash gifts; m_iAmountStep is the index of the next step, taken from the
    /// window's CashCount.
    /// </summary>
    List<SNpcFriendshipGiftAmount> m_GiftAmountList;
    ushort m_iAmountStep = 0;
    System.Text.StringBuilder SB = new System.Text.StringBuilder();
    CNpcCommonData m_Data = null;

    /// <summary>
    /// Init must run before UpdateCell, since SetIcon relies on m_Icon, m_GiftAmountList and
    /// m_iAmountStep.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CNpcCommonData;
        Init();
        UpdateCell();
        
    }

    void UpdateCell()
    {
        SetLabel();
        SetIcon();
    }

    void Init()
    {
        // Without an active NPC window, Init returns before creating the icon or refreshing the
        // amount step.
        m_NpcWin = Global.WindowMgr.GetActiveWindow<CNpcWindow>((EWINDOW_ID)EWINDOW_NPC.NPC_WINDOW);

        if (null == m_NpcWin)
        {
            return;
        }

        if ( m_NpcWin.IsActive() == false)
        {
            return;
        }


        if (m_Icon == null)
        {
            // Icon clicks are routed to OnIconClick on this cell by method name.
            m_Icon = Global.WindowMgr.CreateIcon2D(m_GiftPos, this, "OnIconClick").GetComponent<CIcon2D>();
            m_Icon.SetSize(60,60);
            m_Icon.SetEventParent(gameObject);
            m_Icon.m_FontSize = 14;
        }

        if (m_Data.m_CommType == ENPCCOMM_TYPE.GIFT)
        {
            m_GiftAmountList = IGlobal.DataMgr.GetNpcFriendshipGiftAmountList(m_Data.m_GiftData.Value.GiftId);
        }

        // A step past the end of the list is clamped to the last entry: CashCount 5 with three
        // entries gives step 2.
        m_iAmountStep = m_NpcWin.CashCount;

        if (m_GiftAmountList != null && m_iAmountStep >=m_GiftAmountList.Count)
        {
            m_iAmountStep = (ushort)( m_GiftAmountList.Count - 1);
        }
        
    }

    void SetLabel()
    {

        switch (m_Data.m_CommType)
        {
            case ENPCCOMM_TYPE.TALK:
            {
                m_Explain00.gameObject.SetActive(false);
                m_Explain01.gameObject.SetActive(false);

                m_Explain02.gameObject.SetActive(true);
                // The interface text id is 612 plus the talk type value, so a talk type of 2 reads
                // text 614.
                m_Explain02.text = IGlobal.DataMgr.GetInterFaceText(612 + (uint)m_Data.m_TalkType);
            }
            break;

            case ENPCCOMM_TYPE.GIFT:
            {
                m_Explain00.gameObject.SetActive(true);
                m_Explain01.gameObject.SetActive(true);

                m_Explain02.gameObject.SetActive(false);
            }
            break;
        }
    }

    /// <summary>
    /// The icon and its placeholder are shown only for a GIFT whose definition is found; TALK
    /// options and missing definitions hide both. The icon's count text reads have/need.
    /// </summary>
    void SetIcon()
    {
        bool bResult = false;

        if ( m_Data.m_CommType == ENPCCOMM_TYPE.GIFT )
        {
            if (null != m_Data)
            {
                if(m_Data.m_GiftData != null)
                {
                    // Type is read as an EPROPERTY_TYPE here, while SendGift switches on the raw
                    // values, treating 0 as item, 1 as point and 2 as booty.
                    switch ((EPROPERTY_TYPE)m_Data.m_GiftData.Value.Type)
                    {
                        case EPROPERTY_TYPE.ITME:
                            {
                                SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef((ushort)m_Data.m_GiftData.Value.ItemId);

                                if (ItemDef != null)
                                {

                                    uint iCount = Global.ItemMgr.GetItemCount_Inven(ItemDef.Value.Id);

                                    m_Icon.SetItem(ItemDef, 0, true);
                                    SB.Clear();
                                    // Holding 3 of an item that needs 5 shows 3/5.
                                    SB.AppendFormat("{0}/{1}", iCount, m_Data.m_GiftData.Value.Amount);
                                    m_Icon.SetCountText(SB.ToString());

                                    SB.Clear();
                                    SB.AppendFormat("{0}", IGlobal.DataMgr.GetNameText(ItemDef.Value.NameId));
                                    m_Explain00.text = SB.ToString();

                                    SB.Clear();
                                    // Interface text 8000 is formatted with the gift's minimum and
                                    // maximum friendship.
                                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(8000),
                                  m_Data.m_GiftData.Value.MinFriendship, m_Data.m_GiftData.Value.MaxFriendship);
                                    m_Explain01.text = SB.ToString();

                                    bResult = true;
                                }
                            }
                            break;

                        case EPROPERTY_TYPE.POINT:
                            {
                                SPointDEF? Point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_GiftData.Value.ItemId);

                                if (Point != null)
                                {
                                    long iCount = 0;

                                    m_Icon.SetPoint(Point, 0);

                                    // A point gift with ItemId 0 is a cash gift priced by the step
                                    // list, so the need is the current step's amount. The early
                                    // returns skip the visibility block at the end of SetIcon.
                                    if (m_Data.m_GiftData.Value.Type == 1)
                                    {
                                        if (m_Data.m_GiftData.Value.ItemId == 0)
                                        {
                                            m_GiftAmountList = IGlobal.DataMgr.GetNpcFriendshipGiftAmountList(m_Data.m_GiftData.Value.GiftId);

                                            if (m_GiftAmountList == null)
                                            {
                                                return;
                                            }

                                            if (m_GiftAmountList.Count == 0)
                                            {
                                                return;
                                            }

                                            iCount = m_GiftAmountList[m_iAmountStep].Amount;
                                        }
                                        else
                                        {
                                            iCount = m_Data.m_GiftData.Value.Amount;
                                        }
                                    }
                                    else
                                    {
                                        iCount = m_Data.m_GiftData.Value.Amount;
                                    }



                                    SB.Clear();
                                    // The have count is the hero's currency of this point's type.
                                    SB.AppendFormat("{0}/{1}", Global.HERO.Money.GetCurrency((EPOINT_TYPE)Point.Value.Type), iCount);
                                    m_Icon.SetCountText(SB.ToString());

                                    SB.Clear();
                                    SB.AppendFormat("{0}", IGlobal.DataMgr.GetGameText(Point.Value.NameId));
                                    m_Explain00.text = SB.ToString();

                                    SB.Clear();
                                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(8000),
                                      m_Data.m_GiftData.Value.MinFriendship, m_Data.m_GiftData.Value.MaxFriendship);
                                    m_Explain01.text = SB.ToString();

                                    bResult = true;
                                }
                            }
                            break;

                        case EPROPERTY_TYPE.BOOTY:
                            {
                                SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef((ushort)m_Data.m_GiftData.Value.ItemId);

                                if (Booty != null)
                                {
                                    CBooty Booty2 = Global.BootyMgr.GetBooty(Booty.Value.Id);

                                    short iCount = 0;

                                    // The have count stays 0 when the player has no CBooty for
                                    // this id.
                                    if(Booty2 != null )
                                     iCount =(short) Booty2.GetAmount();

                                    m_Icon.SetBooty(Booty, 0);

                                    SB.Clear();
                                    SB.AppendFormat("{0}/{1}", iCount, m_Data.m_GiftData.Value.Amount);
                                    m_Icon.SetCountText(SB.ToString());

                                    SB.Clear();
                                    SB.AppendFormat("{0}", IGlobal.DataMgr.GetNameText(Booty.Value.NameId));
                                    m_Explain00.text = SB.ToString();

                                    SB.Clear();
                                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(8000),
                                        m_Data.m_GiftData.Value.MinFriendship, m_Data.m_GiftData.Value.MaxFriendship);
                                    m_Explain01.text = SB.ToString();

                                    bResult = true;
                                }
                            }
                            break;
                    }
                }
            }
        }


        if(bResult == true)
        {
            m_GiftPos.SetActive(true);
            m_Icon.gameObject.SetActive(true);
        }
        else
        {
            m_Icon.gameObject.SetActive(false);
            m_GiftPos.SetActive(false);
        }
    }

    public void OnIconClick ( CBaseIcon Icon )
    {
        OnBtnClick();
    }

    /// <summary>
    /// Friendship info is looked up by the NPC script id. A GIFT runs only while the window is
    /// active and no friendship change is playing, and sets the answer before SendGift. A TALK
    /// picks the answer line by talk type.
    /// </summary>
    public void OnBtnClick()
    {
        uint uiTalkID = 0;
        SNpcFriendshipInfo? FriendshipInfo = IGlobal.DataMgr.GetNpcFriendshipInfo(m_Data.m_NpcScriptId);


        switch (m_Data.m_CommType)
        {
            case ENPCCOMM_TYPE.GIFT:
                {
                    if (m_NpcWin.IsActive() && m_NpcWin.IsFriendshipChangePlay() == false)
                    {
                        if (null != m_Data)
                        {
                            if( m_Data.m_GiftData != null)
                            {

                                // The answer line is set only when friendship info exists, as in
                                // the TALK branch.
                                if (FriendshipInfo != null)
                                {
                                    m_NpcWin.SetCommAnser(FriendshipInfo.Value.GiftTalkId);
                                }
                                SendGift();
                            }
                        }                        
                    }
                }
                break;

            case ENPCCOMM_TYPE.TALK:
                {
                    if (m_NpcWin.IsActive())
                    {
                        if (FriendshipInfo != null)
                        {
                            switch (m_Data.m_TalkType)
                            {
                                case ENPC_COMM_TALKTYPE.JOKE:
                                    uiTalkID = FriendshipInfo.Value.JokeId;
                                    break;

                                case ENPC_COMM_TALKTYPE.LISTEN:
                                    uiTalkID = FriendshipInfo.Value.ListenId;
                                    break;

                                case ENPC_COMM_TALKTYPE.SALUTATION:
                                    uiTalkID = FriendshipInfo.Value.SalutationId;
                                    break;
                            }

                            // An unmatched talk type leaves the id at 0.
                            m_NpcWin.SetCommAnser(uiTalkID);
                        }
                    }

                    // The friendship request is sent even when the window is inactive or
                    // friendship info is missing.
                    Global.NetworkMgr.ReqNpcFriendship(m_Data.m_NpcId);
                }
                break;
        }


    }

    /// <summary>
    /// Works out what the player holds, the cost of one gift, the greatest count affordable and a
    /// display name. If one gift is affordable it opens a number box titled with text 612;
    /// otherwise it shows text 372 with the name and the shortfall.
    /// </summary>
    void SendGift()
    {
        if (m_Data.m_CommType != ENPCCOMM_TYPE.GIFT)
        {
            return;
        }

        // This local takes the field's name inside SendGift and is fetched again from WindowMgr.
        CNpcWindow m_NpcWin = Global.WindowMgr.GetActiveWindow<CNpcWindow>((EWINDOW_ID)EWINDOW_NPC.NPC_WINDOW);

        if (null == m_NpcWin)
        {
            return;
        }


        ushort iMaxCount = 0;
        //인벤 가지고 있는 게임 포인트
        long lHaveAmount = 0;
        //필요한 게임포인트
        long lTotalAmount = 0;
        // 이름
        uint uiMsgNameID = 0;

        NumberBoxGetPrice Event = null;

        //캐쉬 갯수 캐쉬 가격
        if (m_Data.m_GiftData.Value.Type == 1)
        {
            if (m_Data.m_GiftData.Value.ItemId == 0)
            {
                if (m_GiftAmountList == null)
                {
                    return;
                }

                if (m_GiftAmountList.Count == 0)
                {
                    return;
                }

                SNpcFriendshipGiftAmount? AmountInfo = m_GiftAmountList[m_iAmountStep];

                if (AmountInfo == null)
                {
                    return;
                }

                lHaveAmount = Global.HERO.Money.GetCurrency(EPOINT_TYPE.CASH);
                lTotalAmount = AmountInfo.Value.Amount;
                uiMsgNameID = IGlobal.DataMgr.GetPointDef(EPOINT_TYPE.CASH).Value.NameId;

                Event = new NumberBoxGetPrice(CalcCashPrice);


                iMaxCount = CalcCashMaxAmount();
            }
            else
            {
                SPointDEF? Point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_GiftData.Value.ItemId);

                if (Point != null)
                {
                    lHaveAmount = Global.HERO.Money.GetCurrency((EPOINT_TYPE)m_Data.m_GiftData.Value.ItemId);
                    uiMsgNameID = Point.Value.NameId;
                }
                lTotalAmount = m_Data.m_GiftData.Value.Amount;
                // For other point gifts the cap is have divided by price: 250 held at 100 each
                // gives 2.
                iMaxCount = (ushort)(lHaveAmount / lTotalAmount);
            }
        }
        else
        {
            switch (m_Data.m_GiftData.Value.Type)
            {

                case 1:
                    {
                        SPointDEF? Point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_Data.m_GiftData.Value.ItemId);

                        if (Point != null)
                        {
                            lHaveAmount      = Global.HERO.Money.GetCurrency(    (EPOINT_TYPE)m_Data.m_GiftData.Value.ItemId);
                            lTotalAmount     = m_Data.m_GiftData.Value.Amount;
                            uiMsgNameID = Point.Value.NameId;
                        }
                    }
                    break;

                case 0:
                    {
                        SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(     (ushort)  m_Data.m_GiftData.Value.ItemId);

                        if (ItemDef != null)
                        {
                            lHaveAmount =                    Global.ItemMgr.GetItemCount_Inven( m_Data.m_GiftData.Value.ItemId);
                            lTotalAmount     = m_Data.m_GiftData.Value.Amount;
                            uiMsgNameID = ItemDef.Value.NameId;
                        }
                    }
                    break;

                case 2:
                    {
                        SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef(     (ushort) m_Data.m_GiftData.Value.ItemId);

                        if (Booty != null)
                        {
                            lHaveAmount =  Global.BootyMgr.GetBootyCount(   m_Data.m_GiftData.Value.ItemId);
                            lTotalAmount     = m_Data.m_GiftData.Value.Amount;
                            uiMsgNameID = Booty.Value.NameId;
                        }
                    }
                    break;
            }

             // The price is taken from Amount whatever the type; for an unmatched type the have
             // count stays 0.
             lTotalAmount =            m_Data.m_GiftData.Value.Amount;

            // 최대 갯수
             iMaxCount = (ushort) ( lHaveAmount / lTotalAmount );
        }


        int iTotalCount = 0;
        int iErrorCount = 0;

        // 갯수
        if (lHaveAmount >= lTotalAmount)
        {
            Global.WindowMgr.CreateNumberBoxbyPrice(IGlobal.DataMgr.GetInterFaceText(612),
                       (EPROPERTY_TYPE)m_Data.m_GiftData.Value.Type,
                        m_Data.m_GiftData.Value.ItemId,
                  lTotalAmount, iMaxCount, m_NpcWin, (bool bResult, ushort Number, object ReturnObject) =>
                  {
                      if (bResult == true)
                      {
                          // The waiting window stays up while the gifts are sent in paced steps.
                          Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

                          // Each timer callback sends at most one gift request; iTotalCount and
                          // iErrorCount are captured from SendGift, so they persist across calls.
                          bool bSet = m_NpcWin.SetTimer(0.7f, (bool b) =>
                          {
                              bool bEnd = false;

                              if (b == true)
                              {
                                  // While the NPC network lock is held, the call sends nothing and
                                  // counts a miss; the eleventh miss in a row ends the sending.
                                  // Any unlocked call resets the miss count.
                                  if (Global.NetworkMgr.IsNetLock(ENET_LOCK.NPC))
                                     {
                                         iErrorCount++;

                                         if (iErrorCount > 10)
                                         {
                                             bEnd = true;
                                         }
                                     }
                                     else
                                     {
                                         iErrorCount = 0;

                                         Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

                                         Global.NetworkMgr.ReqNpcFriendshipGift( m_Data.m_NpcId, 
                                                                                 m_Data.m_GiftData.Value.Type,
                                                                                 m_Data.m_GiftData.Value.ItemId);

                                         iTotalCount++;

                                         // One request sends one gift, so a chosen count of 3 ends
                                         // after three unlocked calls.
                                         if (iTotalCount >= Number)
                                         {
                                             bEnd = true;
                                         }
                                     }
                              }

                              // Ending hides the waiting window and clears the window's timer.
                              if (bEnd == true)
                              {
                                  Global.WindowMgr.WaitingWindow.Stop(0);
                                  m_NpcWin.ResetTimer(false);
                              }

                          });

                          // If the timer could not be set, no request is sent and the waiting
                          // window is closed at once.
                          if (bSet == false)
                          {
                              Global.WindowMgr.WaitingWindow.Stop(0);
                          }
                      }
                  }, Event);

        }
        else
        {
            SB.Clear();

            // The shortfall is cost minus holdings: needing 100 while holding 40 shows 60.
            SB.AppendFormat( IGlobal.DataMgr.GetInterFaceText(372),
            IGlobal.DataMgr.GetNameText(uiMsgNameID), lTotalAmount - lHaveAmount);

            Global.WindowMgr.CreateMsgBox(SB.ToString(), EMSG_BOX_STYLE.OK, m_NpcWin);
        }
    }

    /// <summary>
    /// Counts how many gifts in a row, starting at the current step, the hero's cash can cover as a
    /// running total; steps past the end repeat the last price. With prices 10, 20, 30 from step 0
    /// and 65 cash, the totals are 10, 30 and 60, which all fit, then 90 does not, so the result is
    /// 3. Gifts that are not stepped cash gifts return 0.
    /// </summary>
    ushort CalcCashMaxAmount()
    {
        if (m_Data.m_GiftData.Value.Type != 1)
        {
            return 0;
        }

        if (m_Data.m_GiftData.Value.ItemId != 0)
        {
            return 0;
        }

        ushort iMaxCount = 0;

        if (m_GiftAmountList != null)
        {
            if (0 < m_GiftAmountList.Count)
            {
                ushort iTmp = m_iAmountStep;
                long iTotalAmount = 0;


                while (true)
                {

                    iTotalAmount = iTotalAmount + m_GiftAmountList[iTmp].Amount;


                    if (iTotalAmount <= Global.HERO.Money.GetCurrency(EPOINT_TYPE.CASH))
                    {
                        iMaxCount++;
                    }
                    else
                    {
                        break;
                    }


                    if (iTmp < m_GiftAmountList.Count - 1)
                    {
                        iTmp++;
                    }

                }
            }
        }

        return iMaxCount;
    }

    /// <summary>
    /// Sums the price of Cnt gifts from the current step, using the same stepping as
    /// CalcCashMaxAmount. From step 1 in prices 10, 20, 30, Cnt 2 gives 20+30=50 and Cnt 4 gives
    /// 20+30+30+30=110. Gifts that are not stepped cash gifts price at 0.
    /// </summary>
    void CalcCashPrice(ushort Cnt, ref long Price)
    {
        Price = 0;

        if (m_Data.m_GiftData.Value.Type != 1)
        {
            return;
        }

        if (m_Data.m_GiftData.Value.ItemId != 0)
        {
            return;
        }

        if (m_GiftAmountList != null)
        {
            if (0 < m_GiftAmountList.Count)
            {
                ushort iTmp = m_iAmountStep;

                for (ushort i = 0; i < Cnt; i++)
                {
                    Price = Price + m_GiftAmountList[iTmp].Amount;

                    if (iTmp < m_GiftAmountList.Count - 1)
                    {
                        iTmp++;
                    }
                }
            }
        }
    }
}
/// <summary>
/// Shows one quest name in the NPC window's list and passes the quest definition to that window
/// when clicked.
/// </summary>
public class CNpcQuestCell : UIReuseScrollViewCell
{
    // ! @param 라벨
    public UILabel m_Label;


    CNcpQuestCellData m_CellData;

    public override void UpdateData(IReuseCellData CellData)
    {

        m_CellData = CellData as CNcpQuestCellData;

        if( m_CellData == null)
        {
            return;
        }

        // The label reads the text list entry for the quest definition's name id.
        m_Label.text = IGlobal.DataMgr.GetGameTextList( m_CellData.m_Def.NameId).Value.Text;

    }

    /// <summary>
    /// Does nothing when no NPC window is active; otherwise the window handles the selected quest
    /// definition.
    /// </summary>
    public void OnBtnClick()
    {
        CNpcWindow NpcWin = Global.WindowMgr.GetActiveWindow<CNpcWindow>((EWINDOW_ID)EWINDOW_NPC.NPC_WINDOW);

        if (NpcWin != null)
        {
            NpcWin.OnCellClick(m_CellData.m_Def);
        }
    }
}
