/*
 * Shows another character's profile: a text block with guild, name, level and gear score, an
 * optional country flag, a 3D preview model wearing that character's equipment and wing, and a
 * grid of equipment icons that switches between normal and costume slots. Callers hand in data
 * through AddViewInfo, AddItem and AddWing and then activate the window. OnActive does nothing
 * further unless view info was given; otherwise it resets to the normal tab, binds icons through
 * SetItem and builds the model in UpdateViewModel. Items are stored by slot position and mapped to
 * icon indices by two dictionaries filled in InitWindow. Deactivation tears down the model,
 * forgets all stored data and restores the hero menu model if that window is open.
 */
using System.Collections.Generic;
using System.Text;
using PacketDataDef;
using UnityEngine;

public class CCharacterInfoWindow : CWindow
{
    public UILabel m_InfoLabel;
    public UILabel m_TabLabel;
    public GameObject[] m_IconPos;
    public GameObject m_ViewLeft;
    public GameObject m_ViewRight;
    public UIToggle m_Toggle;
    public UIPanel m_Panel;
    public UI2DSprite m_CountrySprite;
    public UILabel m_CountryLabel;

    private int m_EquipIconCount = 0;
    private CItemIcon2D[] m_EquipIcon = null;
    /// <summary>
    /// The tab the user asked for, while m_ViweTab is the tab the icons currently show. SetItem
    /// returns early when the two match, which is why OnActive resets m_ViweTab to NONE.
    /// </summary>
    private ECHARACTERINFOTAB m_Tab = ECHARACTERINFOTAB.NORMAL;
    private ECHARACTERINFOTAB m_ViweTab = ECHARACTERINFOTAB.NONE;
    /// <summary>
    /// Indexed by slot position. AddItem rejects positions of 32 and above, and SetItem reads this
    /// array with the keys of both position maps, so those keys must also stay below 32.
    /// </summary>
    private CItem[] m_ItemList = new CItem[32];
    private CItemIcon2D m_SelectItemIcon = null;
    /// <summary>
    /// Slot position (key) to index into m_EquipIcon (value). Each value must be less than the
    /// number of m_IconPos anchors.
    /// </summary>
    private Dictionary<ushort, ushort> m_NormalPos = new Dictionary<ushort, ushort>();
    private Dictionary<ushort, ushort> m_CostumePos = new Dictionary<ushort, ushort>();
    /// <summary>
    /// Null means no wing, in which case UpdateViewModel attaches the default normal wing.
    /// </summary>
    private WING_INFO? m_WingInfo = null;
    /// <summary>
    /// Set by AddViewInfo. Several methods read .Value without checking, so it must be set before
    /// the window is activated or clicked.
    /// </summary>
    private VIEWCHARACTER_INFO? m_ViewInfo = null;
    /// <summary>
    /// Whether this window is currently pushed on the window manager's display popup stack. It
    /// keeps SetActiveWindow from pushing or popping twice.
    /// </summary>
    private bool isOpenPopup = false;

    protected override void InitWindow()
    {
        // One icon per anchor. The icon index used by the position maps is the anchor's index in
        // m_IconPos. Icons start hidden.
        m_EquipIconCount = m_IconPos.Length;
        m_EquipIcon = new CItemIcon2D[m_EquipIconCount];
        for (int i = 0; i < m_EquipIconCount; i++)
        {
            m_EquipIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_IconPos[i], this as CWindow).GetComponent<CItemIcon2D>();
            m_EquipIcon[i].gameObject.SetActive(false);
            m_EquipIcon[i].SetShowEquip(false);
        }

        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_WEAR_SHOULDER, (ushort)ECharacterInfo_Normal.SHOLDER);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_EARRING, (ushort)ECharacterInfo_Normal.EARRING);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_WEAR_BREASTPLATE, (ushort)ECharacterInfo_Normal.TOP);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_WEAR_PANTS, (ushort)ECharacterInfo_Normal.BOTTOM);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_HELMET, (ushort)ECharacterInfo_Normal.HAT);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_WEAR_GLOVE, (ushort)ECharacterInfo_Normal.LGLOVE);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_WEAR_RING, (ushort)ECharacterInfo_Normal.RING);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_WEAR_BOOTS, (ushort)ECharacterInfo_Normal.BOOTS);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_WEAR_NECKLACE, (ushort)ECharacterInfo_Normal.NECK);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_WEAR_BELT, (ushort)ECharacterInfo_Normal.BELT);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_WEAR_BRACELET, (ushort)ECharacterInfo_Normal.LBEGUILE);
        m_NormalPos.Add((ushort)EHeroEquipment_Enum.HEROEQUIP_WEAR_BRACELET_R, (ushort)ECharacterInfo_Normal.RBEGUILE);
        // Charm is not in the normal equipment range that SetItem loops over, so it is
        // handled separately there.
        m_NormalPos.Add((ushort)EInvenTory.Charm, (ushort)ECharacterInfo_Normal.CHARM);

        m_CostumePos.Add((ushort)EInvenTory.Costume_Hair, (ushort)ECharacterInfo_Costume.HAIR);
        m_CostumePos.Add((ushort)EInvenTory.Costume_Face, (ushort)ECharacterInfo_Costume.FACE);
        m_CostumePos.Add((ushort)EInvenTory.Costume_Weapon, (ushort)ECharacterInfo_Costume.WEAPON);
        m_CostumePos.Add((ushort)EInvenTory.Costume_Wing, (ushort)ECharacterInfo_Costume.WING);
        m_CostumePos.Add((ushort)EInvenTory.Costume_Tail, (ushort)ECharacterInfo_Costume.TAIL);
        m_CostumePos.Add((ushort)EInvenTory.Costume_Aura, (ushort)ECharacterInfo_Costume.CLOACK);

    }

    public override bool AndroidBackBtn()
    {
        // Clears the flag without popping the display stack, unlike SetActiveWindow(false). It
        // then hides the object and runs the same teardown as a normal close.
        if (isOpenPopup)
        {
            isOpenPopup = false;
        }

        gameObject.SetActive(false);
        OnActive(false);
        return true;
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);

        if (bActive)
        {
            if (false == isOpenPopup)
            {
                isOpenPopup = true;
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.CharacterInfoWindow, this);
            }
        }
        else
        {
            if (isOpenPopup)
            {
                isOpenPopup = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.CharacterInfoWindow);
            }
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            if (false == m_ViewInfo.HasValue)
                return;

            // A checked toggle means the normal tab, matching the true branch of OnTab0.
            m_Toggle.value = true;
            m_Tab = ECHARACTERINFOTAB.NORMAL;
            // Forces SetItem to redraw even if the normal tab was the last one shown.
            m_ViweTab = ECHARACTERINFOTAB.NONE;
            ClearIcon();
            SetItem();

            UpdateViewModel();
            Global.WindowMgr.HideWindow(EWINDOW_ID.NOTICE_ALARM_WINDOW); // HIDE
            // Panel depth comes from the popup counter; the DecPopupCount call on deactivation
            // undoes this.
            m_Panel.depth = Global.WindowMgr.IncPopupCount(this);
        }
        else
        {
            // The pet is deleted and the model hidden before DeleteAll strips its equipment and
            // clears the stored data.
            Global.ViewCharacter.DeletePetModel();
            Global.ViewCharacter.HideModel();
            Clear();
            DeleteAll();
            Global.ItemMgr.HideToolTip();

            if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.HeroMenuWindow))
            { // 띄워져 있다면 -> 복원
                CHeroMenuWindow CharacterWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (CharacterWindow != null)
                {
                    CharacterWindow.SetModel();
                    CharacterWindow.UpdateEquipment(true);
                }
            }

            Global.WindowMgr.DecPopupCount(this);
        }
    }

    public void DeleteAll()
    {
        if (null != Global.ViewCharacter.ModelUnit)
        {
            Global.ViewCharacter.RemoveEquipmentAll();

            // A non-zero load count is reset and the mesh renderers are turned back on, reversing
            // the hide done in UpdateViewModel.
            if (0 != Global.ViewCharacter.ModelUnit.LoadModelCnt)
            {
                Global.ViewCharacter.ModelUnit.LoadModelCnt = 0;
                Global.ViewCharacter.ModelUnit.SetVisibleMeshRenderer(true, true);
            }
            // If a wing was shown, the shared preview model goes back to the default normal wing.
            if (m_WingInfo.HasValue)
            {
                Global.ViewCharacter.AddWing(EWING_STATE.NORMAL, 0, 0, true);
            }
        }

        // Empties all 32 slots so the next viewed character does not inherit these items.
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            m_ItemList[i] = null;
        }

        m_WingInfo = null;
        // After this, OnActive(true) does nothing until AddViewInfo is called again.
        m_ViewInfo = null;
    }

    public void AddViewInfo(VIEWCHARACTER_INFO? Info)
    {
        m_ViewInfo = Info;

        // Info must hold a value here; it is read without a check.
        var viewInfo = Info.Value;
        StringBuilder builder = new StringBuilder();

        if (false == string.IsNullOrEmpty(viewInfo.szGuildName))
        {
            // NGUI colour markup wraps the guild name. The guild line is omitted entirely when the
            // name is null or empty.
            builder.AppendFormat("[ffbb00]{0}[-]", viewInfo.szGuildName);
            builder.AppendLine();
        }

        builder.AppendFormat("{0}", viewInfo.szName);
        builder.AppendLine();
        builder.AppendFormat("Lv.{0}", viewInfo.Lev);
        builder.AppendLine();
        // The second line break leaves a blank line between the level and the gear score.
        builder.AppendLine();
        builder.Append("[FFBB00]");
        // Interface text 199 serves as the format string, with the gear score as its {0} argument.
        builder.AppendFormat(IGlobal.DataMgr.GetInterFaceText(199u), viewInfo.GearScore);

        m_InfoLabel.text = builder.ToString();

        // The flag and name appear only when country selection is enabled and a definition exists.
        // Otherwise both are cleared, so no flag is left over from an earlier character.
        if (GlobalLocal.UseSelectCountry)
        {
            var countryInfo = IGlobal.DataMgr.GetCountryDef(viewInfo.Country);

            if (countryInfo.HasValue)
            {
                IGlobal.DataMgr.SetAtlasSprite2D(countryInfo.Value.AtlasId, m_CountrySprite);
                m_CountryLabel.text = countryInfo.Value.Name;
            }
            else
            {
                m_CountrySprite.sprite2D = null;
                m_CountryLabel.text = string.Empty;
            }
        }
        else
        {
            m_CountrySprite.sprite2D = null;
            m_CountryLabel.text = string.Empty;
        }

        Global.ViewCharacter.SetCharacterOption((ECHARACTER_OPTION)m_ViewInfo.Value.Options);
    }

    public void AddItem(ITEM_INFO Info)
    {
        // Positions beyond the 32-entry item array are dropped.
        if (Info.Pos >= 32)
            return;

        var itemDef = IGlobal.DataMgr.GetItemDef(Info.ItemId);
        // Items whose definition is unknown are skipped. A later item with the same Pos overwrites
        // an earlier one.
        if (itemDef.HasValue)
        {
            CItem Item = new CItem();
            Item.m_IDX = Info.Idx;
            Item.m_ItemDefID = Info.ItemId;
            Item.m_SlotPos = Info.Pos;
            Item.Init(itemDef);
            Item.SetItemCount((uint)Info.Amount);
            Item.SetEnhanced(Info.Enhanced);
            Item.SetLifeTime(Info.LifeTime);
            Item.SetReforge(Info.Lev, Info.Exp);
            Item.SetOptionItem(Info);
            Item.SetPolishing(Info);
            m_ItemList[Info.Pos] = Item;
        }
    }

    public void AddWing(WING_INFO? Info)
    {
        m_WingInfo = Info;
    }

    private void UpdateViewModel()
    {
        // Order matters: strip equipment, apply base body parts, show the model between the two
        // anchors with this layer's camera, hide renderers and zero the load count, equip items
        // and wing, then play the class animation.
        Global.ViewCharacter.RemoveEquipmentAll();

        Global.ViewCharacter.SetDefaultParts((ECHARACTER_GENDER)m_ViewInfo.Value.Gender, (ECHARACTER_RACE)m_ViewInfo.Value.Race,
                                                (ECHARACTER_CLASS)m_ViewInfo.Value.Class, m_ViewInfo.Value.Face, m_ViewInfo.Value.Hair);
        Global.ViewCharacter.ShowModel(NGUITools.FindCameraForLayer(this.gameObject.layer), m_ViewLeft.transform, m_ViewRight.transform);

        Global.ViewCharacter.ModelUnit.SetVisibleMeshRenderer(false, false);
        Global.ViewCharacter.ModelUnit.LoadModelCnt = 0;

        Global.ViewCharacter.ItemEquip(m_ItemList);
        if (false == m_WingInfo.HasValue)
            Global.ViewCharacter.AddWing(EWING_STATE.NORMAL, 0, 0, true);
        else
            Global.ViewCharacter.AddWing((EWING_STATE)m_WingInfo.Value.State, m_WingInfo.Value.Grade, m_WingInfo.Value.CostumeId, true);

        Global.ViewCharacter.SetSelectAni((ECHARACTER_CLASS)m_ViewInfo.Value.Class);
    }

    private void ClearIcon()
    {
        // Each bound item is unlinked from its icon before the icon is unbound, so neither keeps a
        // reference to the other.
        for (int i = 0; i < m_EquipIcon.Length; i++)
        {
            if (null != m_EquipIcon[i].m_Item)
                m_EquipIcon[i].m_Item.DelLinkIcon();

            m_EquipIcon[i].UnBindItem();
        }
    }

    private void Clear()
    {
        if (null != m_SelectItemIcon)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }
    }

    public void SetItem()
    {
        // Nothing to redraw when the requested tab is already displayed.
        if (m_ViweTab == m_Tab)
            return;

        for (int i = 0; i < m_EquipIcon.Length; i++)
        {
            if (null != m_EquipIcon[i].m_Item)
                m_EquipIcon[i].m_Item.DelLinkIcon();

            m_EquipIcon[i].UnBindItem();
        }

        int index = 0;

        if (m_Tab == ECHARACTERINFOTAB.COSTUME)
        {
            m_ViweTab = ECHARACTERINFOTAB.COSTUME;
            // The key is the slot position and the value the icon index. For example, the
            // Costume_Hair entry binds m_ItemList[Costume_Hair] to the HAIR icon, or clears that
            // icon if the slot is empty.
            foreach (var iter in m_CostumePos)
            {
                index = m_CostumePos[iter.Key];
                CItem item = m_ItemList[iter.Key];
                if (item != null)
                {
                    m_EquipIcon[index].BindItem(item);
                    item.AddLinkIcon(m_EquipIcon[index]);
                }
                else
                {
                    if (null != m_EquipIcon[index].m_Item)
                        m_EquipIcon[index].m_Item.DelLinkIcon();

                    m_EquipIcon[index].UnBindItem();
                }
            }
        }
        else
        {
            m_ViweTab = ECHARACTERINFOTAB.NORMAL;
            // Walks the whole normal equipment range. Positions with no icon mapping are skipped.
            for (ushort i = (ushort)EEQUIPMENT_POS.PEW_NORMAL_START; i <= (ushort)EEQUIPMENT_POS.PEW_NORMAL_END; i++)
            {
                if (false == m_NormalPos.ContainsKey(i))
                { // 내가 원하는 리스트가 아니라면 다음 리스트로
                    continue;
                }

                index = m_NormalPos[i];
                if (null != m_EquipIcon[index].m_Item)
                    m_EquipIcon[index].m_Item.DelLinkIcon();

                CItem item = m_ItemList[i];
                if (item != null)
                {
                    m_EquipIcon[index].BindItem(item);
                    item.AddLinkIcon(m_EquipIcon[index]);
                }
                else
                {
                    m_EquipIcon[index].UnBindItem();
                }
            }

            // Charm lies outside the range above, so it is bound here through its own map entry.
            if (m_NormalPos.ContainsKey((ushort)EInvenTory.Charm))
            {
                index = m_NormalPos[(ushort)EInvenTory.Charm];

                if (null != m_EquipIcon[index].m_Item)
                    m_EquipIcon[index].m_Item.DelLinkIcon();

                CItem item = m_ItemList[(ushort)EInvenTory.Charm];
                if (null != item)
                {
                    m_EquipIcon[index].BindItem(item);
                    item.AddLinkIcon(m_EquipIcon[index]);
                }
                else
                {
                    m_EquipIcon[index].UnBindItem();
                }
            }

            // The pet preview is refreshed only on the normal tab, where the charm is shown.
            SetPetItem();
        }
    }

    private void SetPetItem()
    {
        CItem item = m_ItemList[(ushort)EInvenTory.Charm];
        if (item != null)
        {
            // A non-zero Value on the charm's definition is used as the pet model id. When it is
            // zero, no pet is created and no existing pet is deleted.
            if (0 != item.ItemDef.Value.Value)
            { // 펫 전용 Model Data ID
                // The waiting indicator stays up until the creation callback stops it.
                Global.WindowMgr.WaitingWindow.Play(true, true, false);
                Global.ViewCharacter.CreatePetModel((ushort)item.ItemDef.Value.Value, new Vector3(-101.2f, -0.73f, -102),
                () =>
                {
                    Global.WindowMgr.WaitingWindow.Stop();
                    // The pet may finish loading after the window has closed. In that case it is
                    // deleted instead of animated.
                    if (gameObject.activeSelf)
                        Global.ViewCharacter.PetAni(ECommonAnimationID.Idle, WrapMode.Loop);
                    else
                        Global.ViewCharacter.DeletePetModel();
                });
            }
        }
        else
        {
            Global.ViewCharacter.DeletePetModel();
        }
    }

    #region EVENT
    public override void OnIconClick(CBaseIcon Icon)
    {
        // Only one icon is highlighted at a time.
        if (null != m_SelectItemIcon)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }

        // The cast yields null for icons that are not CItemIcon2D, and the next line would then
        // fail.
        m_SelectItemIcon = Icon as CItemIcon2D;
        m_SelectItemIcon.SetSelect(true);

        // The tooltip judges the item against the viewed character's class and level, not the
        // local player's.
        SItemOwner itemOwner = new SItemOwner();

        itemOwner.Class = (ECHARACTER_CLASS)m_ViewInfo.Value.Class;
        itemOwner.Level = m_ViewInfo.Value.Lev;

        // Depth one above this panel draws the tooltip on top of it.
        Global.ItemMgr.ShowToolTipView(m_SelectItemIcon.m_Item, itemOwner, CItemInfoWindow.EType.Right, false, m_Panel.depth + 1);
    }

    public void OnTab0()
    {
        // NGUI sets UIToggle.current only while a toggle is firing its change callback, so direct
        // calls are ignored.
        if (null == UIToggle.current)
            return;
        // Unchecked selects the costume tab with interface text 194. Checked selects the normal
        // tab with text 195. Both clear the selection and redraw the icons.
        if (false == UIToggle.current.value)
        {
            m_Tab = ECHARACTERINFOTAB.COSTUME;
            Clear();
            SetItem();
            m_TabLabel.text = IGlobal.DataMgr.GetInterFaceText(194u);
        }
        else
        {
            m_Tab = ECHARACTERINFOTAB.NORMAL;
            Clear();
            SetItem();
            m_TabLabel.text = IGlobal.DataMgr.GetInterFaceText(195u);
        }
    }

    public void OnClickCloseBtn()
    {
        // Pops this window off the display stack. The notice alarm window hidden in OnActive is
        // shown again only if notices are pending.
        SetActiveWindow(false);
        if (Global.NoticeMgr.IsShowNoticeAlarms())
        {
            Global.WindowMgr.ShowWindow(EWINDOW_ID.NOTICE_ALARM_WINDOW);
        }
    }

    public void OnDragChild(Vector2 Delta)
    {
        if (null != Global.ViewCharacter.Model)
        {
            CBaseModelControl modelUnit = Global.ViewCharacter.ModelUnit;
            // Rotates about the vertical axis by -0.5 times the horizontal drag. For example,
            // dragging 20 units right gives -10.
            CViewModel.SetModelRotation(ref modelUnit, 0, -0.5f * Delta.x, 0);
        }
    }
    #endregion
}
