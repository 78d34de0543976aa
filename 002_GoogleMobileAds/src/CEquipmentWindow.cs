/*
 * Shows the hero's worn gear in one icon grid with two tabs, normal equipment and costume, and
 * sets which gear parts are visible on the character. Two maps turn an equipment position into an
 * icon index. SetItem walks each position range, asks the item manager for the item worn there and
 * binds it to the mapped icon, and the item keeps a link to that icon. The visibility handlers
 * flip one character option bit and send the whole option value to the server, and
 * UpdateVisibleCharacterOption mirrors those bits onto the toggles.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CEquipmentWindow : CWindow, IMark
	{
    public UILabel m_HeroNameLabel;
    public UILabel m_TabLabel;

    /// <summary>
    /// One icon is created per position. The normal map uses icon indices 0 to 12 and the costume
    /// map 0 to 5, so both tabs share the first icons and at least 13 positions are needed.
    /// </summary>
    public GameObject[] m_IconPos;

    public UIToggle m_VisibleHeadToggle;
    public UIToggle m_VisibleCosHelmToggle;
    public UIToggle m_VisibleCosArmorToggle;
    public UIToggle m_VisibleCosGloveToggle;
    public UIToggle m_VisibleCosFootToggle;
    public UIToggle m_VisibleCosRWeaponToggle;

    int m_EquipIconCount;
    CItemIcon2D[] m_EquipIcon;

    /// <summary>
    /// Selected tab. SetItem reads it to choose which map and position range to show.
    /// </summary>
    EEQUIPMENTTAB m_Tab = EEQUIPMENTTAB.NORMAL;

    /// <summary>
    /// Key is the equipment position passed to FindItem, and value is the icon index; for example,
    /// the item at position 4 is shown in icon 2. Positions missing from a map are not shown.
    /// </summary>
    Dictionary<ushort,ushort>   m_NormalPos = new Dictionary<ushort,ushort>();
    Dictionary<ushort,ushort>   m_CostumePos = new Dictionary<ushort,ushort>();

    /// <summary>
    /// Icon currently highlighted by a click. Clear removes the highlight and drops the reference.
    /// </summary>
    CItemIcon2D m_SelectItemIcon;
    protected override void InitWindow()
    {
        m_EquipIconCount = m_IconPos.Length;
        m_EquipIcon = new CItemIcon2D[m_EquipIconCount];
        for (int i = 0; i < m_EquipIconCount; i++)
        {
            m_EquipIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_IconPos[i], this).GetComponent<CItemIcon2D>();
            m_EquipIcon[i].gameObject.SetActive(false);
            m_EquipIcon[i].SetShowEquip(false);
        }

        m_NormalPos.Add(0, 0);
        m_NormalPos.Add(1, 1);
        m_NormalPos.Add(4, 2);
        m_NormalPos.Add(5, 3);
        m_NormalPos.Add(2, 4);
        m_NormalPos.Add(7, 5);
        m_NormalPos.Add(11, 6);
        m_NormalPos.Add(10, 7);
        m_NormalPos.Add(9, 8);
        m_NormalPos.Add(8, 9);
        m_NormalPos.Add(12, 10);
        m_NormalPos.Add(13, 11);
        m_NormalPos.Add(31, 12);

        m_CostumePos.Add(16, 0);
        m_CostumePos.Add(17, 1);
        m_CostumePos.Add(20, 2);
        m_CostumePos.Add(21, 3);
        m_CostumePos.Add(18, 4);
        m_CostumePos.Add(19, 5);

        // Sets the toggles from the hero's current option bits once the icons and maps are built.
        this.UpdateVisibleCharacterOption();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // Activation unbinds every icon, then binds the current gear and writes the name.
        // Deactivation only removes the selection highlight.
        if (bActive == true)
        {
            this.ClearIcon();
            this.SetItem();
            this.SetHeroName();
        }
        else
        {

            this.Clear();
        }
    }

    /// <summary>
    /// Drops the selection and rebinds the shown gear without changing the tab.
    /// </summary>
    public void UIReset()
    {
        this.Clear();
        this.SetItem();
    }

    /// <summary>
    /// Each bound item's link is removed before its icon is unbound, the reverse of the order in
    /// SetIcon.
    /// </summary>
    private void ClearIcon()
    {
        for (int i = 0; i < m_EquipIcon.Length; i++)
        {
            if (m_EquipIcon[i].m_Item != null)
            {
                m_EquipIcon[i].m_Item.DelLinkIcon();
            }

            m_EquipIcon[i].UnBindItem(true);
        }
    }

    private void Clear()
    {
        if (m_SelectItemIcon != null)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }
    }

    /// <summary>
    /// Removes the link from the item the icon held before binding the new one. A null item just
    /// empties the icon.
    /// </summary>
    private void SetIcon(int Pos, CItem Item)
    {
        if (m_EquipIcon[Pos].m_Item != null)
        {
            m_EquipIcon[Pos].m_Item.DelLinkIcon();
        }

        if (Item != null)
        {
            m_EquipIcon[Pos].BindItem(Item, true);
            Item.AddLinkIcon(m_EquipIcon[Pos]);
        }
        else
        {
            m_EquipIcon[Pos].UnBindItem(true);
        }
    }

    public void SetHeroName()
    {
        StringBuilder builder = new StringBuilder();
        // When present, the guild name goes on its own yellow line above the green hero name.
        if (string.IsNullOrEmpty(Global.HERO.ObjectIdentity.m_GuildName) == false)
        {   
            builder.AppendFormat("[FFFF00]{0}",Global.HERO.ObjectIdentity.m_GuildName);
            builder.AppendLine();
        }
        builder.AppendFormat("[00FF00]{0}",Global.HERO.ObjectIdentity.m_Name);
        m_HeroNameLabel.text = builder.ToString();
    }

    public void SetItem()
    {
        // All icons are emptied first, so switching tabs leaves no gear from the other tab in the
        // shared icons.
        for (int i = 0; i < m_EquipIcon.Length; i++)
        {
            if (m_EquipIcon[i].m_Item != null)
            {
                m_EquipIcon[i].m_Item.DelLinkIcon();
            }

            m_EquipIcon[i].UnBindItem(true);
        }

        int index = 0;
        if (m_Tab == EEQUIPMENTTAB.NORMAL)
        {
            // Walks every position in the normal range, skipping those without an icon in
            // m_NormalPos.
            for (ushort i = (ushort)EEQUIPMENT_POS.PEW_NORMAL_START; i <= (ushort)EEQUIPMENT_POS.PEW_NORMAL_END; i++)
            {
                if (m_NormalPos.ContainsKey(i) == false)
                {
                    continue;
                }

                CItem Item = Global.ItemMgr.FindItem(i);
                index = m_NormalPos[i];
                SetIcon(index, Item);
            }

            // The additional position is handled after the range. The map indexer throws
            // KeyNotFoundException if that position is not a key in m_NormalPos.
            CItem item = Global.ItemMgr.FindItem((ushort)EEQUIPMENT_POS.PEW_ADDITIONAL);
            index = m_NormalPos[(ushort)EEQUIPMENT_POS.PEW_ADDITIONAL];
            SetIcon(index, item);
        }
        else
        {
            for (ushort i = (ushort)EEQUIPMENT_POS.PEW_COS_START; i <= (ushort)EEQUIPMENT_POS.PEW_COS_END; i++)
            {
                if (m_CostumePos.ContainsKey(i) == false)
                {
                    continue;
                }

                CItem Item = Global.ItemMgr.FindItem(i);
                index = m_CostumePos[i];
                SetIcon(index, Item);
            }
        }
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        if (m_SelectItemIcon != null)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }

        m_SelectItemIcon = Icon as CItemIcon2D;
        m_SelectItemIcon.SetSelect(true);

        // An empty slot is only highlighted. Items without the EIA_NOT_EQUIP attribute bit get the
        // EITTT_EQUIP2 tooltip, and those with it get EITTT_EQUIP4.
        if (m_SelectItemIcon.m_Item != null)
        {
            if ((m_SelectItemIcon.m_Item.ItemDef.Value.Attrib & (uint) EITEM_ATTRIBUTE.EIA_NOT_EQUIP) == 0)
            {
                Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.EITTT_EQUIP2);
            }
            else
            {
                Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.EITTT_EQUIP4);
            }
        }
    }

    public void OnTab0()
    {
        if (UIToggle.current == null)
        {
            return;
        }

        // When the first tab's toggle is off, the costume tab is shown: the head toggle hides and
        // the five costume toggles appear, and the reverse happens for the normal tab. In both
        // cases the selection is cleared before the icons are reloaded.
        if (UIToggle.current.value == false)
        {
            m_Tab = EEQUIPMENTTAB.COSTUME;

            m_VisibleHeadToggle.gameObject.SetActive(false);

            m_VisibleCosHelmToggle.gameObject.SetActive(true);
            m_VisibleCosArmorToggle.gameObject.SetActive(true);
            m_VisibleCosGloveToggle.gameObject.SetActive(true);
            m_VisibleCosFootToggle.gameObject.SetActive(true);
            m_VisibleCosRWeaponToggle.gameObject.SetActive(true);

            this.Clear();
            this.SetItem();

            m_TabLabel.text = IGlobal.DataMgr.GetInterFaceText(194);
        }
        else
        {
            m_Tab = EEQUIPMENTTAB.NORMAL;

            m_VisibleHeadToggle.gameObject.SetActive(true);

            m_VisibleCosHelmToggle.gameObject.SetActive(false);
            m_VisibleCosArmorToggle.gameObject.SetActive(false);
            m_VisibleCosGloveToggle.gameObject.SetActive(false);
            m_VisibleCosFootToggle.gameObject.SetActive(false);
            m_VisibleCosRWeaponToggle.gameObject.SetActive(false);

            this.Clear();
            this.SetItem();

            m_TabLabel.text = IGlobal.DataMgr.GetInterFaceText(195);
        }
    }

    public void OnVisibleHelmet()
    {
        // Shows the waiting window, then flips the bit with XOR and sends the whole option value;
        // for options 0b0110 and a flag of 0b0010, the request carries 0b0100. The value is read
        // from the hero's state, not from the toggle.
        Global.WindowMgr.WaitingWindow.Play(true, true);

        ECHARACTER_OPTION option = Global.HERO.ObjectState.GetCharacterOption();
        option ^= ECHARACTER_OPTION.EST_NORMAL;
        Global.NetworkMgr.ReqUpdateCharacterOption((ushort)option);
    }

    /// <summary>
    /// Same flow as OnVisibleHelmet, here for the costume helmet bit. The other costume handlers
    /// below follow it with their own bits.
    /// </summary>
    public void OnVisibleCosHelmet()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);

        ECHARACTER_OPTION option = Global.HERO.ObjectState.GetCharacterOption();
        option ^= ECHARACTER_OPTION.ECT_COS_HELM;
        Global.NetworkMgr.ReqUpdateCharacterOption((ushort)option);
    }

    public void OnVisibleCosArmor()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);

        ECHARACTER_OPTION option = Global.HERO.ObjectState.GetCharacterOption();
        option ^= ECHARACTER_OPTION.ECT_COS_ARMOR;
        Global.NetworkMgr.ReqUpdateCharacterOption((ushort)option);
    }

    public void OnVisibleCosGlove()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);

        ECHARACTER_OPTION option = Global.HERO.ObjectState.GetCharacterOption();
        option ^= ECHARACTER_OPTION.ECT_COS_GLOVE;
        Global.NetworkMgr.ReqUpdateCharacterOption((ushort)option);
    }

    public void OnVisibleCosFoot()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);

        ECHARACTER_OPTION option = Global.HERO.ObjectState.GetCharacterOption();
        option ^= ECHARACTER_OPTION.ECT_COS_FOOT;
        Global.NetworkMgr.ReqUpdateCharacterOption((ushort)option);
    }

    public void OnVisibleCosRWeapon()
    {
        Global.WindowMgr.WaitingWindow.Play(true, true);

        ECHARACTER_OPTION option = Global.HERO.ObjectState.GetCharacterOption();
        option ^= ECHARACTER_OPTION.ECT_COS_RWEAPON;
        Global.NetworkMgr.ReqUpdateCharacterOption((ushort)option);
    }

    /// <summary>
    /// Each toggle is checked when its option bit is clear and unchecked when the bit is set. This
    /// sync is called from InitWindow.
    /// </summary>
    public void UpdateVisibleCharacterOption()
    {
        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.EST_NORMAL) == false)
        {
            m_VisibleHeadToggle.value = true;
        }
        else
        {
            m_VisibleHeadToggle.value = false;
        }

        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECT_COS_HELM) == false)
        {
            m_VisibleCosHelmToggle.value = true;
        }
        else
        {
            m_VisibleCosHelmToggle.value = false;
        }

        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECT_COS_ARMOR) == false)
        {
            m_VisibleCosArmorToggle.value = true;
        }
        else
        {
            m_VisibleCosArmorToggle.value = false;
        }

        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECT_COS_GLOVE) == false)
        {
            m_VisibleCosGloveToggle.value = true;
        }
        else
        {
            m_VisibleCosGloveToggle.value = false;
        }

        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECT_COS_FOOT) == false)
        {
            m_VisibleCosFootToggle.value = true;
        }
        else
        {
            m_VisibleCosFootToggle.value = false;
        }

        if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECT_COS_RWEAPON) == false)
        {
            m_VisibleCosRWeaponToggle.value = true;
        }
        else
        {
            m_VisibleCosRWeaponToggle.value = false;
        }
    }

    /// <summary>
    /// Both maps are walked whatever the current tab, so textures of gear in either tab are marked.
    /// </summary>
    public void MarkCollect()
    { 
        // These loops pass the equipment position (the map key) to FindItem and mark the icon
        // textures of the items worn there.
        foreach(var item in m_NormalPos)
        {   
            CItem itemData = Global.ItemMgr.FindItem(item.Key);
            if(null == itemData)
            {   
                continue;
            }
            IGlobal.AssetBundleMgr.MarkTexture(itemData.ItemDef.Value.IconId);
        }

        foreach (var item in m_CostumePos)
        {   
            CItem itemData = Global.ItemMgr.FindItem(item.Key);
            if(null == itemData)
            {   
                continue;
            }
            IGlobal.AssetBundleMgr.MarkTexture(itemData.ItemDef.Value.IconId);
        }
    }
}
