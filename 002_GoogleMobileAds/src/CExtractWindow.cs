/*
 * Holds an item chosen for extraction and shows it in icon slots placed at m_IconPos. SetItem
 * checks the extractible attribute bit and refuses items with options through a message box.
 * SetExtractItem then locks the item and puts it in slot 0. Clicking a filled icon, cancelling,
 * resetting, deactivating or finishing a result unlocks the held items and blanks the icons.
 * OnBtnExtract collects the inventory slot positions of held items and requests extraction of the
 * first. InitWindow must run before the other methods, because it allocates both arrays sized to
 * m_IconPos.
 */
using System.Collections.Generic;
using UnityEngine;

public class CExtractWindow : CWindow
{
    /// <summary>
    /// Marker kept in an icon's Data while it shows no item, so that DelItem ignores clicks on it.
    /// </summary>
    private const ushort INVALID_SLOT_POS = 0xFFFF;
    /// <summary>
    /// Bit mask tested against the definition's Attrib: Attrib 5 (binary 101) passes, Attrib 3
    /// (binary 011) fails.
    /// </summary>
    private const uint ITEM_ATTRIB_EXTRACTIBLE = 4;

    public GameObject[] m_IconPos;
    
    /// <summary>
    /// Parallel to m_ItemIcon: entry i is the item shown by icon i, and each non-null entry has
    /// been locked.
    /// </summary>
    private CItem[] m_Item = null;
    private CIcon2D[] m_ItemIcon = null;

    public CExtractWindow()
    {
    }

    #region MEMBER CALL METHODS

    protected override void InitWindow()
    {
        if (m_ItemIcon == null)
            m_ItemIcon = new CIcon2D[m_IconPos.Length];

        if (m_Item == null)
            m_Item = new CItem[m_IconPos.Length];

        for (int i = 0; i < m_IconPos.Length; i++)
        {
            // Each icon sends its clicks to OnIconClick on this window.
            m_ItemIcon[i] = Global.WindowMgr.CreateIcon2D(m_IconPos[i], this, "OnIconClick").GetComponent<CIcon2D>();
            m_ItemIcon[i].Data = INVALID_SLOT_POS;
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        
        if (!bActive)
            Clear();
    }

    private void Clear()
    {
        if (m_Item != null)
        {
            for (int i = 0; i < m_Item.Length; i++)
            {
                if (m_Item[i] != null)
                {
                    // Unlock before dropping the reference, or the item would stay locked once the
                    // window forgets it.
                    m_Item[i].SetLock(false, true);
                    m_Item[i] = null;
                }
            }
        }
        
        if (m_ItemIcon != null)
        {
            for (int i = 0; i < m_ItemIcon.Length; i++)
            {
                m_ItemIcon[i].Reset(true);
                m_ItemIcon[i].Data = INVALID_SLOT_POS;
            }
        }
    }

    public void SetItem(CItem Item)
    {
        if (Item == null)
            return;

        if (!Item.ItemDef.HasValue)
            return;

        if ((Item.ItemDef.Value.Attrib & ITEM_ATTRIB_EXTRACTIBLE) == 0)
            return;

        // Any option count above zero refuses the item with a message box instead of placing it.
        if (0 < Item.GetOptionCount())
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(2499u), EMSG_BOX_STYLE.OK, this, null);
            return;
        }

        SetExtractItem(Item);
    }

    public void SetExtractItem(CItem Item)
    {
        if (Item == null)
            return;

        if (!Item.ItemDef.HasValue)
            return;

        if ((Item.ItemDef.Value.Attrib & ITEM_ATTRIB_EXTRACTIBLE) == 0)
            return;

        // Stops the same inventory slot from being placed twice, matching on m_SlotPos.
        if (IsSlot(Item.m_SlotPos))
            return;


        // Clearing first releases any earlier item, so one item is held at a time, in slot 0.
        Clear();

        ushort EMPTY_SLOT = 0;

        m_Item[EMPTY_SLOT] = Item;
        Item.SetLock(true, true);

        m_ItemIcon[EMPTY_SLOT].SetItem(Item, 0u);
        // Data now carries slot index 0, so a click on this icon lets DelItem remove the item.
        m_ItemIcon[EMPTY_SLOT].Data = EMPTY_SLOT;
    }

    /// <summary>
    /// IDX comes from an icon's Data; the marker value or an empty slot does nothing.
    /// </summary>
    private void DelItem(ushort IDX)
    {
        if (IDX == INVALID_SLOT_POS)
            return;

        if (m_Item[IDX] == null)
            return;

        m_Item[IDX].SetLock(false, true);
        m_ItemIcon[IDX].Reset(true);
        m_ItemIcon[IDX].Data = INVALID_SLOT_POS;

        m_Item[IDX] = null;
    }

    private ushort EmptySlot()
    {
        for (ushort i = 0; i < m_Item.Length; i++)
        {
            if (m_Item[i] == null)
                return i;
        }

        return INVALID_SLOT_POS;
    }

    /// <summary>
    /// True when any held item has the given inventory slot position.
    /// </summary>
    private bool IsSlot(ushort SlotPos)
    {
        for (ushort i = 0; i < m_Item.Length; i++)
        {
            if (m_Item[i] != null && m_Item[i].m_SlotPos == SlotPos)
                return true;
        }

        return false;
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        DelItem((ushort)Icon.Data);
    }

    public void UIReset()
    {
        Clear();
    }

    public void UpdateResult()
    {
        CDirectorWindow kWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        Vector3 kOffset = new Vector3(40, -30, 0);

        // The success effect is anchored at the first icon position, shifted by 40 and -30.
        kWindow.ShowSlotSuccessEffect(this.gameObject, m_IconPos[0].transform, kOffset,
            () =>
            {
                if (!this.IsActive())
                    return;
            });

        IGlobal.SoundAction.PlaySFX(9014u, false);

        // ShowResult clears the window, which unlocks the item that was held.
        ShowResult();
    }

    private void ShowResult()
    {
        Clear();
    }

    public void OnBtnExtract()
    {
        if (m_Item == null)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1607))));
            return;
        }

        // While an item network request is pending, the click is ignored.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
        {
            return;
        }
        else
        {
            // listSlot stays null when every slot is empty, which raises the same notice as a
            // missing array.
            List<ushort> listSlot = null;
            for (int i = 0; i < m_Item.Length; i++)
            {
                if (m_Item[i] != null)
                {
                    if (listSlot == null)
                        listSlot = new List<ushort>();

                    listSlot.Add(m_Item[i].m_SlotPos);
                }
            }
            
            if (listSlot == null)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-1607))));
                return;
            }

            // Only the first collected slot is sent; SetExtractItem fills slot 0 alone, so that is
            // the held item.
            Global.NetworkMgr.ReqExtractingItem(listSlot[0]);
            Global.ItemMgr.HideToolTip();
        }     
    }

    public void OnCancel()
    {
        Clear();
    }
    #endregion
}
