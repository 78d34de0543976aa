/*
 * Shows a pet item's tooltip. SetPetInfo fills the icon, name, level, reforge progress and ability
 * text through SetItem and SetPetStatus, then shows the action button only in Reforge or Decompose
 * mode. The item and mode are kept in fields so that OnBtn can pass the item to the matching panel
 * of the active CPetWindow. Both OnBtn actions, like the close button, end in OnCloseBtn, which
 * hides this object and asks the pet window to hide its info.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CPetToolTip : MonoBehaviour
{
    public enum EToolTipType
    {
        View,
        Reforge,
        Decompose,
    }

    public enum EPivotType { EQUIPED, OTHER, }

    public GameObject   m_IconPos;
    public UILabel      m_NameLabel;
    public UILabel      m_LevelLabel;
    public UISlider     m_ReforgeEXP;
    public UILabel      m_ReforgeLabel;
    public UILabel      m_TextLabel;
    public CButtonControl m_Btn;
    public CButtonControl m_CloseBtn;
    /// <summary>
    /// Created on the first SetItem call and reused for every later item.
    /// </summary>
    private CIcon2D     m_Icon = null;
    /// <summary>
    /// Item from the most recent SetPetInfo; OnBtn passes it on, and it stays null when SetPetInfo
    /// got no item.
    /// </summary>
    private CItem       m_Item = null;
    /// <summary>
    /// Mode from the most recent SetPetInfo; it picks what OnBtn does.
    /// </summary>
    private EToolTipType m_Type = EToolTipType.View;

    //--------------------------------------------------------------------------------------------
    public void SetPetInfo(CItem Item, EToolTipType Type, bool bClose = false)
    {
        // Cleared first so a null Item leaves no earlier item for OnBtn to pass on.
        m_Item = null;
        SetItem(Item);
        m_Type = Type;

        switch (m_Type)
        {
            case EToolTipType.View:
                GlobalUtill.GameObjectActive(m_Btn.gameObject, false);
                break;
            case EToolTipType.Reforge:
                GlobalUtill.GameObjectActive(m_Btn.gameObject, true);
                m_Btn.SetText(1264);
                break;
            case EToolTipType.Decompose:
                GlobalUtill.GameObjectActive(m_Btn.gameObject, true);
                m_Btn.SetText(1260);
                break;
        }

        // The close button shows only when the caller asks for it.
        GlobalUtill.GameObjectActive(m_CloseBtn.gameObject, bClose);
    }

    //--------------------------------------------------------------------------------------------
    private void SetItem(CItem Item)
    {
        if (m_Icon == null)
        {
            m_Icon = Global.WindowMgr.CreateIcon2D(m_IconPos, null, null).GetComponent<CIcon2D>();
        }

        // With no item only the icon is hidden; the labels and bar keep their earlier contents.
        if (Item == null)
        {
            GlobalUtill.GameObjectActive(m_Icon.gameObject, false);
            return;
        }

        m_Item = Item;
        m_Icon.SetItem(Item, 0);

        m_NameLabel.text = IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId);
        m_LevelLabel.text = string.Format("Lv.{0}", Item.GetReforgeLev());
        // A null result from SetPetStatus leaves the label with null text.
        m_TextLabel.text = SetPetStatus(Item);


        // Without reforge data the label and bar keep whatever they showed before.
        if (Item.ItemReforgeDef.HasValue)
        {
            m_ReforgeLabel.text = string.Format("[ffffff]{0} / {1}", Item.GetReforgeExp(), Item.ItemReforgeDef.Value.Exp);
            if (Item.ItemReforgeDef.Value.Exp > 0)
            {
                // For example, 30 of 120 exp gives a bar value of 0.25; a required exp of 0 or
                // less takes the branch below and avoids dividing by zero.
                m_ReforgeEXP.value = (float)Item.GetReforgeExp() / (float)Item.ItemReforgeDef.Value.Exp;
            }
            else
            {
                m_ReforgeEXP.value = 0;
            }
        }


        GlobalUtill.GameObjectActive(m_Icon.gameObject, true);
    }

    //------------------------------------------------------------
    private string SetPetStatus(CItem Item)
    {
        // 현재 재단 수치
        Dictionary<EITEMABILITY_TYPE, float> dicAbility = Item.GetItemPolishingAbility();
        if (dicAbility == null) return null;

        StringBuilder sbAbility = new StringBuilder();
        // Ability types 0 to 35 are read by index, so each of them must be a key in the
        // dictionary, or the indexer throws.
        for (int i = 0; i < 36; ++i)
        {
            float fPolishingValue = dicAbility[(EITEMABILITY_TYPE)i];

            float fRefreshValue = Item.GetReforgeAbility_Polishingability((EITEMABILITY_TYPE)i);

            // Abilities with a polished value of 0 are left out, even if they have a refresh
            // value.
            if (fPolishingValue != 0)
            {
                // The multiplier is parsed from text with the invariant culture, so a decimal
                // point reads the same in every locale.
                float fPrefix = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint)(3500 + i)), System.Globalization.CultureInfo.InvariantCulture);

                if (fRefreshValue != 0)
                {
                    // For example, a polished value of 2, a refresh value of 1 and a multiplier of
                    // 0.5 show a total of 1.5, a white base of 1 and a refresh part of 0.5.
                    sbAbility.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)(3300 + i)), (fPolishingValue + fRefreshValue) * fPrefix);
                    sbAbility.Append("[FFFFFF] ");
                    sbAbility.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)(3700 + i)), fPolishingValue * fPrefix);
                    sbAbility.Append("[5CD1E5]");
                    sbAbility.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)(3400 + i)), fRefreshValue * fPrefix);
                }
                else
                {
                    sbAbility.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)(3300 + i)), fPolishingValue * fPrefix);
                }

                sbAbility.AppendLine();
            }
        }

        // A blank line separates the ability lines from the item's own tooltip text, which starts
        // in white.
        sbAbility.AppendLine();
        sbAbility.Append("[FFFFFF]");
        sbAbility.Append(IGlobal.DataMgr.GetGameText(Item.ItemDef.Value.ToolTipId));

        return sbAbility.ToString();
    }

    //--------------------------------------------------------------------------------------------
    public void OnBtn()
    {
        switch (m_Type)
        {
            // Nothing happens here; SetPetInfo hides the button in this mode.
            case EToolTipType.View:
                break;
            case EToolTipType.Reforge:
                CPetWindow Pset = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PetWindow);
                if (Pset != null && Pset.IsActive() && Pset.m_Reforge != null)
                {
                    Pset.m_Reforge.SelectMaterialItem(m_Item);
                }
                // The tooltip closes even when the pet window or its panel is missing and the item
                // was not passed on.
                OnCloseBtn();
                break;
            case EToolTipType.Decompose:
                CPetWindow Pset2 = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PetWindow);
                if (Pset2 != null && Pset2.IsActive() && Pset2.m_Decompose != null)
                {
                    Pset2.m_Decompose.SetItem(m_Item);
                }

                OnCloseBtn();
                break;
        }
    }

    //--------------------------------------------------------------------------------------------
    public void OnCloseBtn()
    {
        // The tooltip is hidden before the pet window is told to hide its info.
        GlobalUtill.GameObjectActive(gameObject, false);
        CPetWindow Pset = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PetWindow);
        if (Pset != null && Pset.IsActive())
        {
            Pset.HideInfo();
        }
    }
}
