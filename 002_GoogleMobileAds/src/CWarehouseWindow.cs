using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The warehouse opened at an NPC beside the inventory: one grid cell per warehouse slot, the
/// stored items first, then the free slots up to the warehouse size and locked slots after it.
/// Clicking a stored item selects it and shows its tool tip with the take-out button.
/// </summary>
public class CWarehouseWindow : CWindow
{
    public UIReuseGrid m_Grid;

    public UILabel m_PageText;

    /// <summary>
    /// Cells shown in all: slots past the warehouse size show as locked (expandable).
    /// </summary>
    public int m_SlotCount = 150;

    /// <summary>
    /// The NPC whose warehouse is open; item moves are sent with it.
    /// </summary>
    public uint NpcId;

    private CItemIcon2D m_SelectItemIcon = null;
    private long m_SelectItemIDX = 0;

    protected override void InitWindow()
    {
        m_Grid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
            UIReset();
        else
            ClearSelect();
    }

    /// <summary>
    /// Rebuilds the slots from the warehouse items that the item manager holds.
    /// </summary>
    public void UIReset()
    {
        ClearSelect();

        List<CItem> Items = new List<CItem>(Global.ItemMgr.GetWarehouseItem().Values);
        Items.RemoveAll(Item => Item == null);
        Items.Sort((A, B) => A.m_SlotPos.CompareTo(B.m_SlotPos));

        int MaxSize = Global.ItemMgr.WarehouseMaxSize;
        int Count = Mathf.Max(m_SlotCount, Mathf.Max(MaxSize, Items.Count));

        m_Grid.ClearItem(false);
        for (int i = 0; i < Count; ++i)
        {
            CWarehouseSlotData Data = new CWarehouseSlotData();
            Data.Index = i;
            Data.m_Win = this;
            Data.m_Item = i < Items.Count ? Items[i] : null;
            Data.m_SlotType = i < MaxSize || Data.m_Item != null ? CWarehouseSlotData.ESlotType.Enable : CWarehouseSlotData.ESlotType.Lock;
            m_Grid.AddItem(Data, false);
        }
        m_Grid.UpdateAllCellData();

        if (m_PageText != null)
            m_PageText.text = Items.Count.ToString() + " / " + MaxSize.ToString();
    }

    public void SetSelectItemIcon(CItemIcon2D Icon)
    {
        m_SelectItemIcon = Icon;
    }

    public bool IsSelectItemIcon(long IDX)
    {
        return m_SelectItemIDX != 0 && m_SelectItemIDX == IDX;
    }

    /// <summary>
    /// Selects the clicked item (only one at a time) and shows its take-out tool tip.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        ClearSelect();

        m_SelectItemIcon = Icon as CItemIcon2D;
        if (m_SelectItemIcon == null || m_SelectItemIcon.m_Item == null)
            return;

        m_SelectItemIcon.SetSelect(true);
        m_SelectItemIDX = m_SelectItemIcon.m_Item.m_IDX;
        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.SELL);
    }

    private void ClearSelect()
    {
        if (m_SelectItemIcon != null)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }
        m_SelectItemIDX = 0;
    }
}
