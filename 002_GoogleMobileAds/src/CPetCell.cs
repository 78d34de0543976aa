/*
 * Shows one pet item as an icon in a reusable scroll cell and marks it when it is the parent
 * window's selected pet. Clicking the icon passes the item back to that window.
 */
using UnityEngine;

public class CPetCell : UIReuseScrollViewCell
{   
    private CPetCellData m_Data = null;

    public GameObject m_IconPos;
    CItemIcon2D m_Icon = null;


    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CPetCellData;

        // The icon is created only the first time this cell is filled and is reused on later
        // updates.
        if (m_Icon == null)
        {
            m_Icon = Global.WindowMgr.CreateItemIcon2D(m_IconPos, this).GetComponent<CItemIcon2D>();
            m_Icon.SetEventParent(this.gameObject);
        }

        SetPetItem();
    }

    public void ItemClear()
    {
        if (m_Icon != null)
        {
            m_Icon.SetEquip(false);
            m_Icon.SetSelect(false);
            m_Icon.UnBindItem();
        }
    }

    private void SetPetItem()
    {
        // Clearing first resets the equip and select marks and unbinds any item left from the
        // previous data.
        ItemClear();
        // A row without an item hides its icon instead of showing an empty one.
        if (m_Data.m_PetItem == null)
        {
            GlobalUtill.GameObjectActive(m_Icon.gameObject, false);
            return;
        }

        m_Icon.BindItem(m_Data.m_PetItem);
        m_Data.m_PetItem.AddLinkIcon(m_Icon);
        GlobalUtill.GameObjectActive(m_Icon.gameObject, true);
        // Items are matched by m_IDX, so the highlight follows the selected item even when the row
        // is filled with other data.
        if (m_Data.m_ParentWin != null && m_Data.m_ParentWin.SelectPetItem != null && m_Data.m_PetItem.m_IDX == m_Data.m_ParentWin.SelectPetItem.m_IDX)
        {
            m_Icon.SetSelect(true);
        }
        else
        {
            m_Icon.SetSelect(false);
        }
    }


    public void OnIconClick(CBaseIcon Icon)
    {
        // The parent window decides what selection means; the cell only reports its item.
        m_Data.m_ParentWin.SelectCell(m_Data.m_PetItem, true);
    }

}
