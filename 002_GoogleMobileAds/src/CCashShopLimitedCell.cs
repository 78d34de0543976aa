/*
 * Shows one limited-time cash-shop product in a reused scroll-list cell, with its icon, price,
 * sold-out state and a countdown to expiry, and starts its purchase. UpdateData takes the cell
 * data and runs SetIconImage, SetPrice, SetUIImageState and SetTimeState in that order.
 * SetTimeState starts a one-second countdown coroutine while the item's ValidTime is not negative.
 * When the countdown reaches zero, the coroutine sets ValidTime to -1 and reruns the same four
 * steps, which moves the cell into its expired state. OnBuyBtnClick opens a confirmation box and,
 * on confirm, sends either a payment-payload request (USD) or a buy request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class CCashShopLimitedCell : UIReuseScrollViewCell
{
    public GameObject m_SalesCompleteSprite;
    public UISprite m_Back; 
    public UI2DSprite m_IconSprite; 
    public UI2DSprite m_PriceSprite; 
    public UILabel m_LifeTimeLabel;
    public UILabel m_BuyCountLabel;
    public UILabel m_NameLabel;
    public UILabel m_BuyBtnLabel; 
    public UIButton m_BuyBtn; 

    /// <summary>
    /// Time.time in whole seconds, taken once in Awake; the countdown measures ValidTime from this
    /// point, not from the moment UpdateData runs.
    /// </summary>
    int m_iLifeTime;
    /// <summary>
    /// Set only when SetUIImageState reaches its purchasable branch; the USD purchase path later
    /// passes it to Global.IgawMgr.SetPrice.
    /// </summary>
    float m_fPrice;
    
    CCashShopCellLimitedData m_Data;

    void Awake()
    {
        m_iLifeTime = (int)Time.time;
    }

    public override void UpdateData(IReuseCellData CellData)
    {
        // The cast gives null for any other cell-data type, and the method then returns without
        // touching the UI.
        m_Data = CellData as CCashShopCellLimitedData;

        if( null == m_Data )
        {
            return;
        }

        SCashProduct? XmlProduct = m_Data.m_ProductData;

        if( null == XmlProduct )
        {
            return;
        }

        // Cells are reused for different rows, so a countdown left over from earlier data is
        // stopped first. The string overload stops only coroutines started by name, which is how
        // SetTimeState starts it.
        StopCoroutine( "Coroutine_LifeTime" );

        SetIconImage();

        SetPrice();

        SetUIImageState();

        SetTimeState();
    }

    void SetIconImage()
    {
        // Loads into the icon sprite and uses IconWidth for both width and height, so the icon is
        // always square.
        IGlobal.DataMgr.SetAtlasSprite2D( m_Data.m_ProductData.Value.AtlasId, m_IconSprite, true );
        m_IconSprite.width = (int)m_Data.m_ProductData.Value.IconWidth;
        m_IconSprite.height = (int)m_Data.m_ProductData.Value.IconWidth;

    }
    void SetPrice()
    {
        // Chooses the atlas for the price icon from the price type. A missing booty, item or point
        // definition leaves the sprite unchanged, and any other price type is not handled here.
        switch( (EPROPERTY_TYPE)m_Data.m_ShopItem.PriceType )
        {
            case EPROPERTY_TYPE.BOOTY :
                SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef( (ushort)m_Data.m_ShopItem.PriceId );

                if( Booty != null )
                {
                    IGlobal.DataMgr.SetAtlasSprite2D( Booty.Value.IconId, m_PriceSprite, true );
                }
                break;
            case EPROPERTY_TYPE.ITEM :
                SItemDEF? Item = IGlobal.DataMgr.GetItemDef( (ushort)m_Data.m_ShopItem.PriceId );

                if( Item != null )
                {
                    IGlobal.DataMgr.SetAtlasSprite2D( Item.Value.IconId, m_PriceSprite, true );
                }
                break;
            case EPROPERTY_TYPE.POINT:
                SPointDEF? Point = IGlobal.DataMgr.GetPointDef( (EPOINT_TYPE)m_Data.m_ShopItem.PriceId );

                if( Point != null )
                {
                    IGlobal.DataMgr.SetAtlasSprite2D( Point.Value.IconId, m_PriceSprite, true );
                }
                break;
            case EPROPERTY_TYPE.USD :
                IGlobal.DataMgr.SetAtlasSprite2D( GlobalLocal.CashAtlasID, m_PriceSprite, true );
                break;
        }
    }

    void SetUIImageState()
    {
        // A negative ValidTime marks the item as expired: buying is disabled, the sales-complete
        // sprite is shown, and the button label is left as it is.
        if( 0 > m_Data.m_ShopItem.ValidTime )
        {
            m_BuyBtn.isEnabled = false;
            m_SalesCompleteSprite.gameObject.SetActive( true );
            return;
        }

        // A LimitCount of 0 means there is no purchase cap. Otherwise the item is sold out once
        // Count reaches the cap; for example, LimitCount 3 and Count 3 disable the button.
        if ( m_Data.m_ProductData.Value.LimitCount != 0 )
        {
            if ( m_Data.m_ShopItem.Count >= m_Data.m_ProductData.Value.LimitCount )
            {
                m_SalesCompleteSprite.gameObject.SetActive( true );
                m_BuyBtn.isEnabled = false;

                m_BuyBtnLabel.text = IGlobal.DataMgr.GetInterFaceText( IngameText.ID._CCASH_BUYBTNLABEL01 );

                return;
            }
        }

        m_BuyBtn.isEnabled = true;
        m_SalesCompleteSprite.gameObject.SetActive( false );

        // In the purchasable branch the same type, price and rate produce both the label text and
        // the numeric price kept in m_fPrice.
        m_BuyBtnLabel.text = Global.CashShopMgr.GetPriceStr( (EPROPERTY_TYPE)m_Data.m_ShopItem.PriceType, m_Data.m_ShopItem.Price, m_Data.m_ShopItem.PriceRate );
        m_fPrice = Global.CashShopMgr.GetPrice( (EPROPERTY_TYPE)m_Data.m_ShopItem.PriceType, m_Data.m_ShopItem.Price, m_Data.m_ShopItem.PriceRate );
        return;
    }

    void SetTimeState()
    {
        // The expired case shows a fixed text and returns before StartCoroutine, so an expired
        // item never gets a running countdown.
        if( 0 > m_Data.m_ShopItem.ValidTime  )
        {
            StringBuilder GUIDE_SB = new StringBuilder();
            GUIDE_SB.Clear();

            GUIDE_SB.Append( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._AUCTION_DATE ) );
            GUIDE_SB.Append( " : " );
            GUIDE_SB.Append( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._CASHSHOP_LIMIT02 ) );
            m_LifeTimeLabel.text = GUIDE_SB.ToString();
            return;
        }

        StartCoroutine( "Coroutine_LifeTime" );
    }

    IEnumerator Coroutine_LifeTime()
    {
        WaitForSeconds Wait = new WaitForSeconds( 1.0f );
        StringBuilder SB = new StringBuilder();

        while(true)
        {
            // Remaining seconds = start time + ValidTime - now. For example, with Awake at 10,
            // ValidTime 3600 and Time.time 70, this gives 3540, shown as 59 minutes 0 seconds.
            int LTime = (int)( m_iLifeTime + m_Data.m_ShopItem.ValidTime - Time.time );

            if( LTime <= 0 )
            {
                LTime = 0;
            }

            System.TimeSpan TS = System.TimeSpan.FromSeconds( LTime );
            int Day = TS.Days;
            int Hour = TS.Hours;
            int Minute = TS.Minutes;
            int Sec = TS.Seconds;

            SB.Clear();
            SB.Append( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._AUCTION_DATE ) );
            SB.Append( " : " );
            // Only the largest nonzero unit and the unit below it are shown. For example, 90000
            // seconds is 1 day 1 hour and takes the day branch; 45 seconds takes the seconds-only
            // branch.
            if( Day != 0 )
            {
                SB.AppendFormat( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._TIME_SEC_DAY_TIME_HOUR ), Day, Hour ); 
            }
            else if( Hour != 0 )
            {
                SB.AppendFormat( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._TIME_SEC_TIME_HOUR_MINUTE ), Hour, Minute );
            }
            else if( Minute != 0 )
            { 
                SB.AppendFormat( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._TIME_SEC_MINUTE_SECOND ), Minute, Sec );
            }
            else
            { 
                SB.AppendFormat( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._TIME_SEC ), Sec );
            }

            m_LifeTimeLabel.text = SB.ToString();

            // When time runs out, ValidTime is set to -1 so the refresh calls below take their
            // expired branches. yield break ends this coroutine because SetTimeState no longer
            // restarts it.
            if( LTime == 0 )
            {
                if( m_Data != null )
                {
                    m_Data.m_ShopItem.ValidTime = -1;
                }

                SetIconImage();
                SetPrice();
                SetUIImageState();
                SetTimeState();
                yield break;
            }

            // Reuses one WaitForSeconds instance so no new object is allocated each tick.
            yield return Wait;
        }
    }

    public void OnBuyBtnClick()
    {
        //구매하기 버튼을 눌렀을 경우에는 해당 구매 팝업을 띄운다.

        if( m_Data == null )
        {
            return;
        }

        // The checks below require the cell data, its product definition and an active owning
        // window before a purchase box is opened.
        SCashProduct? XmlProduct = m_Data.m_ProductData;

        if( XmlProduct == null )
        {
            return;
        }

        if( null == m_Data.m_Win )
        {
            return;
        }

        if( false == m_Data.m_Win.IsActive() )
        {
            return;
        }

        //해당상품의 추가 정보를 상품(유물상자)구성품을 불러온다.        
        List<SCashProductitemList> ProductItemList = IGlobal.DataMgr.GetCashProductItemList( m_Data.m_ProductData.Value.Id );

        //구성품에 대한 데이타를 다시만들어 준다.
        List<SMsgCashShopBoxData> ItemList = new List<SMsgCashShopBoxData>();
        // Copies each component of the product into the message-box format, narrowing the id to
        // ushort and starting with an empty add-message.
        for( int i = 0; i < ProductItemList.Count; i++ )
        {
            SMsgCashShopBoxData Data = new SMsgCashShopBoxData();
            Data.Id = (ushort)ProductItemList[ i ].Id;
            Data.Type = (EPROPERTY_TYPE)ProductItemList[ i ].Type;
            Data.Count = ProductItemList[ i ].Amount;
            Data.szAddMsg = string.Empty;

            ItemList.Add( Data );
        }

        bool bPet = false;
        // The pet flag is read as one bit of the product's Attrib mask.
        if( ( m_Data.m_ProductData.Value.Attrib & (uint)EProductAttrib.PET ) != 0 )
        {
            bPet = true;
        }

        // The product id is recorded before the box opens and is reset to 0 if the user cancels.
        Global.CashShopMgr.ReqProductId = m_Data.m_ShopItem.ProductId;

        //캐쉬구매메세지 띄운다.
        Global.WindowMgr.CreateMsgCashShopBox( m_Data.m_Win, m_Data.m_Win.m_eShopCategoryType, (EPROPERTY_TYPE)m_Data.m_ShopItem.PriceType, m_Data.m_ShopItem.PriceId,  m_Data.m_ShopItem.Price, IGlobal.DataMgr.GetInterFaceText( IngameText.ID._CACSHSHOP_TITLE ), m_NameLabel.text, ItemList, bPet, m_Data.m_Win.GetCashItemEvent(),
            ( bool bResult ) => 
        {                    
            if ( true == bResult )
            {   
                //### 입력 잠금.
                Global.WindowMgr.WaitingWindow.Play( true, true );
                    // USD products go through the in-app payment flow, which starts by requesting
                    // a payload with the item's code, product id and price. Every other price type
                    // sends a direct buy request by product id.
                    if (m_Data.m_ShopItem.PriceType == (int)EPROPERTY_TYPE.USD)
                    {
                        //### 입력 잠금.
                        Global.WindowMgr.WaitingWindow.Play(true, true);

                        //검증을 위한 페이로드 요청 Req_PaymentPayload
                        Global.IAPManager.ReqPaymentPayload(m_Data.m_ShopItem.szCode, m_Data.m_ShopItem.ProductId, m_Data.m_ShopItem.Price);

                        //igaw
                        Global.IgawMgr.SetPrice(m_fPrice);
                    }
                    else
                    {
                        //### 입력 잠금.
                        Global.WindowMgr.WaitingWindow.Play( true, true );
                        //캐쉬상품 구매요청 패킷을 보낸다.
                        Global.NetworkMgr.ReqBuyCashItem( m_Data.m_ShopItem.ProductId );
                    }
            }
            else
            {
                Global.CashShopMgr.ReqProductId = 0;
            }
        } );
    }
}
