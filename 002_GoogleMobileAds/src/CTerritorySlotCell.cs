/*
 * Pairs a list data holder that wraps one CBooty with a reusable cell showing its icon, amount,
 * name and money price. UpdateData creates the icon once, then fills it from the booty definition
 * looked up by id. Buttons open a tooltip, sell some of the booty through a quantity box that
 * sends a sell request, or open the making screen of the hero menu.
 */
using UnityEngine;


public class CTerritorySlotData : IReuseCellData {
    
    int m_Idx = 0;
    
    public CBooty m_Booty = null;

    public CTerritorySlotData(CBooty booty)
    {
        m_Booty = booty;
    }
    public int Index
    {
        set { m_Idx = value; }
        get { return m_Idx; }
    }
}

public class CTerritorySlotCell : UIReuseScrollViewCell
{    
    
    public GameObject m_ItemIconBG;
    private CIcon2D m_Icon;
    public UILabel m_ItemName;
    public UILabel m_ItemMoney;
    
    public CTerritorySlotData m_Data = null;

    /// <summary>
    /// The cell reports its data's index, so UpdateData must have set m_Data before Index is read.
    /// </summary>
    public override int Index
    {
        get { return m_Data.Index; }
    }

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CTerritorySlotData;
        
        if (m_Icon == null) 
        {
            CBaseIcon icon = Global.WindowMgr.CreateIcon2D(m_ItemIconBG, this, "OnBtnClickIcon").GetComponent<CBaseIcon>();
            m_Icon = icon.GetComponent<CIcon2D>();
        }
        
		SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef(m_Data.m_Booty.Id);

        // With no definition, the icon, name and price keep their previous values.
        if (null == Booty)
        {
            Debug.LogError("Booty == null");
            return;
        }
        
        m_Icon.SetSound(9003, UIABPlaySound.Trigger.OnClick);
        m_Icon.SetBooty(Booty, (uint)m_Data.m_Booty.GetAmount());
        m_ItemName.text = IGlobal.DataMgr.GetNameText(Booty.Value.NameId);
        
        // Only money-priced booty gets a price text. Any other price type logs an error and leaves
        // the label as it was.
        if(Booty.Value.PriceType != (byte)EPOINT_TYPE.POINT_TYPE_MONEY)
        {
            Debug.LogError("PriceType != EPOINT_TYPE.POINT_TYPE_MONEY");
            return;
        }

        m_ItemMoney.text = Booty.Value.Price.ToString();
    }

    public void OnBtnClickIcon(CBaseIcon Icon)
    {
		SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef(m_Data.m_Booty.Id);
		if (Booty != null)
			Global.BootyMgr.ShowToolTip(Booty);
    }

    public void OnBtn_Sell()
    {
        if ( Global.NetworkMgr.IsNetLock(ENET_LOCK.TERRITORY) )
            return;
        
        CTerritoryWindow win = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        // The callback receives the chosen count and total price; a count of 0 sends no request.
        Global.WindowMgr.CreateNumberBox(m_Data.m_Booty.Id,win, (ushort totalCount, long totalPrice) => {
            if(totalCount != 0)
            {
                Global.NetworkMgr.ReqSellBooty(m_Data.m_Booty.Id, totalCount);
            }
        });
    }

    public void OnBtn_MoveMakingWinodw()
    {
		CHeroMenuWindow win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		// Falls back to GetDynamicWindow when the hero menu is not active.
		if (null == win)
			win = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != win)
            win.OnShowMake();
    }
}
