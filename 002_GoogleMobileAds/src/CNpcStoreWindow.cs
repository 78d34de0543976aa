/*
 * An NPC store window with a buy tab, whose scroll grid holds shop cells, and a sell tab, whose
 * fixed row of icon slots holds items queued for sale. Each queued item is locked and its price
 * times count is added to a running gold total shown on a label; clicking its icon removes it and
 * subtracts that amount. The sell button opens a yes/no box, and on yes SellItem sends every
 * queued item in one request and then unlocks and clears them. The tabs also switch the inventory
 * window between BUY and SELL mode. isOpenPopup tracks whether the window is on the display stack,
 * so each push is matched by a single pop.
 */
using UnityEngine;

public class CNpcStoreWindow : CWindow, IMark
{
    public bool IsTex { get { return m_bTex; } }

    public GameObject m_Scroll = null;

    public GameObject m_Icons = null;

    public UIReuseGrid m_ScrollGrid = null;

    public GameObject[] m_StoreIconPos = null;

    private CItemIcon2D[] m_ItemIcon = null;

    public GameObject m_SellButton = null;

    public GameObject m_SellCanselButton = null;

    private ushort m_SellItemCount = 0;

    public UIToggle[] m_Toggle = null;

    public UILabel m_SellLabel = null;

    public UILabel m_BackLabel = null;

    public UILabel m_TaxLabel = null;

    private long m_SellGold = 0;

    private ENPCSTORE_TYPE m_eStoreType = ENPCSTORE_TYPE.CASH;

    private bool m_bTex = false;

    private ushort m_TaxRate = 0;

    /// <summary>
    /// Number of sell slots. InitWindow reads m_StoreIconPos at indexes 0 to 15, so that array
    /// needs at least this many entries.
    /// </summary>
    private int m_IconCount = 16;

    /// <summary>
    /// Set when the window is pushed with AddDisplayPopup and cleared when it is popped, so
    /// repeated activate or deactivate calls do not push or pop twice.
    /// </summary>
    private bool isOpenPopup = false;

    public ushort TaxRate { get { return m_TaxRate; } }

    protected override void InitWindow()
    {
        // The icons must exist before Clear below, because Clear unbinds and hides every entry of
        // m_ItemIcon.
        m_ItemIcon = new CItemIcon2D[m_IconCount];

        m_ScrollGrid.InitData(null);
        for (int i = 0; i < m_IconCount; ++i)
        {
            m_ItemIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_StoreIconPos[i], this).GetComponent<CItemIcon2D>();
            m_ItemIcon[i].gameObject.SetActive(false);
            m_ItemIcon[i].m_IconLockUse = false;
        }

        Clear();

        for (int i = 0; i < m_Toggle.Length; ++i)
        {
            m_Toggle[i].value = false;
        }

        if (m_TaxLabel.gameObject.activeSelf)
        {
            m_TaxLabel.gameObject.SetActive(false);
        }
    }

    protected override void Start()
    {
        base.Start();

        m_ScrollGrid.UpdateAllCellData();
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);

        if (bActive)
        {
            if (!isOpenPopup)
            {
                isOpenPopup = true;
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.NpcStoreWindow, this);
            }
        }
        else
        {
            if (isOpenPopup)
            {
                isOpenPopup = false;
                Global.WindowMgr.PopDisplayStack(false);
            }
        }
    }

    public override bool AndroidBackBtn()
    {
        // Only the flag is cleared here; no pop is made. The back action goes to the hero menu's
        // OnBack, and returning true reports the press as handled.
        isOpenPopup = false;
        CHeroMenuWindow window = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if(window != null)
        {
            window.OnBack();
        }
        return true;
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if(bActive)
        {
            SetBuyTap();
            // Resets the tabs so only toggle 0 is on, matching the buy tab opened above.
            m_Toggle[1].value = false;
            m_Toggle[0].value = true;
        }
        else
        {
            // Closing the window unlocks every queued sell item before the slots are cleared, so
            // no inventory item stays locked.
            RemoveBuyItemAll();
            RemoveSellItemAll();

            Clear();

            if (isOpenPopup)
            {
                isOpenPopup = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.NpcStoreWindow);
            }
        }
    }

    private void Clear()
    {
        m_Scroll.SetActive(false);
        m_Icons.SetActive(false);

        for (int i = 0; i < m_IconCount; ++i)
        {
            m_ItemIcon[i].UnBindItem(true);
            m_ItemIcon[i].gameObject.SetActive(false);
        }

        m_SellButton.SetActive(false);
        m_SellCanselButton.SetActive(false);

        // Store type goes back to CASH on every Clear, including the one inside SetBuyTap.
        // SetNpcStoreType must therefore be called after activation for AddBuyItem to tag cells
        // with GOLD.
        m_eStoreType = ENPCSTORE_TYPE.CASH;
    }

    // Grid Reset
    public void GridClear()
    {
        m_ScrollGrid.ClearItem(true);

        SetBuyTap();
    }

    public void SetNpcStoreType(ENPCSTORE_TYPE eType)
    {
        m_eStoreType = eType;

        // The second toggle is shown for CASH and hidden for GOLD. Any other type leaves it as it
        // is, and arrays shorter than two are skipped.
        if (2 <= m_Toggle.Length)
        {
            switch(m_eStoreType)
            {
                case ENPCSTORE_TYPE.CASH:
                    {
                        m_Toggle[1].gameObject.SetActive(true);
                    }
                    break;
                case ENPCSTORE_TYPE.GOLD:
                    {
                        m_Toggle[1].gameObject.SetActive(false);
                    }
                    break;
            };
        }
    }

    private void SetBuyTap()
    {
        Clear();

        CInventoryWindow window = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (window != null)
        {
            window.SetMode(EINVENTORY_MODE.BUY);
        }

        m_Scroll.SetActive(true);
        m_BackLabel.text = IGlobal.DataMgr.GetInterFaceText(233);
    }

    private void SetSellTap()
    {
        Clear();

        CInventoryWindow window = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if (window != null )
        {
            window.SetMode(EINVENTORY_MODE.SELL);
        }

        m_Icons.SetActive(true);
        m_SellButton.SetActive(true);
        m_SellCanselButton.SetActive(true);

        m_SellGold = 0;
        m_SellLabel.text = "0";
        m_BackLabel.text = IGlobal.DataMgr.GetInterFaceText(234);
    }

    public void SetBuyInfo( bool bTex )
    {
        m_bTex = bTex;
        // The rate is only refreshed when bTex is true. A rate of 0 leaves the tax label in its
        // current state.
        if(true == m_bTex)
        {
            m_TaxRate = Global.InDungeonMgr.SiegeWar.GetTaxRate(Global.InDungeonMgr.SiegeWar.SiegeWarIndunId);
            if( 0 != m_TaxRate )
            {
                // Interface text 1027 is a format string; with a rate of 5, the 5 fills its {0}
                // placeholder.
                m_TaxLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1027), m_TaxRate);

                if (!m_TaxLabel.gameObject.activeSelf)
                {
                    m_TaxLabel.gameObject.SetActive(true);
                }
            }
        }
    }

    public void AddBuyItem(uint NpcId, PacketDataDef.SHOPITEM_INFO Info, ushort FuncId )
    {
        CStoreCellData CellData = new CStoreCellData();

        CellData.m_NpcId = NpcId;
        CellData.Index = Info.Pos;
        CellData.m_ShopInfo = Info;
        CellData.m_FuncId = FuncId;
        CellData.m_eType = m_eStoreType;

        m_ScrollGrid.AddItem(CellData, false);
    }

    public void AddBuyGuildItem(PacketDataDef.GUILDSHOPITEM_INFO Info )
    {
        CStoreCellData CellData = new CStoreCellData();

        CellData.m_NpcId = 0;
        CellData.Index = Info.Pos;
        CellData.m_ShopInfo = Info;
        CellData.m_FuncId = 0;
        CellData.m_eType = m_eStoreType;

        m_ScrollGrid.AddItem(CellData, false);
    }

    public void UpdateGridCellData()
    {
        // Re-reads the siege tax rate the same way SetBuyInfo does, then refreshes every cell in
        // the grid.
        CloseBox();
        if(true == m_bTex)
        {
            m_TaxRate = Global.InDungeonMgr.SiegeWar.GetTaxRate(Global.InDungeonMgr.SiegeWar.SiegeWarIndunId);
            if(0 != m_TaxRate )
            {
                m_TaxLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1027), m_TaxRate);

                if (!m_TaxLabel.gameObject.activeSelf)
                {
                    m_TaxLabel.gameObject.SetActive(true);
                }
            }
        }
        m_ScrollGrid.UpdateAllCellData();
    }

    public void RemoveBuyItemAll()
    {
        // Also resets the sell count, although the sell slots themselves are left untouched here.
        m_SellItemCount = 0;

        m_ScrollGrid.ClearItem(false);
    }

    public void AddSellItem( CItem Item )
    {
        // Uses the first empty slot. When all slots are full, the item is neither locked nor
        // added.
        for (int i = 0; i < m_IconCount; ++i)
        {
            if (null == m_ItemIcon[i].m_Item)
            {
                Item.SetLock(true, true);
                m_ItemIcon[i].BindItem(Item, true);
                ++m_SellItemCount;

                // For example, a price of 100 with a count of 3 adds 300. The "{0:n0}" format adds
                // group separators with no decimals, so a total of 1300 shows as 1,300.
                m_SellGold += (Item.ItemDef.Value.Price * Item.GetItemCount() );
                m_SellLabel.text = string.Format("{0:n0}", m_SellGold);
                return;
            }
        }
    }

    public void RemoveSellItemAll()
    {
        for (int i = 0; i < m_IconCount; ++i)
        {
            if( null != m_ItemIcon[i].m_Item )
            {
                // Only bound slots have an item to unlock; every slot is still unbound and hidden
                // below.
                m_ItemIcon[i].m_Item.SetLock(false, true);
            }

            m_ItemIcon[i].UnBindItem(true);
            m_ItemIcon[i].gameObject.SetActive(false);
        }

        m_SellItemCount = 0;
        m_SellGold = 0;
        m_SellLabel.text = "0";
    }

    public void OnTabBuy()
    {
        RemoveSellItemAll();

        SetBuyTap();
    }

    public void OnTabSell()
    {
        RemoveSellItemAll();

        SetSellTap();
    }

    public void OnBtnSell()
    {
        if (0 < m_SellItemCount)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(131), EMSG_BOX_STYLE.YES_NO, this, SellItem);
        }
    }

    public void OnBtnSellCansel()
    {
        RemoveSellItemAll();
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        CItemIcon2D itemIcon = Icon as CItemIcon2D;

        if( null != itemIcon.m_Item)
        {
            // The same price times count that AddSellItem added is taken off, and the total is
            // clamped at 0.
            m_SellGold -= (itemIcon.m_Item.ItemDef.Value.Price * itemIcon.m_Item.GetItemCount() ); ;

            if(m_SellGold < 0 )
            {
                m_SellGold = 0;
            }

            // The count never goes below zero, even if it was reset while icons were still bound.
            if (0 < m_SellItemCount)
            {
                --m_SellItemCount;
            }

            itemIcon.m_Item.SetLock(false, true);
        }
        m_SellLabel.text = string.Format("{0:n0}", m_SellGold);

        // Unbinds the slot whether or not it held an item.
        itemIcon.UnBindItem(true);
    }

    public void SellItem(bool bResult)
    {
        if (false == bResult) return;
        // Returns on a declined box or a locked network, leaving the queued items bound and
        // locked.
        if (Global.NetworkMgr.IsNetLock()) return;

        // The array is sized by m_SellItemCount and filled in slot order. A slot whose item has
        // ItemDefID 0 is skipped, which leaves default entries at the end of the array.
        PacketDataDef.SELLITEM_INFO[] SellItem = new PacketDataDef.SELLITEM_INFO[m_SellItemCount];

        ushort Count = 0;
        for (int i = 0; i < m_IconCount; ++i)
        {
            if (null != m_ItemIcon[i].m_Item && 0 != m_ItemIcon[i].m_Item.m_ItemDefID)
            {
                SellItem[Count].ItemId = m_ItemIcon[i].m_Item.m_ItemDefID;
                SellItem[Count++].Pos = m_ItemIcon[i].m_Item.m_SlotPos;
            }
        }
        // Local slots are unlocked and cleared straight after the request is sent, without waiting
        // for a reply.
        Global.NetworkMgr.ReqSellItem(SellItem);

        RemoveSellItemAll();
    }

    /// <summary>
    /// IMark
    /// </summary>
    public void MarkCollect()
    {
        // Marks the icon texture of each item bound in a sell slot; empty slots are skipped.
        for (int i = 0; i < m_IconCount; ++i)
        {
            if (null != m_ItemIcon[i].m_Item)
            {
                IGlobal.AssetBundleMgr.MarkTexture(m_ItemIcon[i].m_Item.ItemDef.Value.IconId);
            }
        }
    }
}
