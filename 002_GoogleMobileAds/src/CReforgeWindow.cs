/*
 * Lets the player reforge a target item by feeding it material items, and shows the experience and
 * gold cost the materials add. SetItem picks and locks the target. SelectMaterialItem and
 * OnClickMaterialIcon move materials into and out of a fixed row of slots, keeping m_Exp, m_Price
 * and the labels in step, and Clear releases all locks and totals. OnReforge checks the materials
 * and gold, then Send requests the reforge with the slot positions, and UpdateResult and
 * ShowResult play the result effects before reloading the target through SetItem. While a target
 * is set, the inventory window leaves its equipment view; OnCancel switches it back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CReforgeWindow : CWindow
{
    public GameObject m_ItemIconPos;
    public GameObject[] m_MaterialIconPos;
    public UILabel m_ItemName;
    public UILabel m_InfoLabel;
    public UILabel m_ReforgeExp;
    public UILabel m_ReforgeGoldCostLabel;
    public CButtonControl m_UseGoldBtn;
    public CButtonControl m_CancelBtn;
    public UISlider m_ExpSlider;
    public UISlider m_NextExpSlider;
    public UILabel m_Success;
    private CIcon2D m_ItemIcon;
    private CItem m_Item;
    /// <summary>
    /// Number of filled material slots. SelectMaterialItem stops adding when it equals the slot
    /// count, and the gold button is enabled only while it is above zero.
    /// </summary>
    private int m_MaterialCount;
    /// <summary>
    /// Gold cost: the sum over all materials of their exp times PriceRate from the target's reforge
    /// definition.
    /// </summary>
    private ulong m_Price;
    /// <summary>
    /// Running reforge exp. SetItem starts it at the target's current reforge exp and each material
    /// adds to it, so the shown gain is m_Exp minus the current exp.
    /// </summary>
    private uint m_Exp;
    /// <summary>
    /// Multiplier from the last result, stored by UpdateResult and shown as rate + 1.
    /// </summary>
    private float m_ResultRate;
    /// <summary>
    /// One entry per m_MaterialIconPos, built in InitWindow; an entry with a null Item is an empty
    /// slot.
    /// </summary>
    private SMaterialItemInfo[] m_MaterialInfo;

    /// <summary>
    /// Unlocks the target and every material, empties the slots and icons, and zeroes totals,
    /// labels and sliders. It needs the icons InitWindow creates. The success label is not hidden
    /// here; OnActive and SelectMaterialItem do that.
    /// </summary>
    private void Clear()
    {
        if (this.m_Item != null)
        {
            this.m_Item.SetLock(false, true);
        }
        this.m_Item = null;
        this.m_MaterialCount = 0;
        this.m_ResultRate = 0f;
        this.m_ItemIcon.Reset(true);
        for (int i = 0; i < this.m_MaterialInfo.Length; i++)
        {
            if (this.m_MaterialInfo[i].Item != null)
            {
                this.m_MaterialInfo[i].Item.SetLock(false, true);
            }
            this.m_MaterialInfo[i].Item = null;
            this.m_MaterialInfo[i].Icon.Reset(true);
        }
        this.m_ItemName.text = string.Empty;
        this.m_ReforgeExp.text = string.Empty;
        this.m_InfoLabel.text = string.Empty;
        this.m_ReforgeGoldCostLabel.text = string.Empty;
        this.m_ExpSlider.value = 0f;
        this.m_NextExpSlider.value = 0f;
        this.m_Price = 0;
        this.m_Exp = 0;
        this.m_UseGoldBtn.SetEnabled(false, true);
        this.m_CancelBtn.SetEnabled(false, true);
    }

    /// <summary>
    /// Nothing is sent while any network lock is held or when no slot holds a material. After
    /// sending, both buttons are disabled; ResetBtn enables them again.
    /// </summary>
    private void Send()
    {
        if (!Global.NetworkMgr.IsNetLock())
        {
            List<short> itemSlot = new List<short>();
            for (int i = 0; i < this.m_MaterialInfo.Length; i++)
            {
                if (this.m_MaterialInfo[i].Item != null)
                {
                    // Slot positions are narrowed to short for the request.
                    itemSlot.Add((short) this.m_MaterialInfo[i].Item.m_SlotPos);
                }
            }
            if (itemSlot.Count != 0)
            {
                Global.NetworkMgr.ReqReforgeItem(this.m_Item.m_SlotPos, itemSlot);
                this.m_UseGoldBtn.SetEnabled(false, true);
                this.m_CancelBtn.SetEnabled(false, true);
                Global.ItemMgr.HideToolTip();
            }
        }
    }

    public void ResetBtn()
    {
        this.m_UseGoldBtn.SetEnabled(true, true);
        this.m_CancelBtn.SetEnabled(true, true);
    }

    /// <summary>
    /// Stores the rate, then plays the work effect on this window with 1.3f and ShowResult as its
    /// callback.
    /// </summary>
    public void UpdateResult(float Rate)
    {
        this.m_ResultRate = Rate;
        CDirectorWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        dynamicWindow.ShowWorkEffect(base.gameObject, new Action(this.ShowResult), 1.3f);
    }

    private void ShowResult()
    {
        CDirectorWindow dynamicWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        if (dynamicWindow != null)
        {
            Vector3 endPos = new Vector3(40f, -30f, 0f);
            dynamicWindow.ShowSlotSuccessEffect(base.gameObject, this.m_ItemIconPos.transform, endPos, delegate {
                // Unity's overloaded == makes a destroyed window compare equal to null, so the
                // callback exits if the window was destroyed while the effect played.
                if (this == null)
                {
                    return;
                }
                if (this.IsActive())
                {
                    if (this.m_ResultRate > 0f)
                    {
                        // A rate of 0.5 shows "x1.5"; a rate of 0 leaves the label hidden.
                        this.m_Success.text = string.Format("x{0}", this.m_ResultRate + 1f);
                        this.m_Success.gameObject.SetActive(true);
                    }
                    // SetItem clears first, which sets m_Item to null, but the argument already
                    // holds the reference. The same target is therefore reloaded with its new exp,
                    // and every material is released.
                    this.SetItem(this.m_Item);
                }
            });
        }
    }

    /// <summary>
    /// Dropping the target also switches an open inventory back to its equipment view.
    /// </summary>
    public void OnCancel()
    {
        this.Clear();
        CInventoryWindow activeWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
        if ((activeWindow != null) && activeWindow.IsActive())
        {
            activeWindow.SetShowEquip(true);
            activeWindow.UIReset();
        }
    }

    /// <summary>
    /// Returns the first empty slot index, or -1 when every slot is filled.
    /// </summary>
    private int EmptyMaterialSlot()
    {
        for (int i = 0; i < this.m_MaterialInfo.Length; i++)
        {
            if (this.m_MaterialInfo[i].Item == null)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// A reforgeable material (ReforgeId above 0) gives its Exp times MinItemAmount from the
    /// reforge row for its own reforge level. It gives 0 when that row is missing or its
    /// MaxItemAmount or MinItemAmount is 0. Any other material gives Exp times its stack count, for
    /// example Exp 5 with 4 items gives 20. A null item, or one without a definition, gives 0.
    /// </summary>
    protected uint GetMaterialItemExp(CItem MaterialItem)
    {
        if (MaterialItem == null)
        {
            return 0;
        }
        if (!MaterialItem.ItemDef.HasValue)
        {
            return 0;
        }
        if (MaterialItem.ItemDef.Value.ReforgeId > 0)
        {
            SItemReforge? itemReforge = IGlobal.DataMgr.GetItemReforge(MaterialItem.ItemDef.Value.ReforgeId, (byte) MaterialItem.GetReforgeLev());
            if ((itemReforge != null) && (itemReforge.Value.MaxItemAmount > 0))
            {
                ushort minItemAmount = itemReforge.Value.MinItemAmount;
                if ((minItemAmount > 0) && MaterialItem.ItemDef.HasValue)
                {
                    return (MaterialItem.ItemDef.Value.Exp * minItemAmount);
                }
            }
        }
        else
        {
            return (MaterialItem.ItemDef.Value.Exp * MaterialItem.GetItemCount());
        }
        return 0;
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        // Clear runs whether the window opens or closes, so locks are released on both.
        this.Clear();
        this.m_Success.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the material in the clicked slot. The icon's Data holds the slot index that
    /// SelectMaterialItem stored.
    /// </summary>
    public void OnClickMaterialIcon(CBaseIcon Icon)
    {
        if (null != Icon)
        {
            if (this.m_Item != null)
            {
                if (this.m_Item.ItemReforgeDef != null)
                {
                    if (this.m_MaterialInfo != null)
                    {
                        int data = (int) Icon.Data;
                        if ((data < this.m_MaterialInfo.Length) && (this.m_MaterialInfo[data].Item != null))
                        {
                            if (this.m_MaterialInfo[data].Item.ItemDef.HasValue)
                            {
                                this.m_MaterialInfo[data].Item.SetLock(false, true);
                                this.m_MaterialInfo[data].Icon.Reset(true);
                                // The same formula used when adding takes the material's exp and
                                // price back out of the totals.
                                uint materialItemExp = this.GetMaterialItemExp(this.m_MaterialInfo[data].Item);
                                ulong num3 = (ulong) (materialItemExp * this.m_Item.ItemReforgeDef.Value.PriceRate);
                                this.m_Price -= num3;
                                this.m_Exp -= materialItemExp;
                                // When only the target's own exp remains, the label drops the
                                // green "+gain" part.
                                if (this.m_Exp != this.m_Item.GetReforgeExp())
                                {
                                    object[] args = new object[] { this.m_Item.GetReforgeExp(), this.m_Exp - this.m_Item.GetReforgeExp(), this.m_Item.ItemReforgeDef.Value.Exp };
                                    this.m_ReforgeExp.text = string.Format("[FFFFFF]{0}[00ff00]+{1}[FFFFFF] / {2}", args);
                                }
                                else
                                {
                                    object[] numArray2 = new object[] { this.m_Item.GetReforgeExp(), this.m_Item.ItemReforgeDef.Value.Exp };
                                    this.m_ReforgeExp.text = string.Format("[FFFFFF]{0} / {1}", numArray2);
                                }
                                // The slider shows the projected fill; for example, m_Exp 50 of
                                // 100 gives 0.5.
                                this.m_NextExpSlider.value = ((float) this.m_Exp) / ((float) this.m_Item.ItemReforgeDef.Value.Exp);
                                this.m_ReforgeGoldCostLabel.text = this.m_Price.ToString();
                                this.m_MaterialInfo[data].Item = null;
                                this.m_MaterialCount--;
                                if (this.m_MaterialCount <= 0)
                                {
                                    this.m_UseGoldBtn.SetEnabled(false, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any click on the target icon shows its reforge tooltip, even when no target is set.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        Global.ItemMgr.ShowToolTip(this.m_Item, EITEM_TOOL_TIP_TYPE.REFORGE, false, 0);
    }

    public void OnReforge()
    {
        if (this.CheckReforge())
        {
            this.Send();
        }
    }

    /// <summary>
    /// Requires at least one material and, when a hero exists, enough gold for m_Price. With no
    /// hero, only the material check applies.
    /// </summary>
    private bool CheckReforge()
    {
        if (this.m_MaterialCount <= 0)
        {
            return false;
        }
        if ((Global.HERO != null) && !Global.HERO.Money.CheckPoint(EPOINT_TYPE.EPT_GOLD, (long) this.m_Price, true))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Matches by reference, so a null argument matches any empty slot.
    /// </summary>
    public bool IsMaterialItem(CItem Item)
    {
        if (this.m_MaterialInfo == null)
        {
            return false;
        }
        for (int i = 0; i < this.m_MaterialInfo.Length; i++)
        {
            if (Item == this.m_MaterialInfo[i].Item)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsSetReforgeItem()
    {
        if (this.m_Item == null)
        {
            return false;
        }
        return true;
    }

    public CItem mItem =>
        this.m_Item;

    /// <summary>
    /// Creates the target icon and one icon per material anchor, wired to OnIconClick and
    /// OnClickMaterialIcon.
    /// </summary>
    protected override void InitWindow()
    {
        this.m_ItemIcon = Global.WindowMgr.CreateIcon2D(this.m_ItemIconPos, this, "OnIconClick").GetComponent<CIcon2D>();
        this.m_MaterialInfo = new SMaterialItemInfo[this.m_MaterialIconPos.Length];
        for (int i = 0; i < this.m_MaterialIconPos.Length; i++)
        {
            this.m_MaterialInfo[i].Item = null;
            this.m_MaterialInfo[i].Icon = Global.WindowMgr.CreateIcon2D(this.m_MaterialIconPos[i], this, "OnClickMaterialIcon").GetComponent<CIcon2D>();
        }
    }

    /// <summary>
    /// Covers the 36 ability types 0 to 0x23 and writes one line for each type with a non-zero
    /// polishing value. Each line shows the current value and, when the next reforge level changes
    /// it, the gain.
    /// </summary>
    private void SetInfo()
    {
        this.m_InfoLabel.text = string.Empty;
        Dictionary<EITEMABILITY_TYPE, float> itemPolishingAbility = this.m_Item.GetItemPolishingAbility();
        if (itemPolishingAbility != null)
        {
            Dictionary<EITEMABILITY_TYPE, float> dictionary2 = null;
            SItemReforge? itemReforge = IGlobal.DataMgr.GetItemReforge(this.m_Item.ItemDef.Value.ReforgeId, (byte) (this.m_Item.GetReforgeLev() + 1));
            if (itemReforge != null)
            {
                dictionary2 = IGlobal.DataMgr.GetItemAbilitybyDic(itemReforge.Value.AbilityId);
            }
            StringBuilder builder = new StringBuilder();
            // The dictionary indexer throws KeyNotFoundException for a missing key, so every one
            // of these types must be present.
            for (int i = 0; i < 0x24; i++)
            {
                float num2 = itemPolishingAbility[(EITEMABILITY_TYPE) i];
                float num3 = this.m_Item.GetReforgeAbility_Polishingability((EITEMABILITY_TYPE) i);
                float num4 = Global.ItemMgr.Calculate_Ability((EITEMABILITY_TYPE) i, dictionary2, this.m_Item.GetItemPolishingAbility());
                if (num2 != 0f)
                {
                    // Each value is scaled by a factor parsed from interface text 0xdac + i with
                    // the invariant culture, so the decimal separator does not depend on the
                    // device locale.
                    float num5 = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint) (0xdac + i)), System.Globalization.CultureInfo.InvariantCulture);
                    if (builder.Length != 0)
                    {
                        builder.Append("\n");
                    }
                    if (num4 != 0f)
                    {
                        // The current value is (base + reforge part) * factor, and the gain is
                        // (next-level value - reforge part) * factor. When no next-level row
                        // exists, null is passed to Calculate_Ability.
                        builder.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint) (0xce4 + i)), (num2 + num3) * num5);
                        builder.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint) (0xd48 + i)), (num4 - num3) * num5);
                    }
                    else
                    {
                        builder.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint) (0xce4 + i)), (num2 + num3) * num5);
                    }
                }
            }
            this.m_InfoLabel.text = builder.ToString();
        }
    }

    /// <summary>
    /// Needs a target set through SetItem, since m_Item is used without a check. Returns without
    /// change when the target has no reforge definition, every slot is full, or the item is
    /// missing, locked or gives no Exp. Locked items include the target and any materials already
    /// placed.
    /// </summary>
    public void SelectMaterialItem(CItemIcon2D ItemIcon)
    {
        if (this.m_Item.ItemReforgeDef != null)
        {
            if (this.m_MaterialInfo.Length != this.m_MaterialCount)
            {
                if (ItemIcon.m_Item == null)
                {
                    return;
                }
                if (!ItemIcon.m_Item.IsLock())
                {
                    if (ItemIcon.m_Item.ItemDef.Value.Exp == 0)
                    {
                        return;
                    }
                    int index = this.EmptyMaterialSlot();
                    if (index >= 0)
                    {
                        // The next level's row must exist. At the top level, where it does not,
                        // materials are accepted only while the target's exp is below the current
                        // row's Exp.
                        SItemReforge? itemReforge = IGlobal.DataMgr.GetItemReforge(this.m_Item.ItemDef.Value.ReforgeId, (byte) (this.m_Item.GetReforgeLev() + 1));
                        if (itemReforge == null)
                        {
                            itemReforge = IGlobal.DataMgr.GetItemReforge(this.m_Item.ItemDef.Value.ReforgeId, this.m_Item.GetReforgeLev());
                            if (itemReforge == null)
                            {
                                return;
                            }
                            if (this.m_Item.GetReforgeExp() >= itemReforge.Value.Exp)
                            {
                                return;
                            }
                        }
                        if (this.m_Success.gameObject.activeSelf)
                        {
                            this.m_Success.gameObject.SetActive(false);
                        }
                        // Items with the reforge definition's own ItemId are always accepted.
                        // Other items must match its ItemType and, when it is set, its
                        // ItemSubType; an ItemType of 0 accepts any item.
                        if (this.m_Item.ItemReforgeDef.Value.ItemId != ItemIcon.m_Item.m_ItemDefID)
                        {
                            if (this.m_Item.ItemReforgeDef.Value.ItemType != 0)
                            {
                                if (ItemIcon.m_Item.ItemDef.Value.Type != this.m_Item.ItemReforgeDef.Value.ItemType)
                                {
                                    return;
                                }
                                if ((this.m_Item.ItemReforgeDef.Value.ItemSubType != 0) && (ItemIcon.m_Item.ItemDef.Value.SubType != this.m_Item.ItemReforgeDef.Value.ItemSubType))
                                {
                                    return;
                                }
                            }
                        }
                        this.m_MaterialInfo[index].Item = ItemIcon.m_Item;
                        this.m_MaterialInfo[index].Item.SetLock(true, true);
                        // The slot index is stored on the icon so OnClickMaterialIcon can find
                        // this slot again.
                        this.m_MaterialInfo[index].Icon.Data = index;
                        this.m_MaterialInfo[index].Icon.SetItem(this.m_MaterialInfo[index].Item, this.m_MaterialInfo[index].Item.GetItemCount());
                        uint num2 = this.GetMaterialItemExp(this.m_MaterialInfo[index].Item);
                        ulong num3 = (ulong) (num2 * this.m_Item.ItemReforgeDef.Value.PriceRate);
                        this.m_Price += num3;
                        this.m_Exp += num2;
                        // Example: a target with exp 30 of 100 and a material giving 20 makes
                        // m_Exp 50, the label "30+20 / 100" and the slider 0.5. With PriceRate 10,
                        // the cost grows by 200.
                        object[] args = new object[] { this.m_Item.GetReforgeExp(), this.m_Exp - this.m_Item.GetReforgeExp(), this.m_Item.ItemReforgeDef.Value.Exp };
                        this.m_ReforgeExp.text = string.Format("[FFFFFF]{0}[00ff00]+{1}[FFFFFF] / {2}", args);
                        this.m_NextExpSlider.value = ((float) this.m_Exp) / ((float) this.m_Item.ItemReforgeDef.Value.Exp);
                        this.m_ReforgeGoldCostLabel.text = this.m_Price.ToString();
                        this.m_MaterialCount++;
                        if (this.m_MaterialCount > 0)
                        {
                            this.m_UseGoldBtn.SetEnabled(true, true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears first, then accepts only items that have polishing abilities; any other item leaves
    /// the window empty.
    /// </summary>
    public void SetItem(CItem Item)
    {
        this.Clear();
        if (Item != null)
        {
            if (Item.GetItemPolishingAbility() != null)
            {
                this.m_Item = Item;
                this.m_Item.SetLock(true, true);
                this.m_ItemName.text = IGlobal.DataMgr.GetNameText(this.m_Item.ItemDef.Value.NameId);
                this.m_ItemIcon.SetItem(this.m_Item, 0);
                if (this.m_Item.ItemReforgeDef != null)
                {
                    // An Exp of 0 skips the division: the bar is shown full and m_Exp stays 0.
                    if (this.m_Item.ItemReforgeDef.Value.Exp != 0)
                    {
                        this.m_Exp = this.m_Item.GetReforgeExp();
                        object[] args = new object[] { this.m_Item.GetReforgeExp(), this.m_Item.ItemReforgeDef.Value.Exp };
                        this.m_ReforgeExp.text = string.Format("[FFFFFF]{0} / {1}", args);
                        this.m_ExpSlider.value = ((float) this.m_Item.GetReforgeExp()) / ((float) this.m_Item.ItemReforgeDef.Value.Exp);
                        this.m_NextExpSlider.value = this.m_ExpSlider.value;
                    }
                    else
                    {
                        this.m_ExpSlider.value = 1f;
                    }
                }
                this.SetInfo();
                CInventoryWindow activeWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
                if ((activeWindow != null) && activeWindow.IsActive())
                {
                    activeWindow.SetShowEquip(false);
                    activeWindow.UIReset();
                }
                this.m_CancelBtn.SetEnabled(true, true);
            }
        }
    }

    /// <summary>
    /// Array elements are changed in place through m_MaterialInfo[i]; copying an entry into a local
    /// would change only the copy.
    /// </summary>
    private struct SMaterialItemInfo
    {
        public CItem Item;
        public CIcon2D Icon;
    }
}
