/*
 * Shows one store entry in a reusable scroll list and starts its purchase. UpdateData copies the
 * shop record for a normal NPC store or a guild store into the cell's fields and looks up the item
 * definition. It then fills the icon, name and price widgets, and the price step shows or hides
 * the buttons depending on guild membership and guild level. The click handlers read the same
 * fields: the icon and price show tooltips, and the buy button opens a quantity box whose
 * callback, BuyItem, sends the buy request for the store type.
 */
using UnityEngine;

public class CStoreCell : UIReuseScrollViewCell {

    /// <summary>
    /// Created by Init on first use under m_IconBack, then reused for every later record this cell
    /// shows.
    /// </summary>
    CIcon2D                 m_Icon;
    public UIButton         m_BuyBtn;
    public UISprite         m_IconBack;
    public UILabel          m_CellName;
    public UILabel          m_LimitLabel;
    public UILabel          m_CellPrice;
    public UI2DSprite       m_CellPriceSprite;

    /// <summary>
    /// SetItem and SetGuildItem overwrite these only when the shop record casts to their type. The
    /// price display and the click handlers read them later.
    /// </summary>
    ushort  m_iItemId           = 0;
    ushort	m_iPos              = 0;
    ushort	m_iLev              = 0;
    ushort	m_iPriceType        = 0;
    ushort	m_iPriceId          = 0;
    long	m_iPrice            = 0;

	/// <summary>
	/// Null when the item id has no definition; the display step and every click handler check it
	/// first.
	/// </summary>
	SItemDEF? m_ItemDef = null;
	CStoreCellData m_CellData = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_CellData = CellData as CStoreCellData;

        // Data of any other type is ignored, and the cell keeps its previous content.
        if (m_CellData == null)
            return;

        // Init must run before SetStoreItem, which uses m_Icon.
        Init();

        switch(m_CellData.m_eType)
        {
            case ENPCSTORE_TYPE.ENPCSTORE_TYPE_ITEM:
                SetItem();
                break;
            case ENPCSTORE_TYPE.ENPCSTORE_TYPE_GUILD:
                SetGuildItem();
                break;
        }

		// Both steps run for every store type and depend on the fields set just above.
		SetStoreItem();
        SetPrice();
    }

    void Init()
    {
        if(m_Icon == null)
        {
			m_Icon = Global.WindowMgr.CreateIcon2D(m_IconBack.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();
            m_Icon.SetEventParent(gameObject);
        }
    }

    void SetItem()
    {
		// m_ShopInfo is held as object. Casting it to the nullable struct gives null when it holds
		// another record type, such as a guild shop record.
		PacketDataDef.SHOPITEM_INFO? ShopInfo = m_CellData.m_ShopInfo as PacketDataDef.SHOPITEM_INFO?;

		if (ShopInfo == null)
			return;
		
        m_iItemId       = ShopInfo.Value.ItemId;
        m_iPos          = ShopInfo.Value.Pos;
        m_iLev          = 0;
        m_iPriceType    = ShopInfo.Value.PriceType;
        m_iPriceId      = ShopInfo.Value.PriceId;
        m_iPrice        = ShopInfo.Value.Price;

        CNpcStoreWindow Win = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
		// Tax is added only when the window has tax on with a non-zero rate and both the price
		// type and the price id equal the money point value. TaxRate is a percent: a price of 1000
		// at rate 5 becomes 1000 + floor(1000 × 0.05) = 1050.
		if (Win != null && Win.IsTex && Win.TaxRate != 0 && m_iPriceType == (ushort)EPOINT_TYPE.POINT_TYPE_MONEY && m_iPriceId == (ushort)EPOINT_TYPE.POINT_TYPE_MONEY)
        {
			m_iPrice = m_iPrice + Mathf.FloorToInt(m_iPrice * (Win.TaxRate * 1e-2f));
        }

		m_ItemDef = IGlobal.DataMgr.GetItemDef(m_iItemId);

		if (m_ItemDef == null)
			return;
    }

    void SetGuildItem()
    {
        //길드가입 안할경우
        if (Global.GuildMgr.GuildId == 0) return;

		PacketDataDef.GUILDSHOPITEM_INFO? ShopInfo = m_CellData.m_ShopInfo as PacketDataDef.GUILDSHOPITEM_INFO?;

		if (ShopInfo == null)
			return;

		m_iItemId       = ShopInfo.Value.ItemId;
		m_iPos          = ShopInfo.Value.Pos;
		// Guild items carry a required guild level, which SetPrice compares with the guild's own
		// level; normal store items use 0.
		m_iLev          = ShopInfo.Value.Lev;
		m_iPriceType    = ShopInfo.Value.PriceType;
		m_iPriceId      = ShopInfo.Value.PriceId;
		m_iPrice        = ShopInfo.Value.Price;

		m_ItemDef = IGlobal.DataMgr.GetItemDef(m_iItemId);

		if (m_ItemDef == null)
			return;
    }

    void SetStoreItem()
    {
		// With no definition, the icon and name keep what the cell showed before.
		if (m_ItemDef == null)
			return;
        
		m_Icon.SetItem(m_ItemDef, 0, true);
		m_CellName.text = IGlobal.DataMgr.GetNameText(m_ItemDef.Value.NameId);
    }

    void SetPrice()
    {
        switch(m_CellData.m_eType)
        {
            case ENPCSTORE_TYPE.ENPCSTORE_TYPE_ITEM:
                SetPriceItem();
                break;
            case ENPCSTORE_TYPE.ENPCSTORE_TYPE_GUILD:
                {   
                    //길드 가입 안했을때
                    if(Global.GuildMgr.GuildId == 0)
                    {
                        m_CellPrice.gameObject.SetActive(false);
                        m_CellPriceSprite.gameObject.SetActive(false);
                        m_BuyBtn.gameObject.SetActive(false);
                        m_LimitLabel.gameObject.SetActive(false);
                        break;
                    }

                    //길드 레벨 없으면
                    if(Global.GuildMgr.GuildInfo.Value.Lev < m_iLev)
                    {
                        m_CellPrice.gameObject.SetActive(false);
                        m_CellPriceSprite.gameObject.SetActive(false);
                        m_BuyBtn.gameObject.SetActive(false);
                        m_LimitLabel.gameObject.SetActive(true);

                        // Interface text 942 is a format string whose {0} receives the required
                        // guild level.
                        m_LimitLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(942), m_iLev);
                    }
                    else
                    {
                        SetPriceItem();
                    }
                }
                break;
        }
    }

    void SetPriceItem()
    {
		// A missing item definition hides the price and the buy button, so no purchase can start
		// for this entry.
		if (m_ItemDef == null)
		{
			m_CellPrice.gameObject.SetActive(false);
			m_CellPriceSprite.gameObject.SetActive(false);
			m_BuyBtn.gameObject.SetActive(false);
			return;
		}

		m_CellPrice.gameObject.SetActive(true);
		m_CellPriceSprite.gameObject.SetActive(true);
		m_BuyBtn.gameObject.SetActive(true);
		m_LimitLabel.gameObject.SetActive(false);

		// The price icon comes from an item, a point or a booty definition, depending on the price
		// type. Any other type leaves the sprite unchanged.
		switch ((EPROPERTY_TYPE)m_iPriceType)
		{
			case EPROPERTY_TYPE.PROPERTY_TYPE_ITEM:
                SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_iPriceId);
				if(Def != null)
				{
					IGlobal.DataMgr.SetAtlasSprite2D(Def.Value.IconId, m_CellPriceSprite, true);
				}
				break;
			case EPROPERTY_TYPE.PROPERTY_TYPE_POINT:
				IGlobal.DataMgr.SetPointSprite2D((EPOINT_TYPE)m_iPriceId, m_CellPriceSprite);
				break;
			case EPROPERTY_TYPE.PROPERTY_TYPE_BOOTY:
				SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(m_iPriceId);
				if(BootyDef != null)
				{
					IGlobal.DataMgr.SetAtlasSprite2D(BootyDef.Value.IconId, m_CellPriceSprite, true);
				}
				break;
		}

		// {0:n0} groups thousands with no decimals in the current culture, e.g. 1050 becomes
		// "1,050".
		m_CellPrice.text = string.Format("{0:n0}", m_iPrice);
    }
    
    public void OnIconClick(CBaseIcon Icon)
    {
		if (m_ItemDef == null)
			return;

		Global.ItemMgr.ShowToolTipDef(m_ItemDef, false, 0);
    }
    
    public void OnPriceClick()
    {
		if (m_ItemDef == null)
			return;
		
		// Mirrors the price-type branches of SetPriceItem, so the tooltip matches the icon shown.
		switch ((EPROPERTY_TYPE)m_iPriceType)
		{
			case EPROPERTY_TYPE.PROPERTY_TYPE_ITEM:
				SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_iPriceId);
				if(Def != null)
				{
					Global.ItemMgr.ShowSimpleToolTip(Def, false, 0.0f);
				}
				break;
			case EPROPERTY_TYPE.PROPERTY_TYPE_POINT:
				CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_iPriceId);
				break;
			case EPROPERTY_TYPE.PROPERTY_TYPE_BOOTY:
				SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(m_iPriceId);
				if(BootyDef != null)
				{
					Global.BootyMgr.ShowToolTip(BootyDef);
				}
				break;
		}
	}
    
    public void OnBtnClick()
    {
		if (m_ItemDef == null)
			return;
		
        CNpcStoreWindow Win = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);


        // An item whose definition Amount is 1 is capped by the empty inventory slots; any other
        // Amount is the cap itself. For example, Amount 1 with 7 free slots allows up to 7, and
        // Amount 20 allows 20 whatever the slots.
        ushort MaxPurchasableNumber = (ushort)(m_ItemDef.Value.Amount == 1 ? Global.ItemMgr.EmptySlotCount_Inven() : m_ItemDef.Value.Amount);

        if(MaxPurchasableNumber == 0)
        {
            // Interface text 130 is shown in a one-button box parented to the store window.
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(130), EMSG_BOX_STYLE.ONEBTN, Win, null);
        }
        
		// Each branch passes the price definition that matches the price type, with BuyItem as the
		// callback.
		switch ((EPROPERTY_TYPE)m_iPriceType)
		{
			case EPROPERTY_TYPE.PROPERTY_TYPE_ITEM:
				SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_iPriceId);
				if(Def != null)
				{
					Global.WindowMgr.CreateNumberBox(m_ItemDef, Def, m_iPrice, MaxPurchasableNumber, m_CellData.m_ShopInfo, ENUMBER_BOX_STYLE.ENUMBER_BOX_STYLE_ICON, Win, BuyItem);
				}
				break;
			case EPROPERTY_TYPE.PROPERTY_TYPE_POINT:
				Global.WindowMgr.CreateNumberBox(m_ItemDef.Value, (EPOINT_TYPE)m_iPriceId, m_iPrice, MaxPurchasableNumber, m_CellData.m_ShopInfo, ENUMBER_BOX_STYLE.ENUMBER_BOX_STYLE_ICON, Win, BuyItem);
				break;
			case EPROPERTY_TYPE.PROPERTY_TYPE_BOOTY:
				SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(m_iPriceId);
				if(BootyDef != null)
				{
					Global.WindowMgr.CreateNumberBox(m_ItemDef, BootyDef, m_iPrice, MaxPurchasableNumber, m_CellData.m_ShopInfo, ENUMBER_BOX_STYLE.ENUMBER_BOX_STYLE_ICON, Win, BuyItem);
				}
				break;
		}
    }

    /// <summary>
    /// Called by the quantity box with the user's choice and count. A cancel or an active network
    /// lock sends nothing.
    /// </summary>
    public void BuyItem(bool bResult, ushort Number, object ReturnObject)
    {
        if (!bResult)
            return;

        if(Global.NetworkMgr.IsNetLock())
        {
            return;
        }

        // Normal store requests include the NPC and function ids from the cell data. Guild store
        // requests send only the item, slot position and count.
        switch(m_CellData.m_eType)
        {
            case ENPCSTORE_TYPE.ENPCSTORE_TYPE_ITEM:
                Global.NetworkMgr.ReqBuyItem(m_CellData.m_NpcId, m_iItemId, m_iPos, Number, m_CellData.m_FuncId);
                break;
            case ENPCSTORE_TYPE.ENPCSTORE_TYPE_GUILD:
                Global.NetworkMgr.ReqBuyGuildShopItem(m_iItemId, m_iPos, Number);
                break;
        }
    }
}
