/*
 * Drives an item enhancement panel. SetItem locks the chosen item, looks up the enhance row for
 * its next level, and fills the icons, cost, required materials, current and next effects and
 * success rate from data tables. An optional rate item, held separately by SetRateItem and also
 * locked, adds its Rate to the shown chance. The enhance button runs CheckEnhanced, plays a work
 * effect, and only then sends the enhance request with the item slot and the rate item slot. The
 * reply arrives through UpdateResult, which plays a success or fail effect and then reloads both
 * items so the panel shows the new level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEnhancedWindow : CWindow
{
    /// <summary>
    /// NPC and field passed to MoveToNPC in the last branch of OnBtnBuyEnhancedStoneClick. The NPC
    /// id must resolve through GetNpcDef, or the move is skipped with an error log.
    /// </summary>
    private ushort m_PotionNpcId = 203;
    private ushort m_PotionNpcFieldId = 1000;
    /// <summary>
    /// The item being enhanced. It stays locked while held here and is unlocked by Clear, which
    /// every SetItem call runs first.
    /// </summary>
    private CItem m_Item;
    /// <summary>
    /// Optional item whose definition Rate is added to the shown chance and whose slot goes into
    /// the enhance request. Null means none is set, and only SetRateItem assigns it.
    /// </summary>
    private CItem m_RateItem;
    /// <summary>
    /// Enhance table row for the item's next level. It stays null when no row exists, which leaves
    /// the next icon, cost, materials and next effect blank and makes CheckEnhanced refuse.
    /// </summary>
    private SItemEnhance? m_NextItemEnhanceDef;
    public GameObject m_ItemIconPos;
    public GameObject m_NextItemIconPos;
    public GameObject m_RateItemIconPos;
    public GameObject[] m_NeedItemIconPos;
    private CIcon2D m_ItemIcon;
    private CIcon2D m_NextItemIcon;
    private CIcon2D m_RateItemIcon;
    private CIcon2D[] m_NeedItemIcon;
    public UILabel m_EnhancedCostLabel;
    public UILabel m_EnhancedRate;
    public UILabel m_EnhancedEventRate;
    public UILabel m_CurrentEffectLabel;
    public UILabel m_NextEffectLabel;
    public CButtonControl m_Btn;
    /// <summary>
    /// Outcome last passed to UpdateResult, read by ShowResult to choose the success or fail
    /// effect. Clear resets it to false.
    /// </summary>
    private bool m_bResult;
    /// <summary>
    /// Ability bonuses for the current level and the next level. Clear resets both to null, and
    /// SetItem rebuilds them before the texts that read them are built.
    /// </summary>
    private Dictionary<EITEMABILITY_TYPE, float> m_CurEnhancedAbility;
    private Dictionary<EITEMABILITY_TYPE, float> m_NextEnhancedAbility;

    public CItem Item
    {
        get
        {
            return this.m_Item;
        }
    }

    protected override void InitWindow()
    {
        // Clear and SetRateItem at the end of this method reset these icons, so the icons must
        // exist before those calls.
        this.m_ItemIcon = Global.WindowMgr.CreateIcon2D(this.m_ItemIconPos, this, "OnIconClick").GetComponent<CIcon2D>();
        this.m_NextItemIcon = Global.WindowMgr.CreateIcon2D(this.m_NextItemIconPos, this, "OnIconClick").GetComponent<CIcon2D>();
        this.m_RateItemIcon = Global.WindowMgr.CreateIcon2D(this.m_RateItemIconPos, this, "OnRateItemIconClick").GetComponent<CIcon2D>();
        this.m_RateItemIcon.SetSize(0x40, 0x40);
        // The material icon array matches m_NeedItemIconPos in length, one icon per position.
        // SetEnhancedNeedItem never shows more materials than this count.
        if (this.m_NeedItemIcon == null)
        {
            this.m_NeedItemIcon = new CIcon2D[this.m_NeedItemIconPos.Length];
        }
        for (int i = 0; i < this.m_NeedItemIconPos.Length; i++)
        {
            this.m_NeedItemIcon[i] = Global.WindowMgr.CreateIcon2D(this.m_NeedItemIconPos[i], this, "OnNeedItemIconClick").GetComponent<CIcon2D>();
            this.m_NeedItemIcon[i].SetSize(0x40, 0x40);
        }
        // Starts the window empty, with no item and no rate item held or locked.
        this.Clear();
        this.SetRateItem(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        // Hiding the window unlocks both the enhanced item and the rate item and blanks the panel.
        if (!bActive)
        {
            this.Clear();
            this.SetRateItem(null);
        }
    }

    /// <summary>
    /// Unlocks and drops the current item, blanks every label and material icon, and resets the
    /// result flag. The rate item is left alone, so callers that also want it gone call
    /// SetRateItem(null).
    /// </summary>
    private void Clear()
    {
        if (this.m_Item != null)
        {
            this.m_Item.SetLock(false, true);
        }
        this.m_Item = null;
        this.m_NextItemEnhanceDef = null;
        this.m_CurEnhancedAbility = null;
        this.m_NextEnhancedAbility = null;
        this.m_ItemIcon.Reset(true);
        this.m_NextItemIcon.Reset(true);
        for (int i = 0; i < this.m_NeedItemIconPos.Length; i++)
        {
            this.m_NeedItemIcon[i].Reset(true);
            this.m_NeedItemIcon[i].gameObject.SetActive(false);
        }
        this.m_EnhancedCostLabel.text = string.Empty;
        this.m_CurrentEffectLabel.text = string.Empty;
        this.m_NextEffectLabel.text = string.Empty;
        this.m_EnhancedRate.text = string.Empty;
        this.m_EnhancedEventRate.text = string.Empty;
        this.m_bResult = false;
    }

    public void SetItem(CItem Item)
    {
        // Clearing first unlocks any previous item, so switching items never leaves the old one
        // locked.
        this.Clear();
        if (Item == null)
        {
            return;
        }
        // Items with EnhanceId 0 get no panel data, and they are not locked.
        if (Item.ItemDef.Value.EnhanceId == 0)
        {
            return;
        }
        this.m_Item = Item;
        this.m_Item.SetLock(true, true);
        // The next level is the current level plus one, cast to byte. For an item at +3, the
        // lookup asks for level 4 of the item's enhance id.
        this.m_NextItemEnhanceDef = IGlobal.DataMgr.GetItemEnhance(Item.ItemDef.Value.EnhanceId, (byte) (Item.GetEnhanced() + 1));
        if (this.m_NextItemEnhanceDef != null)
        {
            this.m_NextEnhancedAbility = IGlobal.DataMgr.GetItemAbilitybyDic(this.m_NextItemEnhanceDef.Value.AbilityId);
        }
        // Both ability dictionaries must be set before the calls below, since SetCurrentEffect and
        // SetNextEffect read them.
        this.m_CurEnhancedAbility = this.m_Item.GetItemEnhancedAbility();
        this.SetItemInfo();
        this.SetEnhancedCost();
        this.SetEnhancedNeedItem();
        this.SetCurrentEffect();
        this.SetNextEffect();
        this.SetRate();
    }

    private void SetItemInfo()
    {
        if (this.m_Item != null)
        {
            this.m_ItemIcon.SetItem(this.m_Item, 0);
            if (this.m_NextItemEnhanceDef != null)
            {
                this.m_NextItemIcon.SetItem(this.m_Item, 0);
                // The next icon shows the same item with its level raised by one, for example +3
                // shown as +4.
                this.m_NextItemIcon.SetEnhanced((this.Item.GetEnhanced() + 1u));
            }
        }
    }

    /// <summary>
    /// Shows the amount of the first Type 1 entry in the next level's material list. Type 1 entries
    /// are the point costs that CheckEnhanced checks against the hero's money. If no such entry
    /// exists, the label keeps the empty text Clear gave it.
    /// </summary>
    private void SetEnhancedCost()
    {
        if (this.m_NextItemEnhanceDef != null)
        {
            List<SItemEnhanceMaterial> itemEnhanceMaterial = IGlobal.DataMgr.GetItemEnhanceMaterial(this.m_NextItemEnhanceDef.Value.MaterialListId);
            if (itemEnhanceMaterial != null)
            {
                for (int i = 0; i < itemEnhanceMaterial.Count; i++)
                {
                    if (itemEnhanceMaterial[i].Type == 1)
                    {
                        this.m_EnhancedCostLabel.text = string.Format("{0}", itemEnhanceMaterial[i].Amount);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The shown chance is the next row's Prob plus the rate item's Rate; for Prob 30 and Rate 10,
    /// the label formats 40. DropProb is appended only when it is above zero.
    /// </summary>
    private void SetRate()
    {
        float num = 0f;
        float num2 = 0f;
        if (this.m_NextItemEnhanceDef != null)
        {
            num += this.m_NextItemEnhanceDef.Value.Prob;
            num2 += this.m_NextItemEnhanceDef.Value.DropProb;
        }
        if (this.m_RateItem != null)
        {
            num += this.m_RateItem.ItemDef.Value.Rate;
        }
        this.m_EnhancedRate.text = string.Format(IGlobal.DataMgr.GetInterFaceText(0xcc), num);
        if (num2 > 0f)
        {
            this.m_EnhancedRate.text = this.m_EnhancedRate.text + string.Format(IGlobal.DataMgr.GetInterFaceText(0x2d9), num2);
        }
        // The event line is written only while a server enhance bonus is above zero. Otherwise it
        // keeps the empty text from Clear.
        float serverEventBonus = Global.EventMgr.GetServerEventBonus(ESERVEREVENT_TYPE.ESET_ENHANCE);
        if (serverEventBonus > 0f)
        {
            this.m_EnhancedEventRate.text = string.Format(IGlobal.DataMgr.GetInterFaceText(0x2d8), serverEventBonus);
        }
    }

    /// <summary>
    /// Fills material icons in list order, skipping three kinds of entry without using an icon:
    /// zero amounts, Type 1 point costs, and entries whose item or booty definition is missing.
    /// Shown icons therefore stay packed from index 0, and icons past the last filled one stay
    /// hidden from Clear.
    /// </summary>
    private void SetEnhancedNeedItem()
    {
        int index = 0;
        if (this.m_NextItemEnhanceDef != null)
        {
            List<SItemEnhanceMaterial> itemEnhanceMaterial = IGlobal.DataMgr.GetItemEnhanceMaterial(this.m_NextItemEnhanceDef.Value.MaterialListId);
            if (itemEnhanceMaterial != null)
            {
                for (int i = 0; i < itemEnhanceMaterial.Count; i++)
                {
                    // Stops once every icon is used, so extra materials are not shown.
                    if (index >= this.m_NeedItemIcon.Length)
                    {
                        return;
                    }
                    if (itemEnhanceMaterial[i].Amount != 0)
                    {
                        if (itemEnhanceMaterial[i].Type != 1)
                        {
                            if (itemEnhanceMaterial[i].Type == 0)
                            {
                                SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(itemEnhanceMaterial[i].ObjectId);
                                if (itemDef != null)
                                {
                                    this.m_NeedItemIcon[index].SetItem(itemDef, 0, true);
                                    // Count text is owned over required, such as "3/5" for three
                                    // in inventory and five needed.
                                    string countText = string.Format("{0}/{1}", Global.ItemMgr.GetItemCount_Inven(itemDef.Value.Id), itemEnhanceMaterial[i].Amount);
                                    this.m_NeedItemIcon[index].SetCountText(countText);
                                    this.m_NeedItemIcon[index].gameObject.SetActive(true);
                                    // The material row is stored on the icon so
                                    // OnNeedItemIconClick can pick the matching tooltip.
                                    this.m_NeedItemIcon[index].Data = itemEnhanceMaterial[i];
                                    index++;
                                }
                            }
                            else if (itemEnhanceMaterial[i].Type == 2)
                            {
                                SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(itemEnhanceMaterial[i].ObjectId);
                                if (bootyDef != null)
                                {
                                    this.m_NeedItemIcon[index].SetBooty(bootyDef, 0);
                                    string str2 = string.Format("{0}/{1}", Global.BootyMgr.GetBootyCount(bootyDef.Value.Id), itemEnhanceMaterial[i].Amount);
                                    this.m_NeedItemIcon[index].SetCountText(str2);
                                    this.m_NeedItemIcon[index].gameObject.SetActive(true);
                                    this.m_NeedItemIcon[index].Data = itemEnhanceMaterial[i];
                                    index++;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps the rate item. The previous one is unlocked, and the new one is kept only if its count
    /// is nonzero; it is then locked and the rate is recomputed. Passing null, or an item with
    /// count zero, removes it. ShowResult calls this again with the same item, which unlocks and
    /// relocks it, or drops it once its count is zero.
    /// </summary>
    public void SetRateItem(CItem Item)
    {
        if (this.m_RateItem != null)
        {
            this.m_RateItem.SetLock(false, true);
        }
        if ((Item != null) && (Item.GetItemCount() != 0))
        {
            this.m_RateItem = Item;
        }
        else
        {
            this.m_RateItem = null;
        }
        if (this.m_RateItem != null)
        {
            this.m_RateItemIcon.SetItem(this.m_RateItem, 0);
            // Shows the owned count over a fixed 1.
            string countText = string.Format("{0}/{1}", Global.ItemMgr.GetItemCount_Inven(this.m_RateItem.m_ItemDefID), 1);
            this.m_RateItemIcon.SetCountText(countText);
            this.m_RateItem.SetLock(true, true);
        }
        else
        {
            this.m_RateItemIcon.Reset(true);
        }
        this.SetRate();
    }

    /// <summary>
    /// Builds one line per ability type with a nonzero base value, from EIT_PHYSICAL_ATTACK through
    /// EIT_STAR_ITEM_DATA, joined by newlines. It returns null when no base ability is nonzero.
    /// Each line formats (base + bonus) times a factor; the format string and factor come from
    /// interface texts whose ids are fixed offsets plus the ability type. For base 10, bonus 2 and
    /// factor 1, the formatted value is 12.
    /// </summary>
    private string GetEnhanceAbilityText(Dictionary<EITEMABILITY_TYPE, float> EnhanceAbility)
    {
        string currentMessageText = null;
        for (EITEMABILITY_TYPE eitemability_type = EITEMABILITY_TYPE.EIT_PHYSICAL_ATTACK; eitemability_type <= EITEMABILITY_TYPE.EIT_STAR_ITEM_DATA; eitemability_type += 1)
        {
            float num = this.m_Item.GetItemBaseAbility(eitemability_type);
            float fBuffPoint = Global.ItemMgr.Calculate_Ability(eitemability_type, EnhanceAbility, num);
            if (num != 0f)
            {
                // The factor text is parsed with the invariant culture, so a decimal point reads
                // the same under every device locale.
                float num2 = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint) (0xdac + eitemability_type)), System.Globalization.CultureInfo.InvariantCulture);
                if (currentMessageText == null)
                {
                    currentMessageText = string.Format(IGlobal.DataMgr.GetInterFaceText((uint) (0xce4 + eitemability_type)), (num + fBuffPoint) * num2);
                }
                else
                {
                    currentMessageText = currentMessageText + "\n" + string.Format(IGlobal.DataMgr.GetInterFaceText((uint) (0xce4 + eitemability_type)), (num + fBuffPoint) * num2);
                }
            }
        }
        return currentMessageText;
    }

    /// <summary>
    /// Writes the current stats, then the level over the maximum level for the item's enhance id,
    /// such as 3/10.
    /// </summary>
    private void SetCurrentEffect()
    {
        ushort itemEnhanceMax = IGlobal.DataMgr.GetItemEnhanceMax(this.m_Item.ItemDef.Value.EnhanceId);
        string enhanceMsg = string.Format("[FFFFFF]{0}: {1}/{2}", IGlobal.DataMgr.GetInterFaceText(0xc9), this.m_Item.GetEnhanced(), itemEnhanceMax);
        this.m_CurrentEffectLabel.text = string.Format("{0}\n{1}", this.GetEnhanceAbilityText(this.m_CurEnhancedAbility), enhanceMsg);
    }

    private void SetNextEffect()
    {
        if ((this.m_NextItemEnhanceDef != null) && (this.m_NextEnhancedAbility.Count != 0))
        {
            ushort itemEnhanceMax = IGlobal.DataMgr.GetItemEnhanceMax(this.m_Item.ItemDef.Value.EnhanceId);
            // Same layout as SetCurrentEffect, but with the level one higher and the next level's
            // bonuses.
            string enhanceMsg = string.Format("[FFFFFF]{0}: {1}/{2}", IGlobal.DataMgr.GetInterFaceText(0xc9), this.m_Item.GetEnhanced() + 1, itemEnhanceMax);
            this.m_NextEffectLabel.text = string.Format("{0}\n{1}", this.GetEnhanceAbilityText(this.m_NextEnhancedAbility), enhanceMsg);
        }
    }

    /// <summary>
    /// Checks in order and stops at the first failure: an item is set, it has an enhance id, a next
    /// row exists, every material with a nonzero amount is owned in full, and the item is below its
    /// maximum level. Every failure except the point check shows an error popup. Point costs go to
    /// the hero's money check, with the material ObjectId as the point type; that check is skipped
    /// when there is no hero.
    /// </summary>
    private bool CheckEnhanced()
    {
        if (this.m_Item == null)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short) (-1607))));
            return false;
        }
        if (this.Item.ItemDef.Value.EnhanceId <= 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short) (-1609))));
            return false;
        }
        if (this.m_NextItemEnhanceDef == null)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short) (-1611))));
            return false;
        }
        List<SItemEnhanceMaterial> itemEnhanceMaterial = IGlobal.DataMgr.GetItemEnhanceMaterial(this.m_NextItemEnhanceDef.Value.MaterialListId);
        if (itemEnhanceMaterial != null)
        {
            for (int i = 0; i < itemEnhanceMaterial.Count; i++)
            {
                if (itemEnhanceMaterial[i].Amount != 0)
                {
                    if (itemEnhanceMaterial[i].Type == 1)
                    {
                        if ((Global.HERO != null) && !Global.HERO.Money.CheckPoint((EPOINT_TYPE) itemEnhanceMaterial[i].ObjectId, itemEnhanceMaterial[i].Amount, true))
                        {
                            return false;
                        }
                    }
                    else if (itemEnhanceMaterial[i].Type == 0)
                    {
                        if (Global.ItemMgr.GetItemCount_Inven(itemEnhanceMaterial[i].ObjectId) < itemEnhanceMaterial[i].Amount)
                        {
                            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short) (-1602))));
                            return false;
                        }
                    }
                    else if ((itemEnhanceMaterial[i].Type == 2) && (Global.BootyMgr.GetBootyCount(itemEnhanceMaterial[i].ObjectId) < itemEnhanceMaterial[i].Amount))
                    {
                        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short) (-1602))));
                        return false;
                    }
                }
            }
        }
        ushort itemEnhanceMax = IGlobal.DataMgr.GetItemEnhanceMax(this.m_Item.ItemDef.Value.EnhanceId);
        if (this.m_Item.GetEnhanced() >= itemEnhanceMax)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short) (-1611))));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sends the player to get enhance stones by one of three paths. The cash shop category is
    /// opened when the local flag is set, an NPC shop request is sent for gold VIPs, and otherwise
    /// the hero walks to the NPC in m_PotionNpcId.
    /// </summary>
    public void OnBtnBuyEnhancedStoneClick()
    {
        if (GlobalLocal.IsEnhancedBuyStoneCashShop)
        {
            CHeroMenuWindow window = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if (null != window)
            {
                if (!window.IsActive())
                {
                    window.SetActiveWindow(true);
                }
                window.OnShowCashShopbyCategory(ECASHSHOP_TYPE.ECST_EVENT, ECASHSHOP_CATEGORY_TYPE.ECSCT_ENHANCED_STONE);
            }
        }
        else if (Global.VipMgr.GetVipType() == EVIP_TYPE.EVT_GOLD)
        {
            // A zero result means no NPC function was found, and no request is sent.
            ushort num = IGlobal.DataMgr.GetNpcFuncByType(2, 1);
            if (num != 0)
            {
                Global.NetworkMgr.ReqNpcShopItemList(0, num);
            }
        }
        else
        {
            // The walk path is refused inside a dungeon, with a notice.
            if (Global.InDungeonMgr.IsInDun)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(0x296));
                return;
            }
            if (!IGlobal.DataMgr.GetNpcDef(this.m_PotionNpcId).HasValue)
            {
                Debug.LogError("npcdef == null");
                return;
            }
            // Auto hunting is stopped before MoveToNPC starts its own movement.
            if (Global.HERO.ObjectState.IsAutoHunting)
            {
                Global.HERO.AutoManager.StopAutoHunting();
            }
            Global.WindowMgr.HideSystemWindow();
            Global.HERO.AutoManager.MoveToNPC(this.m_PotionNpcId, this.m_PotionNpcFieldId);
            CHeroMenuWindow window2 = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
            if ((null != window2) && window2.IsActive())
            {
                window2.OnClose();
            }
        }
    }

    public void OnBtnEnhanced()
    {
        this.Send();
    }

    public override void OnIconClick(CBaseIcon Icon)
    {
        if (this.m_Item != null)
        {
            Global.ItemMgr.ShowToolTip(this.m_Item, EITEM_TOOL_TIP_TYPE.EITTT_EQUIP4, false, 0);
        }
    }

    /// <summary>
    /// Shows a tooltip for the material stored in the icon's Data by SetEnhancedNeedItem: an item
    /// tooltip for Type 0, a booty tooltip for Type 2.
    /// </summary>
    public void OnNeedItemIconClick(CBaseIcon Icon)
    {
        SItemEnhanceMaterial data = (SItemEnhanceMaterial) Icon.Data;
        if (data.Type == 0)
        {
            SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(data.ObjectId);
            if (itemDef != null)
            {
                Global.ItemMgr.ShowSimpleToolTip(itemDef, false, 0f);
            }
        }
        else if (data.Type == 2)
        {
            SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(data.ObjectId);
            if (bootyDef != null)
            {
                Global.BootyMgr.ShowToolTip(bootyDef);
            }
        }
    }

    /// <summary>
    /// Clicking the rate item icon removes the rate item.
    /// </summary>
    public void OnRateItemIconClick(CBaseIcon Icon)
    {
        this.SetRateItem(null);
    }

    /// <summary>
    /// Does nothing while the network is locked or CheckEnhanced fails. The request is sent from
    /// the effect's callback, so it goes out only when ShowWorkEffectFX2 invokes that callback.
    /// </summary>
    private void Send()
    {
        if (!Global.NetworkMgr.IsNetLock())
        {
            if (this.CheckEnhanced())
            {
                Global.ItemMgr.HideToolTip();
                CDirectorWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
                dynamicWindow.ShowWorkEffectFX2(this.m_Item, base.gameObject, new Action(delegate
                {
                    if (this.m_RateItem != null)
                    {
                        Global.NetworkMgr.ReqEnhanceItem(this.m_Item.m_SlotPos, this.m_RateItem.m_SlotPos);
                    }
                    else
                    {
                        // When there is no rate item, 0xffff goes in the rate item slot.
                        Global.NetworkMgr.ReqEnhanceItem(this.m_Item.m_SlotPos, 0xffff);
                    }
                }), 2.5f);
            }
        }
    }

    /// <summary>
    /// Both branches end by reloading the same items. SetItem reads the next row for the new level,
    /// and SetRateItem refreshes the rate item's count.
    /// </summary>
    private void ShowResult()
    {
        if (this.m_bResult)
        {
            CDirectorWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
            dynamicWindow.ShowSuccessEffect(base.gameObject, new Action(delegate
            {
                this.SetItem(this.m_Item);
                this.SetRateItem(this.m_RateItem);
            }), 1f);
        }
        else
        {
            CDirectorWindow window2 = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
            window2.ShowFailEffect(base.gameObject, new Action(delegate
            {
                this.SetItem(this.m_Item);
                this.SetRateItem(this.m_RateItem);
            }), 1f);
        }
    }

    public void UpdateResult(bool bResult)
    {
        // The flag must be stored before ShowResult, which reads it to choose the effect.
        this.m_bResult = bResult;
        this.ShowResult();
    }
}
