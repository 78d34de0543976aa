/*
 * A popup for choosing a quantity. One of the creator overloads fills in the icon, the name, the
 * price sprite, the title and the unit price. The player then changes the count with the arrows,
 * the max button or typed input, and each path clamps m_Count against m_MaxCount before SetPrice
 * redraws the total from m_Price and m_BoxStyle. OK, close and the Android back button each call
 * the stored callback, either m_BoxEvent or m_BoxEventBooty depending on the style, and then
 * destroy the window's game object. The creators use m_Icon, which InitWindow builds, so
 * InitWindow must have run before any creator is called.
 */
using UnityEngine;
using System;
/*
    윈도우 ID : 107 ( ++ 하고있으니 ...0부터)
*/
public class CNumberBox : CWindow
{
    public GameObject m_IconBg;                 // Object Attatch
    public UILabel m_TittleBar;                 // Object Text
    public UI2DSprite m_PriceSprite;             // Object Attatch
    public UILabel m_PriceLabel;
    public UILabel m_TotalPrice;              // Object Text
    public UIInput m_CountInput;                // Input
    public UILabel m_ItemName;                  // Object Text
    public UIPanel m_WindowPanel;               // Panel

    /// <summary>
    /// Built in InitWindow. Every creator except CreateNumberBoxbyPrice shows it, and the crafting
    /// overload shows it only when an item is given.
    /// </summary>
    CIcon2D m_Icon;
    /// <summary>
    /// Starts at 1, and only the booty creator resets it. OnBtnLeft can lower it to 0.
    /// </summary>
    ushort  m_Count = 1;                        // 수량
    /// <summary>
    /// Upper bound for typed input and the right arrow. OnBtnMax can lower it further, and the
    /// lower cap stays in place for later clicks.
    /// </summary>
    ushort m_MaxCount;                          // 맥스 수량
    /// <summary>
    /// Unit price. Totals are m_Price times m_Count unless m_GetPriceEvent supplies them.
    /// </summary>
    long m_Price;                               // 가격
    /// <summary>
    /// Decides which callback fires (booty or general) and how SetPrice draws the total.
    /// </summary>
    ENUMBER_BOX_STYLE m_BoxStyle;               // 계산기 타입

    /// <summary>
    /// Also written by SetPriceIcon. When it is non-null, OnBtnMax applies cost and Amount caps;
    /// otherwise it uses a flat 99 cap.
    /// </summary>
    SItemDEF? m_ItemDef;                        // 아이콘 아이템 정보
    /// <summary>
    /// Set only by the item-priced overload. When present, OnBtnMax caps the count by inventory
    /// count instead of by currency.
    /// </summary>
    SItemDEF? m_PriceItem;
    SBootyDEF? m_BootyDef;                      // 보상 아이콘 정보
    SPointDEF? m_PointDef;

    /// <summary>
    /// Passed back unchanged as the third argument of m_BoxEvent.
    /// </summary>
    object m_ReturnObject;                      // Event 질때 넘거줄 오브젝트
    /// <summary>
    /// Set only by the point-priced overload and read by OnBtnMax's currency branch.
    /// </summary>
    EPOINT_TYPE m_PointType;
    NumberBoxEvent m_BoxEvent;
    NumberBoxBootyEvent m_BoxEventBooty;
    /// <summary>
    /// When set, SetPrice in the MIN and SELL styles asks it for the total through a ref parameter
    /// instead of multiplying.
    /// </summary>
    NumberBoxGetPrice m_GetPriceEvent;             // 혼자서 가격을 따로 계산해야할때 넘거줄 함수포인터.

    protected override void InitWindow()
    {
        // The icon is created under m_IconBg, and its click handler is named by the string passed
        // here.
        m_Icon = Global.WindowMgr.CreateIcon2D(m_IconBg.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
    }

    public override bool AndroidBackBtn()
    {
        // Back works as a cancel: the booty callback gets (0, 0) and the general callback gets
        // false with the current count.
        if (m_BoxStyle == ENUMBER_BOX_STYLE.BOX_STYLE_SELL_BOOTY)
        {
            if (m_BoxEventBooty != null)
                m_BoxEventBooty(0, 0);
        }
        else
        {
            if (m_BoxEvent != null)
                m_BoxEvent(false, m_Count, m_ReturnObject);
        }

        // Unlike OnBtnClose, this path decrements the popup count directly and does not call
        // SetActiveWindow before destroying the window.
        Global.WindowMgr.DecPopupCount(this);
        NGUITools.Destroy(this.gameObject);

        return true;
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // Deactivation undoes both steps of activation: it releases the popup count and pops the
        // NumberBox entry from the display stack.
        if (bActive == false)
        {
            Global.WindowMgr.DecPopupCount(this);
			Global.WindowMgr.PopDisplayStack(false,EWINDOW_ID.NumberBox);
        }
        else
        {
            // The panel depth takes the value returned by IncPopupCount, and DecPopupCount is
            // paired with it on deactivation.
            m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);
			Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.NumberBox, this);
        }
    }

    // 일반아이템 판매가격때 쓰임.
    public void CreateNumberBox( EPROPERTY_TYPE eType, ushort Id ,EPROPERTY_TYPE eTPriceType ,ushort PriceId, 
                                 long Price , ushort MaxCount ,object ReturnObject , ENUMBER_BOX_STYLE BoxStyle  ,NumberBoxEvent BoxEvent )
    {
        m_BoxStyle = BoxStyle;
        m_MaxCount = MaxCount;
        m_ReturnObject = ReturnObject;
        m_BoxEvent = BoxEvent;
        m_Price = Price;

        m_ItemName.text = string.Empty;
        m_TotalPrice.text = "0";

        // SetAmountIcon runs first and SetPriceIcon second. Both write the same def fields, so a
        // price of the same property type replaces what SetAmountIcon stored, and OnBtnMax later
        // reads m_ItemDef.
        SetAmountIcon(eType, Id);
        SetPriceIcon(eTPriceType, PriceId);

        // Overwrites the "0" placeholder even if neither definition lookup found anything.
        m_TotalPrice.text = string.Format("{0:n0}", Price);  // 천단위

        // The title comes from the style. BUY also hides the total and the price label, which
        // matches SetPrice returning early for BUY.
        switch (BoxStyle)
        {
            case ENUMBER_BOX_STYLE.BOX_STYLE_MIN:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(110);
                break;
            case ENUMBER_BOX_STYLE.BOX_STYLE_SELL:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(111);
                break;
            case ENUMBER_BOX_STYLE.BOX_STYLE_BUY:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(112);
                m_TotalPrice.gameObject.SetActive(false);
                m_PriceLabel.gameObject.SetActive(false);                
                break;
            default:
                break;
        }
    }

    void SetAmountIcon( EPROPERTY_TYPE eType, ushort Id )
    {
        // For a recognised type, fills the big icon and the name and shows the unit price. Unknown
        // types or failed lookups leave the icon state untouched.
        switch (eType)
        {
            case EPROPERTY_TYPE.PROPERTY_TYPE_BOOTY:
                m_BootyDef = IGlobal.DataMgr.GetBootyDef(Id);
                if( m_BootyDef != null )
                {
                    m_Icon.SetBooty(m_BootyDef, 0);
                    m_Icon.gameObject.SetActive(true);

                    m_ItemName.text = IGlobal.DataMgr.GetNameText(m_BootyDef.Value.NameId);

                    m_TotalPrice.text = string.Format("{0:n0}", m_Price);  // 천단위
                }
                break;
            case EPROPERTY_TYPE.PROPERTY_TYPE_ITEM:
                m_ItemDef = IGlobal.DataMgr.GetItemDef(Id);
                if( m_ItemDef != null )
                {
                    m_Icon.SetItem(m_ItemDef, 0u);
                    m_Icon.gameObject.SetActive(true);

                    m_ItemName.text = IGlobal.DataMgr.GetNameText(m_ItemDef.Value.NameId);

                    m_TotalPrice.text = string.Format("{0:n0}", m_Price);  // 천단위
                }
                break;
            case EPROPERTY_TYPE.PROPERTY_TYPE_POINT:
                // The numeric Id is reinterpreted as an EPOINT_TYPE for point lookups.
                m_PointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)Id);
                if (m_PointDef != null)
                {
                    m_Icon.SetPoint(m_PointDef, 0);
                    m_Icon.gameObject.SetActive(true);

                    m_ItemName.text = IGlobal.DataMgr.GetNameText(m_PointDef.Value.NameId);

                    m_TotalPrice.text = string.Format("{0:n0}", m_Price);  // 천단위
                }
                break;
            default:

                break;
        }
    }

    void SetPriceIcon(EPROPERTY_TYPE eType, ushort Id)
    {
        // Only changes the small price sprite, taking the icon from whichever definition the type
        // selects. A failed lookup leaves the sprite as it was.
        switch (eType)
        {
            case EPROPERTY_TYPE.PROPERTY_TYPE_BOOTY:
                m_BootyDef = IGlobal.DataMgr.GetBootyDef(Id);
                if (m_BootyDef != null)
                {
                    IGlobal.DataMgr.SetAtlasSprite2D(m_BootyDef.Value.IconId, m_PriceSprite,true);
                }
                break;
            case EPROPERTY_TYPE.PROPERTY_TYPE_ITEM:
                m_ItemDef = IGlobal.DataMgr.GetItemDef(Id);
                if (m_ItemDef != null)
                {

                    IGlobal.DataMgr.SetAtlasSprite2D(m_ItemDef.Value.IconId, m_PriceSprite,true);
                }
                break;
            case EPROPERTY_TYPE.PROPERTY_TYPE_POINT:
                m_PointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)Id);
                if (m_PointDef != null)
                {

                    IGlobal.DataMgr.SetAtlasSprite2D(m_PointDef.Value.IconId, m_PriceSprite,true);
                }
                break;
            default:

                break;
        }
    }

    /// <summary>
    /// Used when there is no item to show. The icon and its background are hidden, and the optional
    /// GetPriceEvent takes over total calculation in SetPrice.
    /// </summary>
    public void CreateNumberBoxbyPrice(string StrMsg, EPROPERTY_TYPE PriceType, ushort PriceId,
                                         long Price, ushort MaxCount, NumberBoxEvent BoxEvent, NumberBoxGetPrice GetPriceEvent = null)
    {
        m_Price = Price;
        m_MaxCount = MaxCount;
        m_BoxEvent = BoxEvent;
        m_GetPriceEvent = GetPriceEvent;

        m_TittleBar.text = StrMsg;

        m_Price = Price;

        m_TotalPrice.text = string.Format("{0:n0}", m_Price);

        SetPriceIcon(PriceType,PriceId);

        m_Icon.gameObject.SetActive(false);
        m_ItemName.text = string.Empty;

        m_IconBg.gameObject.SetActive(false);
    }

    /// <summary>
    /// 제조 갯수 선택 - 넘버박스 활성화
    /// </summary>
    public void CreateNumberBox(string StrMsg, SItemDEF? ItemDef, ushort MaxCount, NumberBoxEvent BoxEvent )
    {
        // Crafting-count mode hides all price widgets. m_BoxStyle is not set here.
        m_ItemDef = ItemDef;
        m_MaxCount = MaxCount;
        m_BoxEvent = BoxEvent;

        m_TittleBar.text = StrMsg;

        m_TotalPrice.gameObject.SetActive(false);
        m_PriceLabel.gameObject.SetActive(false);
        m_PriceSprite.gameObject.SetActive(false);

        if (m_ItemDef != null )
        {
            m_Icon.SetItem(m_ItemDef, 0u);
            m_Icon.gameObject.SetActive(true);
            m_ItemName.text = IGlobal.DataMgr.GetNameText(m_ItemDef.Value.NameId);
        }

    }

    // 잼재화
    public void CreateNumberBox(SItemDEF? ItemDef, EPOINT_TYPE Type, long Price, ushort MaxCount, 
                                object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, NumberBoxEvent BoxEvent)
    {
        // Item priced in a point currency. m_PriceItem stays unset, so OnBtnMax compares against
        // the hero's currency of this type.
        m_ItemDef = ItemDef;
        m_BoxStyle = BoxStyle;
        m_MaxCount = MaxCount;
        m_ReturnObject = ReturnObject;
        m_BoxEvent = BoxEvent;
        m_Price = Price;

        m_ItemName.text = string.Empty;
        m_TotalPrice.text = "0";
        m_PointType = Type;

		// The price sprite comes from the point type, not from an item icon.
		IGlobal.DataMgr.SetPointSprite2D(Type, m_PriceSprite);

        if (m_ItemDef != null)
        {
            m_Icon.SetItem(m_ItemDef, 0u);
            m_Icon.gameObject.SetActive(true);

            m_ItemName.text = IGlobal.DataMgr.GetNameText(m_ItemDef.Value.NameId);

            m_TotalPrice.text = string.Format("{0:n0}", m_Price);  // 천단위
        }

        switch (BoxStyle)
        {
            case ENUMBER_BOX_STYLE.BOX_STYLE_MIN:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(110);
                break;
            case ENUMBER_BOX_STYLE.BOX_STYLE_SELL:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(111);
                break;
            case ENUMBER_BOX_STYLE.BOX_STYLE_BUY:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(112);
                m_TotalPrice.gameObject.SetActive(false);
                m_PriceLabel.gameObject.SetActive(false);
                break;
            default:

                break;
        }
    }

    /// <summary>
    /// 아템재화
    /// </summary>
    /// <param name="ItemDef"></param>
    /// <param name="PriceItem"></param>
    /// <param name="Price"></param>
    /// <param name="MaxCount"></param>
    /// <param name="ReturnObject"></param>
    /// <param name="BoxStyle"></param>
    /// <param name="BoxEvent"></param>
    public void CreateNumberBox(SItemDEF? ItemDef, SItemDEF? PriceItem, long Price, ushort MaxCount,
                                object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, NumberBoxEvent BoxEvent)
    {
        m_ItemDef = ItemDef;
        m_BoxStyle = BoxStyle;
        m_MaxCount = MaxCount;
        m_ReturnObject = ReturnObject;
        m_BoxEvent = BoxEvent;
        m_Price = Price;

        m_ItemName.text = string.Empty;
        m_TotalPrice.text = "0";
        m_PriceItem = PriceItem;

        // PriceItem must hold a value, because .Value is read without a check. Storing it in
        // m_PriceItem makes OnBtnMax cap by inventory.
        IGlobal.DataMgr.SetAtlasSprite2D(PriceItem.Value.IconId, m_PriceSprite,true);

        if (m_ItemDef != null)
        {
            m_Icon.SetItem(m_ItemDef, 0u);
            m_Icon.gameObject.SetActive(true);

            m_ItemName.text = IGlobal.DataMgr.GetNameText(m_ItemDef.Value.NameId);

            m_TotalPrice.text = string.Format("{0:n0}", m_Price);  // 천단위
        }

        switch (BoxStyle)
        {
            case ENUMBER_BOX_STYLE.BOX_STYLE_MIN:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(110);
                break;
            case ENUMBER_BOX_STYLE.BOX_STYLE_SELL:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(111);
                break;
            case ENUMBER_BOX_STYLE.BOX_STYLE_BUY:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(112);
                m_TotalPrice.gameObject.SetActive(false);
                m_PriceLabel.gameObject.SetActive(false);
                break;
            default:

                break;
        }
    }

    /// <summary>
    /// 보상아템
    /// </summary>
    /// <param name="ItemDef"></param>
    /// <param name="PriceItem"></param>
    /// <param name="Price"></param>
    /// <param name="MaxCount"></param>
    /// <param name="ReturnObject"></param>
    /// <param name="BoxStyle"></param>
    /// <param name="BoxEvent"></param>
    public void CreateNumberBox(SItemDEF? ItemDef, SBootyDEF? PriceItem, long Price, ushort MaxCount,
                                object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, NumberBoxEvent BoxEvent)
    {
        m_ItemDef = ItemDef;
        m_BoxStyle = BoxStyle;
        m_MaxCount = MaxCount;
        m_ReturnObject = ReturnObject;
        m_BoxEvent = BoxEvent;
        m_Price = Price;

        m_ItemName.text = string.Empty;
        m_TotalPrice.text = "0";
        
        // PriceItem must hold a value. m_PriceItem is not set by this overload, so OnBtnMax takes
        // its currency branch.
        IGlobal.DataMgr.SetAtlasSprite2D(PriceItem.Value.IconId, m_PriceSprite,true);

        if (m_ItemDef != null)
        {
            m_Icon.SetItem(m_ItemDef, 0u);
            m_Icon.gameObject.SetActive(true);

            m_ItemName.text = IGlobal.DataMgr.GetNameText(m_ItemDef.Value.NameId);

            m_TotalPrice.text = string.Format("{0:n0}", m_Price);  // 천단위
        }

        switch (BoxStyle)
        {
            case ENUMBER_BOX_STYLE.BOX_STYLE_MIN:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(110);
                break;
            case ENUMBER_BOX_STYLE.BOX_STYLE_SELL:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(111);
                break;
            case ENUMBER_BOX_STYLE.BOX_STYLE_BUY:
                m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(112);
                m_TotalPrice.gameObject.SetActive(false);
                m_PriceLabel.gameObject.SetActive(false);
                break;
            default:

                break;
        }
    }

    /// <summary>
    /// 보상 수량 창
    /// </summary>
    public void CreateNumberBox(ushort BootyID, NumberBoxBootyEvent BoxEvent)
    {
        // The style is set before the lookup, so a missing booty still leaves the window in booty
        // mode with its widgets unfilled.
        m_BoxStyle = ENUMBER_BOX_STYLE.BOX_STYLE_SELL_BOOTY;

        CBooty bootyClass = Global.BootyMgr.GetBooty(BootyID);
        if (bootyClass == null)
        {
            Debug.LogError("Booty == null");
            return;
        }

        m_Price = bootyClass.Def.Value.Price;
        m_Count = 1;
        // The owned amount becomes the cap. If the amount is over 65535, the cast to ushort keeps
        // only the low 16 bits.
        m_MaxCount = (ushort)bootyClass.GetAmount();

        m_Icon.SetBooty(bootyClass.Def, 0);
        m_Icon.gameObject.SetActive(true);

        m_ItemName.text = IGlobal.DataMgr.GetNameText(bootyClass.Def.Value.NameId);

        // The definition's PriceType value is reinterpreted as a point type to choose the currency
        // sprite.
        IGlobal.DataMgr.SetPointSprite2D((EPOINT_TYPE)bootyClass.Def.Value.PriceType, m_PriceSprite);

        // The price label text comes from the interface text table instead of the prefab text.
        m_PriceLabel.text = IGlobal.DataMgr.GetInterFaceText(109); //판매가격
        m_TotalPrice.text = string.Format("{0:n0}", bootyClass.Def.Value.Price);


        m_TittleBar.text = IGlobal.DataMgr.GetInterFaceText(111);

        m_BoxEventBooty = BoxEvent;
    }

    public void OnCountInputSubmit()
    {
        if (m_CountInput.value.Length > 0)
        {
            // Parsed as a 16-bit signed value and then cast. For example, "5" with a max of 3
            // becomes 3 and is written back. "-1" casts to 65535 and is then clamped to the max.
            // Non-numeric text or values beyond short range make Convert throw.
            m_Count = (ushort)Convert.ToInt16(m_CountInput.value);
            if (m_Count > m_MaxCount)
            {
                m_Count = m_MaxCount;
                m_CountInput.value = m_Count.ToString();
            }
        }
        else
        {
            // On submit, an empty field falls back to 1 and the field shows "1".
            m_Count = 1;
            m_CountInput.value = m_Count.ToString();
        }

        SetPrice();
    }

    /// <summary>
    /// Same clamping as submit, called while the text is being edited.
    /// </summary>
    public void OnCountInputChange()
    {
        if (m_CountInput.value.Length > 0)
        {
            m_Count = (ushort)Convert.ToInt16(m_CountInput.value);
            if (m_Count > m_MaxCount)
            {
                m_Count = m_MaxCount;
                m_CountInput.value = m_Count.ToString();
            }
        }
        else
        {
            // Empty input counts as 1 but leaves the field empty, so typing can continue.
            m_Count = 1;
        }

        SetPrice();
    }

    public void OnBtnClose()
    {
        // The window is deactivated before the callback runs, so OnActive(false) bookkeeping
        // happens first.
        SetActiveWindow(false);

        if (m_BoxStyle == ENUMBER_BOX_STYLE.BOX_STYLE_SELL_BOOTY)
        {
            if (m_BoxEventBooty != null)
                m_BoxEventBooty(0, 0);
        }
        else
        {
            if( m_BoxEvent != null )
                m_BoxEvent(false, m_Count, m_ReturnObject);
        }

        NGUITools.Destroy(this.gameObject);
    }

    public void OnBtnOK()
    {
        SetActiveWindow(false);

        if (m_BoxStyle == ENUMBER_BOX_STYLE.BOX_STYLE_SELL_BOOTY)
        {
            // The booty callback gets the count and the total. For example, 4 at a price of 250
            // gives (4, 1000).
            if (m_BoxEventBooty != null)
                m_BoxEventBooty(m_Count, m_Price * (long)m_Count);
        }
        else
        {
            if( m_BoxEvent != null )
                m_BoxEvent(true, m_Count, m_ReturnObject);
        }
        
        NGUITools.Destroy(this.gameObject);
    }

    public void OnBtnMax()
    {
        // With an item, the cap is the largest count the player can pay for, further limited by
        // the item's Amount. Without an item, the cap is simply 99.
        if (m_ItemDef != null)
        {
            // Example: a price of 100 and a max of 50 give a cost of 5000.
            ulong TotalPrice = (ulong)(m_Price * m_MaxCount);

            if (m_PriceItem != null)
            {
                if (TotalPrice > Global.ItemMgr.GetItemCount_Inven(m_PriceItem.Value.Id))
                {
                    // Continuing the example, with 1200 of the price item in inventory, 1200 / 100
                    // gives a new max of 12.
                    m_MaxCount = (ushort)(Global.ItemMgr.GetItemCount_Inven(m_PriceItem.Value.Id) / (ulong)m_Price);
                }
            }
            else
            {
                if (TotalPrice > (ulong)Global.HERO.Money.GetCurrency(m_PointType))
                {
                    // Same reduction against the hero's balance in m_PointType. For example, a
                    // balance of 750 at a price of 100 gives 7.
                    m_MaxCount = (ushort)(Global.HERO.Money.GetCurrency(m_PointType) / m_Price);
                }
            }

            // Mathf.Min with the item definition's Amount, so the count never exceeds that
            // per-item limit.
            m_MaxCount = (ushort)Mathf.Min(m_MaxCount, m_ItemDef.Value.Amount);
        }
        else
        {
            m_MaxCount = (ushort)Mathf.Min(m_MaxCount, 99);
        }
        
        // Max jumps straight to the cap and updates the input field to match.
        m_Count = m_MaxCount;
        m_CountInput.value = m_Count.ToString();

        SetPrice();
    }

    public void OnBtnLeft()
    {
        // The guard stops it at 0, so the arrow can leave a count of zero, unlike typed input,
        // which falls back to 1 when empty.
        if (m_Count >= 1)
            m_Count--;

        m_CountInput.value = m_Count.ToString();

        SetPrice();
    }

    public void OnBtnRight()
    {
        // Steps only while below the current cap, which OnBtnMax may already have lowered.
        if (m_Count < m_MaxCount)
            m_Count++;

        m_CountInput.value = m_Count.ToString();

        SetPrice();
    }

    public void SetPrice()
    {
        // Recomputes the displayed total from m_Count after every count change. The "n0" format
        // adds group separators for the current culture, for example 4,500.
        switch (m_BoxStyle)
        {
            case ENUMBER_BOX_STYLE.BOX_STYLE_MIN:
            case ENUMBER_BOX_STYLE.BOX_STYLE_SELL:
                long NewPrice = 0;

                if (m_GetPriceEvent != null)
                {
                    // The delegate writes the total into NewPrice. If it leaves NewPrice
                    // untouched, the total shows 0.
                    m_GetPriceEvent(m_Count, ref NewPrice);
                }
                else {
                    // Example: a price of 1500 and a count of 3 give 4500.
                    NewPrice = m_Price * (long)m_Count;
                }

                m_TotalPrice.text = string.Format("{0:n0}", NewPrice);  // 천단위
                
                break;
            case ENUMBER_BOX_STYLE.BOX_STYLE_BUY:
                // BUY keeps the total hidden, so nothing is recalculated.
                return;
            case ENUMBER_BOX_STYLE.BOX_STYLE_SELL_BOOTY:
                // Booty totals always use plain multiplication and ignore m_GetPriceEvent.
                m_TotalPrice.text = string.Format("{0:n0}", m_Price * (long)m_Count);  // 천단위
                break;
            default:
                // Any other style leaves the text unchanged and logs the value.
                Debug.LogError("Out of Range... ENUMBER_BOX_STYLE:" + m_BoxStyle);
                return;
        }
    }


}
