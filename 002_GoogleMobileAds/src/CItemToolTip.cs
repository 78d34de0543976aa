/*
 * Shows a tooltip for one inventory item: header labels (name, grade, sub-type, class and level
 * limits, gear score), a tabbed ability area with socket option slots, durability and price, a
 * live remaining-time label, and a row of action buttons. SetItemToolTip clears the panel, then
 * fills the header, then the durability and price block, then the ability area, and last the
 * buttons; each button's action code is stored in its m_TempData. A button press comes back
 * through OnBtnTip into TipButtonFunction, which acts on m_Item through the global managers or
 * through other windows. Most formatting methods reuse the one SB builder, and the current item,
 * the remembered tab index and two coroutines started by name are shared between calls. InitWindow
 * must run before any of this, because it creates the icons the other methods write to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class CItemToolTip : CWindow
{
  #region Type Define
  #endregion


  #region Variable
  /// <summary>
  /// Set from outside this class. This window only hides or closes it, which happens in OnBtnClose
  /// and after many of the button actions.
  /// </summary>
  [HideInInspector]
  public CItemInfoWindow m_ItemInfoWindow = null;


  public UILabel m_ItemName = null;
  public UISprite m_ItemIconPos = null;
  /// <summary>
  /// Created at runtime by InitWindow as a child of m_ItemIconPos. Every header refresh resets it
  /// and then points it at the shown item or definition.
  /// </summary>
  private CIcon2D m_ItemIcon = null;

  public UILabel m_ItemType = null;
  public UILabel m_ItemClass = null;
  public UILabel m_ItemLv = null;
  public UILabel m_ItemItemGearscore = null;
  public UILabel m_ItemGrade = null;

  // 제련 
  public UISlider m_ReforgeEXP = null;
  public UILabel m_ReforgeEXPLabel = null;

  public GameObject m_Tap = null;
  /// <summary>
  /// Indexes 0 to 4 are used as fixed tabs that match OnTab0 to OnTab4 and m_SelectTapIdx, so the
  /// array needs at least five toggles.
  /// </summary>
  public UIToggle[] m_TabBtn = null;

  public GameObject m_Ability = null;
  public UILabel m_AbilityTitle = null;
  /// <summary>
  /// The new modifier hides an inherited member of the same name. Code that works through a CWindow
  /// reference reaches the base member, not this label.
  /// </summary>
  new public UILabel m_AbilityLabel = null;

  public GameObject m_Socket = null;
  /// <summary>
  /// ClearAbility and SetCraftAbility index m_SocketIcon with the same index they use for this
  /// array, so this array must not be longer than m_SocketIconPos.
  /// </summary>
  public UILabel[] m_SocketLabel = null;
  public UISprite[] m_SocketIconPos = null;
  /// <summary>
  /// Holds one icon per socket position, built in InitWindow at 40 by 40. SetCraftAbility puts each
  /// option item's icon at the matching socket index.
  /// </summary>
  private CIcon2D[] m_SocketIcon = null;


  public GameObject m_Other = null;
  public UILabel m_PriceLabel = null;
  public UILabel m_LifeTimeLabel = null;

  public GameObject m_Buttons = null;
  /// <summary>
  /// The SetButton methods use slots 0 to 3 by index. Each slot's m_TempData holds the EBUTTON_FUNC
  /// that OnBtnTip later dispatches.
  /// </summary>
  public CButtonControl[] m_TipButtons = null;
  /// <summary>
  /// Bound to SELL in most use-type layouts, and put back to NONE by ClearButton.
  /// </summary>
  public CButtonControl m_Delete = null;


  /// <summary>
  /// Clear does not reset this, so the next item opens on the tab chosen last. ResetTab changes it
  /// only when that tab is disabled, or when tab 0 has nothing to show. ClearTabIdx puts it back to
  /// 0.
  /// </summary>
  private int m_SelectTapIdx = 0;
  /// <summary>
  /// The item being shown. It stays null when only a definition is shown through the SItemDEF
  /// overload. The tab handlers, the lifetime coroutine and TipButtonFunction read this field
  /// rather than a parameter.
  /// </summary>
  private CItem m_Item = null;

  /// <summary>
  /// One builder shared by the formatting methods and the lifetime coroutine. Each user clears it
  /// before writing. Unity resumes coroutines only at their yield points on the main thread, so the
  /// coroutine never cuts into a formatting method halfway through a build.
  /// </summary>
  protected StringBuilder SB = new StringBuilder();
  #endregion


  #region Property
  public CItem mItem { get { return m_Item; } }
  #endregion
  
  
  #region Control Function
  /// <summary>
  /// Must run before any Set or Clear call, because ClearInfo and ClearAbility use the icons
  /// created here. It ends with Clear so the panel starts out empty.
  /// </summary>
  override protected void InitWindow()
  {
    m_ItemIcon = Global.WindowMgr.CreateIcon2D(m_ItemIconPos.gameObject).GetComponent<CIcon2D>();

    // Sized from the positions array, so each socket position owns exactly one icon.
    m_SocketIcon = new CIcon2D[m_SocketIconPos.Length];
    for (int i = 0; i < m_SocketIconPos.Length; ++i)
    {
      m_SocketIcon[i] = Global.WindowMgr.CreateIcon2D(m_SocketIconPos[i].gameObject).GetComponent<CIcon2D>();
      m_SocketIcon[i].SetSize(40, 40);
    }

    Clear();
  }

  /// <summary>
  /// Lets a caller open the next item on tab 0 instead of the tab chosen last.
  /// </summary>
  public void ClearTabIdx()
  {
    m_SelectTapIdx = 0;
  }

  /// <summary>
  /// bSelectClear decides whether the previous item's linked inventory icon loses its selection
  /// highlight. SetItemToolTip passes false when the same item is shown again, so its highlight
  /// stays on. After that, every display section is emptied and the tab bar is hidden.
  /// </summary>
  private void Clear(bool bSelectClear = true)
  {
    if (bSelectClear == true && m_Item != null)
    {
      if (m_Item.LinkIcon != null)
        m_Item.LinkIcon.SetSelect(false);
    }
    m_Item = null;

    ClearInfo();
    ClearAbility();
    ClearOther();
    ClearButton();

    m_Tap.gameObject.SetActive(false);

    // With its default argument, ResetTimer calls any pending timer callback with false. So
    // showing a new item or clearing the panel cancels a running timer.
    ResetTimer();
  }

  /// <summary>
  /// Leaves m_ReforgeEXP alone; SetInfo_Item(SItemDEF?, float, float) hides that bar itself.
  /// </summary>
  private void ClearInfo()
  {
    m_ItemName.text = string.Empty;
    m_ItemType.text = string.Empty;
    m_ItemClass.text = string.Empty;
    m_ItemLv.text = string.Empty;
    m_ItemItemGearscore.text = string.Empty;
    m_ItemGrade.text = string.Empty;

    m_ItemIcon.Reset();
  }

  /// <summary>
  /// Passing DisableSocket as false keeps the socket block visible, which SetCraftAbility needs
  /// while it refills the slots. The loop runs over m_SocketLabel but also indexes m_SocketIcon, so
  /// it relies on the two arrays lining up.
  /// </summary>
  private void ClearAbility(bool DisableSocket = true)
  {
    m_AbilityTitle.text = string.Empty;
    m_AbilityLabel.text = string.Empty;

    if (DisableSocket == true)
      m_Socket.SetActive(false);
    for (int i = 0; i < m_SocketLabel.Length; ++i)
    {
      m_SocketLabel[i].text = string.Empty;
      m_SocketIcon[i].SetDefaultSprite();
    }
  }

  private void ClearOther()
  {
    m_PriceLabel.text = string.Empty;
    m_LifeTimeLabel.text = string.Empty;
    // The name must match the string SetOther passed to StartCoroutine. Unity stops a coroutine by
    // name only if it was started by name.
    StopCoroutine("Coroutine_LifeTime");
  }

  /// <summary>
  /// Hides every tip button, the button row and the delete button, and sets each action back to
  /// NONE. This way no button keeps the previous item's action.
  /// </summary>
  private void ClearButton()
  {
    for (int i = 0; i < m_TipButtons.Length; ++i)
    {
      if (m_TipButtons[i] != null)
      {
        m_TipButtons[i].gameObject.SetActive(false);
        m_TipButtons[i].m_TempData = EBUTTON_FUNC.NONE;
      }
    }
    m_Buttons.gameObject.SetActive(false);

    m_Delete.gameObject.SetActive(false);
    m_Delete.m_TempData = EBUTTON_FUNC.NONE;
  }


  /// <summary>
  /// Every show or hide goes through ResetTimer, so a timer set for an earlier display ends with
  /// its callback receiving false.
  /// </summary>
  override public void OnActive(bool bActive)
  {
    base.OnActive(bActive);

    ResetTimer();
  }

  /// <summary>
  /// Path for a bare definition. There is no CItem, so m_Item stays null after Clear. The default
  /// gear score is passed as 0, which means no default/added breakdown, and ClearButton leaves no
  /// buttons.
  /// </summary>
  public void SetItemToolTip(SItemDEF? Def, SItemOwner? ItemOwner, EITEM_TOOL_TIP_TYPE Type, bool bCompare)
  {
    Clear();

    SetInfo_Item(Def, Global.ItemMgr.Calculate_ItemGearscore(Def, ItemOwner), 0);
    SetOther(Def);

    SetTab(Def);

    ClearButton();
  }
  /// <summary>
  /// Clear runs before m_Item is replaced, so it can still remove the old item's icon highlight. It
  /// removes it only when a different item arrives.
  /// </summary>
  public void SetItemToolTip(CItem Item, SItemOwner? ItemOwner, EITEM_TOOL_TIP_TYPE Type, bool bCompare = false)
  {
    Clear(m_Item != Item ? true : false);

    // Must be assigned before SetInfo_Item, because the reforge bar code there reads m_Item
    // instead of its parameter.
    m_Item = Item;

    SetInfo_Item(Item, ItemOwner);

    // In comparison mode the icon gets the equipped marker, and the button block below is skipped.
    if (bCompare == true)
      m_ItemIcon.SetEquip(true);

    SetOther(m_Item);

    SetTab(m_Item);

    ClearButton();

    // A locked item gets no buttons. TipButtonFunction locks the item while a rename, country
    // change or dungeon reset request is pending, so the same ticket is not offered again
    // meanwhile.
    if (bCompare == false && m_Item.IsLock() == false)
      SetButton(Item.ItemDef, Item, Type);
  }

  /// <summary>
  /// Picks what fills the ability area from the item's type. Equipment and costume types show the
  /// tab bar, and ResetTab turns one tab toggle on for the OnTab handlers to act on. Special items
  /// show their total abilities, when they have an ability id, followed by the tooltip text. Every
  /// other type shows the tooltip text alone.
  /// </summary>
  private void SetTab(CItem Item)
  {
    // An item without a definition leaves the ability area as Clear left it.
    if (Item.ItemDef == null)
      return;

    switch (Item.ItemDef.Value.Type)
    {
      // 장비
      case (byte)EITEM_TYPE.DEFENCE:
      case (byte)EITEM_TYPE.ORNAMENTS:
      case (byte)EITEM_TYPE.ITEM_TYPE_WEAPON:
      // 코스튬
      case (byte)EITEM_TYPE.ITEM_TYPE_COSTUME:
        {
          m_Tap.gameObject.SetActive(true);
          ResetTab(Item.ItemDef);
        }
        break;
      case (byte)EITEM_TYPE.SPECIAL:
        {
          m_Tap.gameObject.SetActive(false);

          if (Item.ItemDef.Value.AbilityId > 0)
          {
            // 속성석
            SetAllAbility(m_Item);
          }
          // With IsTab false, SetToolTip keeps any label text written by SetAllAbility above and
          // appends the tooltip under it.
          SetToolTip(Item.ItemDef, false);
        }
        break;

      // 툴팁 관련 아님
      default:
        {
          m_Tap.gameObject.SetActive(false);
          SetToolTip(Item.ItemDef, false);
        }
        break;
    }
  }

  /// <summary>
  /// Counterpart of SetTab(CItem) for a bare definition. With no instance there are no enhance,
  /// polishing or craft values, so equipment gets the definition's base abilities instead of tab
  /// views.
  /// </summary>
  private void SetTab(SItemDEF? Def)
  {
    if (Def == null)
      return;

    switch (Def.Value.Type)
    {
      // 장비
      case (byte)EITEM_TYPE.DEFENCE:
      case (byte)EITEM_TYPE.ORNAMENTS:
      case (byte)EITEM_TYPE.ITEM_TYPE_WEAPON:
      // 코스튬
      case (byte)EITEM_TYPE.ITEM_TYPE_COSTUME:
        {
          m_Tap.gameObject.SetActive(true);
          // SetBaseAbility ends by hiding m_Tap. So for a bare definition, the tab bar made active
          // just above ends up hidden, and the base ability text shows without tabs.
          SetBaseAbility(Def);
        }
        break;
      case (byte)EITEM_TYPE.SPECIAL:
        {
          m_Tap.gameObject.SetActive(false);

          if (Def.Value.AbilityId > 0)
            SetBaseAbility(Def);  // 속성석

          SetToolTip(Def, false);
        }
        break;

      // 툴팁 관련 아님
      default:
        {
          m_Tap.gameObject.SetActive(false);
          SetToolTip(Def, false);
        }
        break;
    }
  }

  /// <summary>
  /// Fills the header from the item's definition using both the item's gear score and its default
  /// gear score, so the shared overload can show the difference. It then draws the icon from the
  /// instance instead of the definition.
  /// </summary>
  private void SetInfo_Item(CItem Item, SItemOwner? ItemOwner)
  {
    SetInfo_Item(Item.ItemDef, Global.ItemMgr.Calculate_ItemGearscore(Item, ItemOwner), Global.ItemMgr.Calculate_ItemGearscore_Default(Item, ItemOwner));

    m_ItemIcon.SetItem(Item);

    // 제작정보
    if(Item.ItemReforgeDef != null)
    {
      // The reforge bar appears only for items that have a reforge definition and an ARTI
      // sub-type; for others it stays hidden by the call above. Example: 30 exp out of 120 shows
      // "30 / 120" and a bar value of 0.25. A requirement of 0 sets the bar to 0 instead of
      // dividing by zero.
      if(Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ARTI)
      {
        m_ReforgeEXP.gameObject.SetActive(true);
        // 경험치
        m_ReforgeEXPLabel.text = string.Format("[ffffff]{0} / {1}", m_Item.GetReforgeExp(), m_Item.ItemReforgeDef.Value.Exp);
        if(m_Item.ItemReforgeDef.Value.Exp > 0)
          m_ReforgeEXP.value = m_Item.GetReforgeExp() / (float)m_Item.ItemReforgeDef.Value.Exp;
        else
          m_ReforgeEXP.value = 0.0f;
      }
    }
  }

  private void SetInfo_Item(SItemDEF? Def, SItemOwner? ItemOwner)
  {
    SetInfo_Item(Def, Global.ItemMgr.Calculate_ItemGearscore(Def, ItemOwner), 0);
  }
  /// <summary>
  /// Def must hold a value, because Def.Value throws InvalidOperationException on an empty
  /// nullable. ClearInfo runs first, so any field this method leaves untouched (class, level, gear
  /// score) shows nothing rather than the previous item's value.
  /// </summary>
  private void SetInfo_Item(SItemDEF? Def, float ItemGearscore, float DefaultItemGearscore)
  {
    ClearInfo();

    m_ItemIcon.SetItem(Def);
    m_ReforgeEXP.gameObject.SetActive(false);

    SB.Clear();

    // 아이템 이름
    m_ItemName.text = IGlobal.DataMgr.GetNameText(Def.Value.NameId);

    // 아이템 등급
    switch (Def.Value.Type)
    {
      // Only equipment and costume types show a grade; every other type clears the label.
      case (byte)EITEM_TYPE.DEFENCE:
      case (byte)EITEM_TYPE.ORNAMENTS:
      case (byte)EITEM_TYPE.ITEM_TYPE_WEAPON:
      case (byte)EITEM_TYPE.ITEM_TYPE_COSTUME:
        {
          m_ItemGrade.text = SetItemGrade((EITEM_GRADE)Def.Value.Grade);
        }
        break;
      default:
        {
          m_ItemGrade.text = string.Empty;
        }
        break;
    }

    SB.Clear();
    // The type line's text id is offset by the sub-type. For example, sub-type 3 reads interface
    // text ITEM_SUB_TYPE + 3.
    SB.AppendFormat("{0} : {1}",
      IGlobal.DataMgr.GetInterFaceText(499),
      IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ITEM_SUB_TYPE + Def.Value.SubType));
    // 장비 타입
    m_ItemType.text = SB.ToString();

    // When no limit definition is found, class and level stay empty from ClearInfo.
    SItemLimit? LimitDef = IGlobal.DataMgr.GetItemLimit(Def.Value.LimitId);
    if (LimitDef.HasValue)
    {
      #region Item Limit
      if (LimitDef.Value.Class != 0)
      {
        SB.Clear();
        // The class name id is Class * 100 + 10000, so class 2 reads name text 10200. A class of 0
        // leaves the label empty.
        SB.AppendFormat("{0} : {1}",
          IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.CLASS_TYPE),
          IGlobal.DataMgr.GetNameText((uint)(LimitDef.Value.Class * 100 + 10000)));
        m_ItemClass.text = SB.ToString();
      }

      // The level format depends on which bounds are non-zero. MinLev 10 with MaxLev 0 gives
      // "{level text} : 10". MinLev 0 with MaxLev 50 gives "{level text} : ~ 50". 10 and 50 give
      // "{level text} : 10 ~ 50", and both zero give an empty label.
      if (LimitDef.Value.MinLev != 0 && LimitDef.Value.MaxLev == 0)
      {
        SB.Clear();
        SB.AppendFormat("{0} : {1}",
          IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.LEVEL),
          LimitDef.Value.MinLev);
        m_ItemLv.text = SB.ToString();
      }
      else if (LimitDef.Value.MinLev == 0 && LimitDef.Value.MaxLev != 0)
      {
        SB.Clear();
        SB.AppendFormat("{0} : ~ {1}",
          IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.LEVEL),
          LimitDef.Value.MaxLev);
        m_ItemLv.text = SB.ToString();
      }
      else if (LimitDef.Value.MinLev != 0 && LimitDef.Value.MaxLev != 0)
      {
        SB.Clear();
        SB.AppendFormat("{0} : {1} ~ {2}",
          IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.LEVEL),
          LimitDef.Value.MinLev, LimitDef.Value.MaxLev);
        m_ItemLv.text = SB.ToString();
      }
      else
        m_ItemLv.text = string.Empty;
      #endregion
    }

    // A gear score of 0 leaves the line empty. The [RRGGBB] prefixes are NGUI colour tags. The
    // breakdown appears only when a non-zero default differs from the total: a total of 120 with a
    // default of 100 shows 120, then 100 in white, then the added 20 in green.
    if(ItemGearscore != 0.0f)
    {
      SB.Clear();
      SB.Append("[FFBB00]");
      SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.ITEM_GEAR_SCORE), ItemGearscore);
      if(DefaultItemGearscore != 0 && DefaultItemGearscore != ItemGearscore)
      {
        SB.Append("[FFFFFF] ");
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ABILITY_DEFAULT), DefaultItemGearscore);
        SB.Append("[00FF00] ");
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ABILITY_ADD), (ItemGearscore - DefaultItemGearscore));
      }
      m_ItemItemGearscore.text = SB.ToString();
    }
  }

  /// <summary>
  /// IsTab true means a tab press: the ability area and sockets are cleared first and the label
  /// width is set to 310. IsTab false gives width 400 and keeps any text already in the label above
  /// the tooltip, such as a special item's abilities. That kept text ends with [-], which closes an
  /// NGUI colour tag left open.
  /// </summary>
  private void SetToolTip(SItemDEF? Def, bool IsTab = true)
  {
    SB.Clear();

    if (IsTab == true)
    {
      ClearAbility();
      m_AbilityLabel.width = 310;
    }
    else
    {
      m_AbilityLabel.width = 400;
    }

    if (!string.IsNullOrEmpty(m_AbilityLabel.text) && !IsTab)
    {
      SB.Append(m_AbilityLabel.text);
      SB.Append("[-]");
      SB.AppendLine();
    }

    SB.Append(IGlobal.DataMgr.GetGameText(Def.Value.ToolTipId));
    SB.Append("[-]");

    // The sub tooltip goes on its own line and only when its id is non-zero. The main tooltip id
    // is looked up even when it is 0.
    if(Def.Value.SubToolTipId != 0)
    {
      SB.AppendLine();
      SB.Append(IGlobal.DataMgr.GetGameText(Def.Value.SubToolTipId));
    }

    m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.ITEM_TOOL_TIP_TITLE);
    m_AbilityLabel.text = SB.ToString();
  }

  /// <summary>
  /// Maps grades A to D to their interface text. Any other grade returns an empty string without a
  /// lookup.
  /// </summary>
  private string SetItemGrade(EITEM_GRADE Grade)
  {
    UInt32 TextId = 0;
    switch (Grade)
    {
      case EITEM_GRADE.A: TextId = (UInt32)EINTERFACE_TEXT.ITEM_GRADE_A; break;
      case EITEM_GRADE.B: TextId = (UInt32)EINTERFACE_TEXT.ITEM_GRADE_B; break;
      case EITEM_GRADE.C: TextId = (UInt32)EINTERFACE_TEXT.ITEM_GRADE_C; break;
      case EITEM_GRADE.D: TextId = (UInt32)EINTERFACE_TEXT.ITEM_GRADE_D; break;
      default: return string.Empty;
    }
    return IGlobal.DataMgr.GetInterFaceText(TextId);
  }

  

  /// <summary>
  /// Builds the base ability list straight from the definition's ability table. It serves
  /// bare-definition tooltips. Each non-zero ability is multiplied by its display rate: a value of
  /// 50 with a rate of 0.1 is written as 5 through the ABILITY_BEGIN + idx format.
  /// </summary>
  private void SetBaseAbility(SItemDEF? Def)
  {
    ClearAbility();

    SB.Clear();

    var Ability = IGlobal.DataMgr.GetItemAbilitybyDic(Def.Value.AbilityId);
    // A missing ability table leaves the label empty, and the title step below is then skipped
    // too.
    if (Ability != null)
    {
      for (int idx = (byte)EITEMABILITY_TYPE.BEGIN;
           idx < (byte)EITEMABILITY_TYPE.END;
           ++idx)
      {
        float fAbility = Ability[(EITEMABILITY_TYPE)idx];
        if (fAbility != 0)
        {
          // The display multiplier for each ability is stored as text and parsed with
          // Convert.ToSingle. The text must parse as a number in the invariant culture, or this
          // throws.
          float fAbilityRate = Convert.ToSingle(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_RATE_BEGIN + idx)), System.Globalization.CultureInfo.InvariantCulture);

          SB.AppendFormat(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_BEGIN + idx)),
            fAbility * fAbilityRate);

          // Every entry is followed by a newline unless it sits at the last index. So the text
          // ends with a trailing newline whenever the last non-zero ability is not at END - 1.
          if (idx + 1 < (byte)EITEMABILITY_TYPE.END)
            SB.Append("\n");
        }
      }
    }

    m_AbilityLabel.text = SB.ToString();

    // The title is set only when there is text, so an item with no non-zero ability leaves both
    // labels empty.
    if (m_AbilityLabel.text.Length > 0)
      m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.BASE_ABILITY_TITLE);

    // Hides the tab bar even when the caller has just shown it; see SetTab(SItemDEF?).
    m_Tap.gameObject.SetActive(false);
  }

  /// <summary>
  /// Tab 1 view of an instance: base abilities plus enhancement. Only abilities with a non-zero
  /// base appear, so an enhancement on an ability whose base is 0 is not shown. With base 100,
  /// enhance 20 and rate 1, the line shows the total 120, then 100 in white through ABILITY_DEFAULT
  /// + idx, then 20 in green through ABILITY_ADD + idx.
  /// </summary>
  private void SetBaseAbility(CItem Item)
  {
    ClearAbility();

    SB.Clear();

    for (int idx = (byte)EITEMABILITY_TYPE.BEGIN;
         idx < (byte)EITEMABILITY_TYPE.END;
         ++idx)
    {
      float fDefault = Item.GetItemBaseAbility((EITEMABILITY_TYPE)idx);
      float fEnhance = Item.GetItemEnhanceAbility((EITEMABILITY_TYPE)idx);
      if (fDefault != 0)
      {
        float fAbilityRate = Convert.ToSingle(
          IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_RATE_BEGIN + idx)), System.Globalization.CultureInfo.InvariantCulture);

        if (fEnhance != 0)
        {
          SB.AppendFormat(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_BEGIN + idx)),
            (fDefault + fEnhance) * fAbilityRate);
          SB.Append("[FFFFFF] ");
          SB.AppendFormat(
          IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_DEFAULT + idx)),
          fDefault * fAbilityRate);
          SB.Append("[00FF00] ");
          SB.AppendFormat(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_ADD + idx)),
            fEnhance * fAbilityRate);
        }
        else
        {
          SB.AppendFormat(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_BEGIN + idx)),
            (fDefault) * fAbilityRate);
        }

        SB.AppendFormat("\n");
      }
    }

    m_AbilityLabel.text = SB.ToString();
    m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.EXTRACT_ITEM_ABILITY);
  }

  /// <summary>
  /// Tab 2 view: polishing abilities plus the reforge polishing bonus, laid out like SetBaseAbility
  /// but with [5CD1E5] for the bonus. The title is set before the null check, so an item without
  /// polishing data shows the title over an empty label.
  /// </summary>
  private void SetAddAbility(CItem Item)
  {
    ClearAbility();

    m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.REFORGE_ITEM_ABILITY);

    Dictionary<EITEMABILITY_TYPE, float> Ability = Item.GetItemPolishingAbility();
    if (Ability == null)
      return;

    SB.Clear();

    for (int idx = (int)EITEMABILITY_TYPE.BEGIN;
         idx < (int)EITEMABILITY_TYPE.END;
         ++idx)
    {
      // The Dictionary indexer throws KeyNotFoundException for a missing key. So the polishing
      // dictionary must hold an entry for every type from BEGIN to END - 1.
      float fDefault = Ability[(EITEMABILITY_TYPE)idx];
      // Reads the bonus from m_Item, not Item. OnTab2 passes m_Item, so both are the same item
      // there.
      float fPolishing = m_Item.GetReforgeAbility_Polishingability((EITEMABILITY_TYPE)idx);

      if (fDefault != 0)
      {
        float fAbilityRate = Convert.ToSingle(
          IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_RATE_BEGIN + idx)), System.Globalization.CultureInfo.InvariantCulture);

        if (fPolishing != 0)
        {
          SB.AppendFormat(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_BEGIN + idx)),
            (fDefault + fPolishing) * fAbilityRate);
          SB.Append("[FFFFFF] ");
          SB.AppendFormat(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_DEFAULT + idx)),
            (fDefault) * fAbilityRate);
          SB.Append("[5CD1E5]");
          SB.AppendFormat(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_ADD + idx)),
            fPolishing * fAbilityRate);
        }
        else
        {
          SB.AppendFormat(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_BEGIN + idx)),
            (fDefault) * fAbilityRate);
        }

        SB.AppendFormat("\n");
      }
    }

    m_AbilityLabel.text = SB.ToString();
  }

  /// <summary>
  /// Tab 3 view: one text block per socket slot, listing that slot's craft option abilities next to
  /// the option item's icon. ClearAbility(false) keeps the socket block's visibility while the
  /// slots are refilled. Afterwards the block is shown only if at least one slot was filled.
  /// </summary>
  private void SetCraftAbility(CItem Item)
  {
    ClearAbility(false);

    bool bOption = false;
    SB.Clear();

    // These returns come after ClearAbility. A missing item or definition therefore leaves empty
    // labels, and the socket block stays as it was.
    if (m_Item == null)
      return;

    if (m_Item.ItemDef == null)
      return;

    for (int i = 0; i < m_SocketIcon.Length; ++i)
    {
      // A slot is skipped when it holds no option, when its option item has no definition, when
      // the item's craft definition is missing, or when the option item is the craft definition's
      // own non-zero ItemId. A skipped slot keeps the default sprite and the empty label set by
      // ClearAbility.
      var oi = Item.GetOptionItem(i);
      if (oi == null)
      {
        continue;
      }
      UInt16 itemDefID = (oi).Value.OptionItemId;

      var itemDef = IGlobal.DataMgr.GetItemDef(itemDefID);
      if (itemDef == null)
      {
        continue;
      }

      var craftDef = IGlobal.DataMgr.GetItemCraft(m_Item.ItemDef.Value.CraftId, m_Item.ItemDef.Value.Grade);
      if (craftDef == null)
      {
        continue;
      }

      if (craftDef.Value.ItemId != 0 && itemDef.Value.Id == craftDef.Value.ItemId)
      {
        continue;
      }

      m_SocketIcon[i].SetBackSprite(itemDef.Value.IconId);

      bOption = true;

      // Works the same as SB.Clear(): each slot starts with an empty builder, so lines do not
      // carry over from the previous slot.
      if (SB.Length > 0)
        SB.Remove(0, SB.Length);
      for (int idx = (int)EITEMABILITY_TYPE.BEGIN;
           idx < (int)EITEMABILITY_TYPE.END;
           ++idx)
      {
        float fOption = Item.GetCraftAbility((EITEMABILITY_TYPE)idx, i);
        if (fOption != 0)
        {
          float fAbilityRate = Convert.ToSingle(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_RATE_BEGIN + idx)), System.Globalization.CultureInfo.InvariantCulture);

          SB.AppendFormat(
            IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_BEGIN + idx)),
            fOption * fAbilityRate);
          SB.Append("\n");
        }
      }

      // A slot whose options are all zero keeps its empty label. It still gets its icon and still
      // counts toward showing the socket block.
      if(SB.Length != 0)
        m_SocketLabel[i].text = SB.ToString();
    }
    m_Socket.SetActive(bOption);

    // Because the same label objects are reused between items, the last socket label must be
    // hidden for type value 13 and shown again for every other type.
    if (m_Item.ItemDef.Value.Type == 13)
    {
      // 옵션 슬롯이 0번 슬롯만 있는 아이템일 경우,
      if (m_SocketLabel[m_SocketLabel.Length - 1].gameObject.activeSelf == true)
        m_SocketLabel[m_SocketLabel.Length - 1].gameObject.SetActive(false);
    }
    else
    {
      if (m_SocketLabel[m_SocketLabel.Length - 1].gameObject.activeSelf == false)
        m_SocketLabel[m_SocketLabel.Length - 1].gameObject.SetActive(true);
    }

    // 튜닝
    m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.CRAFT_ITEM_ABILITY);
  }

  /// <summary>
  /// Tab 0 view: one line for each ability type with a non-zero total value.
  /// GetItemPolishingAbility only acts as a gate here: when it returns null, the area stays cleared
  /// and gets no title.
  /// </summary>
  private void SetAllAbility(CItem Item)
  {
    ClearAbility();

    Dictionary<EITEMABILITY_TYPE, float> Ability = Item.GetItemPolishingAbility();
    if (Ability == null)
      return;

    SB.Clear();

    for (int idx = (int)EITEMABILITY_TYPE.BEGIN;
         idx < (int)EITEMABILITY_TYPE.END;
         ++idx)
    {
      float fAbility = Item.GetItemAllAbility((EITEMABILITY_TYPE)idx);
      // The rate text is parsed for every index, even where the ability is zero. So each rate text
      // in the range must parse, or Convert.ToSingle throws FormatException.
      float fAbilityRate = Convert.ToSingle(
        IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_RATE_BEGIN + idx)), System.Globalization.CultureInfo.InvariantCulture);

      if (fAbility != 0)
      {
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)(EINTERFACE_TEXT.ABILITY_BEGIN + idx)),
            (fAbility) * fAbilityRate);

        SB.AppendFormat("\n");
      }
    }

    m_AbilityLabel.text = SB.ToString();
    m_AbilityTitle.text = IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.BASE_ABILITY_TITLE);
  }

  /// <summary>
  /// Shows durability as current over maximum with group separators, for example 1234 of 2000 as
  /// "1,234 / 2,000" in an English culture, and only when the definition's maximum is above 0.
  /// Price is always shown. Items with a non-zero SpanType also show the remaining-time label
  /// driven by Coroutine_LifeTime.
  /// </summary>
  private void SetOther(CItem Item)
  {
    ClearOther();

    SB.Clear();

    // 내구도
    if (Item.ItemDef.Value.Durability > 0)
    {
      SB.AppendFormat("{0} : {1:n0} / {2:n0}",
        IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ITEM_OTHER_DURABILITY),
        Item.GetDurability(), Item.ItemDef.Value.Durability);
      SB.AppendLine();
    }

    // 아이템 가격
    SB.AppendFormat("{0} : {1:n0}", 
      IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ITEM_OTHER_PRICE),
      Item.ItemDef.Value.Price);
    m_PriceLabel.text = SB.ToString();

    // 유효기간
    if (Item.ItemDef.Value.SpanType != 0)
    {
      m_LifeTimeLabel.gameObject.SetActive(true);

      // Stopping before starting means reopening a tooltip never leaves two copies writing to the
      // same label.
      StopCoroutine("Coroutine_LifeTime");
      StartCoroutine("Coroutine_LifeTime");
    }
  }

  /// <summary>
  /// Version for a bare definition: it shows only the maximum durability and never starts the
  /// lifetime coroutine. That coroutine reads m_Item, which is null on this path.
  /// </summary>
  private void SetOther(SItemDEF? Def)
  {
    ClearOther();

    SB.Clear();

    // 내구도
    if (Def.Value.Durability > 0)
    {
      SB.AppendFormat("{0} : {1:n0}",
        IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ITEM_OTHER_DURABILITY),
        Def.Value.Durability);
      SB.AppendLine();
    }

    // 아이템 가격
    SB.AppendFormat("{0} : {1:n0}",
      IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ITEM_OTHER_PRICE),
      Def.Value.Price);
    m_PriceLabel.text = SB.ToString();
  }

  /// <summary>
  /// Reads the NGUI toggle group from the first tab. Toggles in the same group switch each other
  /// off, and ResetTabGroup moves all tabs together so they stay in one group.
  /// </summary>
  public int GetTabGroup()
  {
    return m_TabBtn[0].group;
  }

  public void ResetTabGroup(int Group)
  {
    for (int i = 0; i < m_TabBtn.Length; ++i)
      m_TabBtn[i].group = Group;
  }
  #region Tab
  /// <summary>
  /// A disabled toggle cannot be chosen. ResetTab reads isEnabled back to decide whether the
  /// remembered tab is still valid.
  /// </summary>
  private void SetTabEnabled(UIToggle Toggle, bool bEnabled)
  {
    Toggle.isEnabled = bEnabled;
  }

  /// <summary>
  /// Turns every tab off, enables each tab from the definition's ids, then picks one tab to turn
  /// on. Tab 0 is never disabled here. Tab 1 needs EnhanceId; tab 2 needs any of PolishingId,
  /// ReforgeId or DecomposeId; tab 3 needs CraftId; tab 4 needs a tooltip id.
  /// </summary>
  private void ResetTab(SItemDEF? ItemDef)
  {
    for (int i = 0; i < m_TabBtn.Length; ++i)
      m_TabBtn[i].Set(false, true);

    bool bEnabled = ((ItemDef.Value.EnhanceId > 0)) ? true : false;
    SetTabEnabled(m_TabBtn[1], bEnabled);

    bEnabled = (((ItemDef.Value.PolishingId > 0) || (ItemDef.Value.ReforgeId > 0)) ||
      (ItemDef.Value.DecomposeId > 0)) ? true : false;
    SetTabEnabled(m_TabBtn[2], bEnabled);

    bEnabled = ((ItemDef.Value.CraftId > 0)) ? true : false;
    SetTabEnabled(m_TabBtn[3], bEnabled);

    bEnabled = ((ItemDef.Value.ToolTipId > 0) || (ItemDef.Value.SubToolTipId != 0)) ? true : false;
    SetTabEnabled(m_TabBtn[4], bEnabled);

    // The remembered tab is now disabled. Fall back to tab 0 when any workshop id exists, to tab 4
    // when only tooltip ids exist, and to tab 0 otherwise. Example: tab 3 was chosen on a tuned
    // item, and the next item has CraftId 0 but EnhanceId 5, so tab 0 is shown.
    if (m_TabBtn[m_SelectTapIdx].isEnabled == false)
    {
      if ((ItemDef.Value.EnhanceId > 0) ||
        ((ItemDef.Value.PolishingId > 0) || (ItemDef.Value.ReforgeId > 0)) || (ItemDef.Value.DecomposeId > 0) ||
        (ItemDef.Value.CraftId > 0))
      {
        m_SelectTapIdx = 0;
      }
      else if (((ItemDef.Value.ToolTipId > 0)) || (ItemDef.Value.SubToolTipId > 0))
      {
        m_SelectTapIdx = 4;
      }
      else
      {
        m_SelectTapIdx = 0;
      }
    }
    else if (m_SelectTapIdx == 0)
    {
      // 강화 
      if (ItemDef.Value.EnhanceId <= 0)
      {
        // 연마
        if (ItemDef.Value.PolishingId <= 0)
        {
          // 제련
          if (ItemDef.Value.ReforgeId <= 0)
          {
            // 분해
            if (ItemDef.Value.DecomposeId <= 0)
            {
              // 튜닝
              if (ItemDef.Value.CraftId <= 0)
              {
                // 툴팁
                if (((ItemDef.Value.ToolTipId > 0) || (ItemDef.Value.SubToolTipId > 0)))
                {
                  // Tab 0 was remembered, but the item has none of the workshop ids and does have
                  // a tooltip, so the description tab is shown instead.
                  m_SelectTapIdx = 4;
                }
              }
            }
          }
        }
      }
    }

    // Turns the chosen toggle on last, after every tab was switched off at the start.
    m_TabBtn[m_SelectTapIdx].Set(true, true);
  }

  // 기본
  public void OnTab0()
  {
    // NGUI sets UIToggle.current while a toggle's change callback runs. Each OnTab handler ignores
    // calls with no current toggle and calls for a toggle that is turning off, so a tab switch
    // builds the text only once, for the tab being turned on.
    if (UIToggle.current == null)
      return;

    if (UIToggle.current.value == false)
      return;

    // Stored so that ResetTab reopens the next item on this same tab.
    m_SelectTapIdx = 0;
    SetAllAbility(m_Item);
  }
  // 기본값
  public void OnTab1()
  {
    if (UIToggle.current == null)
      return;

    if (UIToggle.current.value == false)
      return;

    m_SelectTapIdx = 1;
    SetBaseAbility(m_Item);
  }
  // 추가값
  public void OnTab2()
  {
    if (UIToggle.current == null)
      return;

    if (UIToggle.current.value == false)
      return;

    m_SelectTapIdx = 2;
    SetAddAbility(m_Item);
  }
  // 튜닝값
  public void OnTab3()
  {
    if (UIToggle.current == null)
      return;

    if (UIToggle.current.value == false)
      return;

    m_SelectTapIdx = 3;
    SetCraftAbility(m_Item);
  }
  // 설명
  public void OnTab4()
  {
    if (UIToggle.current == null)
      return;

    if (UIToggle.current.value == false)
      return;

    m_SelectTapIdx = 4;
    // Tab 4 passes IsTab true, so the area is cleared and narrowed instead of having text appended
    // to it.
    SetToolTip(m_Item.ItemDef);
  }
  #endregion


  /// <summary>
  /// Buttons for the EQUIP tooltip type. Type value 13 gets only tuning on slot 1 and polishing on
  /// slot 2, each when the definition has the matching id. Other items get the workshop menu on
  /// slot 0, plus slot 1 as reforge for ARTI or as tuning for anything except DEVIL_WEAPON. Slot 3
  /// is set in both branches.
  /// </summary>
  private void SetButton_EQUIP(SItemDEF? Def, CItem Item, EITEM_TOOL_TIP_TYPE Type)
  {
    m_Buttons.gameObject.SetActive(true);

    // 장착품
    # region EQUIP
    if (Def.Value.Type == 13) // 의상
    {
      // 코스튬 튜닝
      if (0 < m_Item.ItemDef.Value.CraftId)
      {
        m_TipButtons[1].gameObject.SetActive(true);
        m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText(938));
        m_TipButtons[1].m_TempData = EBUTTON_FUNC.COS_CRAFT;
      }
      // 코스튬 연마
      if (0 < m_Item.ItemDef.Value.PolishingId)
      {
        m_TipButtons[2].gameObject.SetActive(true);
        m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText(330));
        m_TipButtons[2].m_TempData = EBUTTON_FUNC.POLISHING;
      }
    }
    else
    {
      // 장착
      m_TipButtons[0].gameObject.SetActive(true);
      m_TipButtons[0].SetText(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.USE_ITEM_EQUIP));
      m_TipButtons[0].m_TempData = EBUTTON_FUNC.WORKSHOP_MENU;

      // 제련
      if (m_Item.ItemDef.Value.SubType == (uint)EITEM_SUBTYPE.ARTI)
      {
        m_TipButtons[1].gameObject.SetActive(true);
        m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.REFORGE));
        m_TipButtons[1].m_TempData = EBUTTON_FUNC.REFORGE;

      }
      // 악신무기는 튜닝 없음
      else if (m_Item.ItemDef.Value.SubType != (uint)EITEM_SUBTYPE.DEVIL_WEAPON)
      {
        // 튜닝
        m_TipButtons[1].gameObject.SetActive(true);
        m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.CRAFT_TUNING));
        m_TipButtons[1].m_TempData = EBUTTON_FUNC.ENHANCED;
      }
    }
    m_TipButtons[3].gameObject.SetActive(true);
    m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.BTN_CANCEL));
    m_TipButtons[3].m_TempData = EBUTTON_FUNC.EQUIP;
    #endregion
  }

  /// <summary>
  /// Buttons for the USE tooltip type, chosen by the definition's type. Most branches also show the
  /// delete button bound to SELL. A type not in the switch, or an EVENT item of another sub-type,
  /// ends with the button row shown but no buttons in it.
  /// </summary>
  private void SetButton_USE(SItemDEF? Def, CItem Item, EITEM_TOOL_TIP_TYPE Type)
  {
    m_Buttons.gameObject.SetActive(true);

    switch (Def.Value.Type)
    {
      // 공통
      case (byte)EITEM_TYPE.COMMON:
        {
          m_Delete.gameObject.SetActive(true);
          m_Delete.m_TempData = EBUTTON_FUNC.SELL;
        }
        break;

      // 악신무기 튜닝 연마 불가
      case (byte)EITEM_TYPE.SPECIAL:
        {
          m_Delete.gameObject.SetActive(true);
          m_Delete.m_TempData = EBUTTON_FUNC.SELL;

          // 연금술 사용
          if ((m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.VISIBLE)           // 가시화
            || (m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ALCHEMY_EXTRACT)  // 추출기
            || (m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ALCHEMY_CONVERSION)) // 변환기
          {
            // The alchemy button appears only when the inventory holds at least the alchemy
            // definition's Amount of this item. With Amount 5, owning 7 shows it and owning 4
            // keeps it hidden. A missing alchemy definition also keeps it hidden.
            SItemAlchemy? AlchemyDef = IGlobal.DataMgr.GetItemAlchemy(Item.ItemDef.Value.Id);
            if (AlchemyDef != null)
            {
              if (AlchemyDef.Value.Amount <= Global.ItemMgr.GetItemCount_Inven(Item.ItemDef.Value.Id))
              {
                m_TipButtons[2].gameObject.SetActive(true);
                m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText(928));
                m_TipButtons[2].m_TempData = EBUTTON_FUNC.ALCHEMY;
              }
            }

            // 추출기
            if (m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ALCHEMY_EXTRACT)
            {
              m_TipButtons[1].gameObject.SetActive(true);
              // 개방스톤 버튼
              if (m_Item.ItemDef.Value.Id == 10000)
              {
                m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText(910));
                m_TipButtons[1].m_TempData = EBUTTON_FUNC.WING_MAIN;
              }
              else
              {
                m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.CRAFT_TUNING));
                m_TipButtons[1].m_TempData = EBUTTON_FUNC.ENHANCED;
              }
            }

            // 변환기
            if (m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ALCHEMY_CONVERSION)
            {
              m_TipButtons[3].gameObject.SetActive(true);
              m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(113));
              m_TipButtons[3].m_TempData = EBUTTON_FUNC.SPECIAL_USE;
            }
          }
        }
        break;
      // Equipment gets the workshop menu, decompose and slot 3 as fixed buttons, plus the delete
      // button.
      case (byte)EITEM_TYPE.DEFENCE:
      case (byte)EITEM_TYPE.ORNAMENTS:
      case (byte)EITEM_TYPE.ITEM_TYPE_WEAPON:
        {
          m_TipButtons[0].gameObject.SetActive(true);
          m_TipButtons[0].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.USE_ITEM_EQUIP));
          m_TipButtons[0].m_TempData = EBUTTON_FUNC.WORKSHOP_MENU;

          // Slot 1 appears only when the SOCKET bit is set in Attrib; any non-zero result of the
          // mask counts.
          if ((Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.SOCKET) > 0)
          {
            m_TipButtons[1].gameObject.SetActive(true);
            m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ATTRIBUTE_STONE_BUTTON));
            m_TipButtons[1].m_TempData = EBUTTON_FUNC.EXTRACT;
          }

          m_TipButtons[2].gameObject.SetActive(true);
          m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.USE_ITEM_EVOLUTION));
          m_TipButtons[2].m_TempData = EBUTTON_FUNC.DECOMPOSE;

          m_TipButtons[3].gameObject.SetActive(true);
          m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(114));
          m_TipButtons[3].m_TempData = EBUTTON_FUNC.EQUIP;

          m_Delete.gameObject.SetActive(true);
          m_Delete.m_TempData = EBUTTON_FUNC.SELL;
        }
        break;
      case (byte)EITEM_TYPE.ARTIFACT:
        {
          m_Delete.gameObject.SetActive(true);
          m_Delete.m_TempData = EBUTTON_FUNC.SELL;

          // 코스튬 튜닝
          if (0 < m_Item.ItemDef.Value.CraftId)
          {
            m_TipButtons[1].gameObject.SetActive(true);
            m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.COSTUME_TUNING));
            m_TipButtons[1].m_TempData = EBUTTON_FUNC.COS_CRAFT;
          }
          // 코스튬 연마
          if (0 < m_Item.ItemDef.Value.PolishingId)
          {
            m_TipButtons[2].gameObject.SetActive(true);
            m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.TAB_BTN_CAPTION_POLISHING));
            m_TipButtons[2].m_TempData = EBUTTON_FUNC.POLISHING;
          }
          // 착용
          m_TipButtons[3].gameObject.SetActive(true);
          m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(114));
          m_TipButtons[3].m_TempData = EBUTTON_FUNC.EQUIP;
        }
        break;
      // Each consumption sub-type group gets its own layout. The quick slot button's text and
      // action depend on whether the item is already registered, so the same slot either registers
      // or cancels.
      case (byte)EITEM_TYPE.CONSUMPTION:
        {
          // 무기 해체
          if (Def.Value.SubType == (ushort)EITEM_SUBTYPE.DEVIL_WEAPON_CASE)
          {
            m_Delete.gameObject.SetActive(true);
            m_Delete.m_TempData = EBUTTON_FUNC.SELL;

            // 퀵슬롯 등록 X
            if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.ENCHANT, Def.Value.Id) == false)
            {
              m_TipButtons[1].gameObject.SetActive(true);
              m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.QUICK_SLOT));
              m_TipButtons[1].m_TempData = EBUTTON_FUNC.QS1REGIST;
            }
            // 퀵슬롯 등록 O
            else
            {
              m_TipButtons[1].gameObject.SetActive(true);
              m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.QUICK_SLOT_CANCEL));
              m_TipButtons[1].m_TempData = EBUTTON_FUNC.QS1_REGIST_CANCEL;
            }

            // 착용
            m_TipButtons[3].gameObject.SetActive(true);
            m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(113));
            m_TipButtons[3].m_TempData = EBUTTON_FUNC.EQUIP;
          }
          // 회복포션
          else if ((Def.Value.SubType == (uint)EITEM_SUBTYPE.RESTORE_HP) ||
              (Def.Value.SubType == (uint)EITEM_SUBTYPE.RESTORE_MP))
          {
            m_Delete.gameObject.SetActive(true);
            m_Delete.m_TempData = EBUTTON_FUNC.SELL;

            // 수량 보유
            if (Item.GetItemCount() > 1)
            {
              m_TipButtons[1].gameObject.SetActive(true);
              m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ALL_USE));
              m_TipButtons[1].m_TempData = EBUTTON_FUNC.COUNT_USE;
            }

            // 사용
            m_TipButtons[3].gameObject.SetActive(true);
            m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(113));
            m_TipButtons[3].m_TempData = EBUTTON_FUNC.EQUIP;
          }
          // 방어구 인챈트 버프
          else if ((Def.Value.SubType == (uint)EITEM_SUBTYPE.ANC_CLOTH_1X) ||
            (Def.Value.SubType == (uint)EITEM_SUBTYPE.ANC_CLOTH_4X) ||
            (Def.Value.SubType == (uint)EITEM_SUBTYPE.ANC_CLOTH_EX))
          {
            m_Delete.gameObject.SetActive(true);
            m_Delete.m_TempData = EBUTTON_FUNC.SELL;

            // 퀵슬롯 등록 X
            if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.BUFF, Def.Value.Id) == false)
            {
              m_TipButtons[1].gameObject.SetActive(true);
              m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText(236));
              m_TipButtons[1].m_TempData = EBUTTON_FUNC.QS2REGIST;
            }
            // 퀵슬롯 등록 O
            else
            {
              m_TipButtons[1].gameObject.SetActive(true);
              m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText(339));
              m_TipButtons[1].m_TempData = EBUTTON_FUNC.QS2_REGIST_CANCEL;
            }

            // 사용
            m_TipButtons[3].gameObject.SetActive(true);
            m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(113));
            m_TipButtons[3].m_TempData = EBUTTON_FUNC.EQUIP;
          }
          else
          {
            m_Delete.gameObject.SetActive(true);
            m_Delete.m_TempData = EBUTTON_FUNC.SELL;
          }
        }
        break;
      // Select boxes always get use on slot 3, and use-all on slot 1 only when more than one is
      // held.
      case (byte)EITEM_TYPE.SELECT_BOX:
        {
          m_Delete.gameObject.SetActive(true);
          m_Delete.m_TempData = EBUTTON_FUNC.SELL;

          // 사용
          m_TipButtons[3].gameObject.SetActive(true);
          m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(113));
          m_TipButtons[3].m_TempData = EBUTTON_FUNC.EQUIP;

          // 수량 보유
          if (Item.GetItemCount() > 1)
          {
            m_TipButtons[1].gameObject.SetActive(true);
            m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ALL_USE));
            m_TipButtons[1].m_TempData = EBUTTON_FUNC.COUNT_USE;
          }
        }
        break;
      // Each ticket sub-type binds slot 3 to its own action. All four use the same button text.
      case (byte)EITEM_TYPE.EVENT:
        {
          // 이름 변경권
          if (m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_TICKET_CHANGENAME)
          {
            m_Delete.gameObject.SetActive(true);
            m_Delete.m_TempData = EBUTTON_FUNC.SELL;

            // 사용
            m_TipButtons[3].gameObject.SetActive(true);
            m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(113));
            m_TipButtons[3].m_TempData = EBUTTON_FUNC.RENAME;
          }
          // 종족 변경권
          else if (Def.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_TICKET_CHANGERACE)
          {
            m_Delete.gameObject.SetActive(true);
            m_Delete.m_TempData = EBUTTON_FUNC.SELL;

            // 사용
            m_TipButtons[3].gameObject.SetActive(true);
            m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(113));
            m_TipButtons[3].m_TempData = EBUTTON_FUNC.RACE_CHANGE;
          }
          // 진영 변경권
          else if (Def.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_TICKET_CHANGECOUNTRY)
          {
            m_Delete.gameObject.SetActive(true);
            m_Delete.m_TempData = EBUTTON_FUNC.SELL;

            // 사용
            m_TipButtons[3].gameObject.SetActive(true);
            m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(113));
            m_TipButtons[3].m_TempData = EBUTTON_FUNC.COUNTRY_CHANGE;
          }
          // 던전 입장 초기화
          else if (Def.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_TICKET_INITINDUN)
          {
            m_Delete.gameObject.SetActive(true);
            m_Delete.m_TempData = EBUTTON_FUNC.SELL;

            // 사용
            m_TipButtons[3].gameObject.SetActive(true);
            m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText(113));
            m_TipButtons[3].m_TempData = EBUTTON_FUNC.INIT_INDUN;
          }

        }
        break;
    }
  }

  /// <summary>
  /// Dispatches on the tooltip type. USE and EQUIP build full layouts, while the other types show
  /// at most two buttons, mostly on slot 2. REFORGE_TARGET and REFORGE_COST can end with no button
  /// row at all, and any type not listed shows nothing.
  /// </summary>
  private void SetButton(SItemDEF? Def, CItem Item, EITEM_TOOL_TIP_TYPE Type)
  {
    switch (Type)
    {
      case EITEM_TOOL_TIP_TYPE.USE:
        SetButton_USE(Def, Item, Type);
        break;
      case EITEM_TOOL_TIP_TYPE.EQUIP:
        SetButton_EQUIP(Def, Item, Type);
        break;
      case EITEM_TOOL_TIP_TYPE.STORE:
        {
          m_Buttons.gameObject.SetActive(true);

          m_TipButtons[2].gameObject.SetActive(true);
          m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText(111));
          m_TipButtons[2].m_TempData = EBUTTON_FUNC.STORE;
          break;
        }
      case EITEM_TOOL_TIP_TYPE.CRAFT_TARGET:
        {
          m_Buttons.gameObject.SetActive(true);

          m_TipButtons[2].gameObject.SetActive(true);
          m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.CRAFT_USING_ATTACH));
          m_TipButtons[2].m_TempData = EBUTTON_FUNC.CRAFT_ATTACH;
        }
        break;
      case EITEM_TOOL_TIP_TYPE.CRAFT_ADD:
        {
          m_Buttons.gameObject.SetActive(true);

          m_TipButtons[2].gameObject.SetActive(true);
          m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.CRAFT_USING_DETACH));
          m_TipButtons[2].m_TempData = EBUTTON_FUNC.CRAFT_DETACH;
        }
        break;
      case EITEM_TOOL_TIP_TYPE.CRAFT_COS_TARGET:
        {
          m_Buttons.gameObject.SetActive(true);

          m_TipButtons[2].gameObject.SetActive(true);
          m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText(398));
          m_TipButtons[2].m_TempData = EBUTTON_FUNC.CRAFT_COS_ATTACH;
        }
        break;
      case EITEM_TOOL_TIP_TYPE.CRAFT_COS_ADD:
        {
          m_Buttons.gameObject.SetActive(true);

          m_TipButtons[2].gameObject.SetActive(true);
          m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText(399));
          m_TipButtons[2].m_TempData = EBUTTON_FUNC.CRAFT_COS_DETACH;
        }
        break;
      case EITEM_TOOL_TIP_TYPE.REFORGE_TARGET:
        if (Item != null && Item.ItemDef != null)
        {
          // Defence and ornament items qualify, and so do weapons unless their sub-type is ARTI.
          // Every other type leaves bButton false, so no buttons are shown.
          bool bButton = false;

          switch (Item.ItemDef.Value.Type)
          {
            // 장비
            case (byte)EITEM_TYPE.DEFENCE:
            case (byte)EITEM_TYPE.ORNAMENTS:
              bButton = true;
              break;
            // 웨폰이지만 아티 무기일경우..
            case (byte)EITEM_TYPE.ITEM_TYPE_WEAPON:
              if (m_Item.ItemDef.Value.SubType == (uint)EITEM_SUBTYPE.ARTI)
              {
                bButton = false;
              }
              else
              {
                bButton = true;
              }
              break;
          }

          if (bButton == true)
          {
            m_Buttons.gameObject.SetActive(true);

            m_TipButtons[1].gameObject.SetActive(true);
            m_TipButtons[1].SetText(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.DESCENT_TAB_CAPTION_MERGE));
            m_TipButtons[1].m_TempData = EBUTTON_FUNC.DESCENT_MATERIAL;

            m_TipButtons[3].gameObject.SetActive(true);
            m_TipButtons[3].SetText(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.DESCENT_TAP_CAPTION_BASE));
            m_TipButtons[3].m_TempData = EBUTTON_FUNC.DESCENT_TARGET;
          }
        }
        break;
      // Buy and sell tooltips map to WAREHOUSE and WAREHOUSE_CANCEL in TipButtonFunction.
      case EITEM_TOOL_TIP_TYPE.COS_BUY:
        m_Buttons.gameObject.SetActive(true);

        m_TipButtons[2].gameObject.SetActive(true);
        m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.BUY_ITEM));
        m_TipButtons[2].m_TempData = EBUTTON_FUNC.WAREHOUSE;
        break;
      case EITEM_TOOL_TIP_TYPE.SELL:
        m_Buttons.gameObject.SetActive(true);

        m_TipButtons[2].gameObject.SetActive(true);
        m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.SELL_ITEM));
        m_TipButtons[2].m_TempData = EBUTTON_FUNC.WAREHOUSE_CANCEL;
        break;
      case EITEM_TOOL_TIP_TYPE.REFORGE_COST:
        if (m_Item.ItemDef.Value.ReforgeId != 0)
        {
          m_Buttons.gameObject.SetActive(true);

          m_TipButtons[2].gameObject.SetActive(true);
          m_TipButtons[2].SetText(IGlobal.DataMgr.GetInterFaceText(300));
          m_TipButtons[2].m_TempData = EBUTTON_FUNC.REFORGE_COST;
        }
        break;
    }
  }
  #endregion

  #region Button
  /// <summary>
  /// Hides this window, removes the highlight from the item's linked icon and hides the info
  /// window. m_Item itself is kept.
  /// </summary>
  public void OnBtnClose()
  {
    SetActiveWindow(false);

    if (m_Item != null && m_Item.LinkIcon != null)
      m_Item.LinkIcon.SetSelect(false);

    m_ItemInfoWindow.SetActiveWindow(false);
  }

  /// <summary>
  /// m_TempData holds the action a SetButton method stored. A button still at NONE matches no case
  /// in TipButtonFunction, so pressing it does nothing.
  /// </summary>
  public void OnBtnTip(CButtonControl Btn)
  {
    EBUTTON_FUNC Function = (EBUTTON_FUNC)Btn.m_TempData;

    TipButtonFunction(Function);
  }
  #endregion

  
  /// <summary>
  /// Runs a button action against m_Item. Most cases read m_Item without a null check, so it must
  /// be set. Many cases close m_ItemInfoWindow and then open or fill another window found through
  /// WindowMgr. Cases that need the hero menu return early when it is missing or inactive.
  /// </summary>
  public void TipButtonFunction(EBUTTON_FUNC Function)
  {
    switch (Function)
    {
      case EBUTTON_FUNC.EQUIP:
        {
          // 장비 착용성공시 툴팁창 닫아줌.
          if (Global.ItemMgr.ItemUse(m_Item.m_SlotPos, 1))
          {
            if (m_Item.GetItemCount() <= 1)
              m_ItemInfoWindow.Close();
          }
        }
        break;
      case EBUTTON_FUNC.COUNT_USE:
        {
          switch (m_Item.ItemDef.Value.Type)
          {
            // 보관함
            case (byte)EITEM_TYPE.SELECT_BOX:
              {
                // Refuses box use with a popup when TryItemBoxUseCount is larger than
                // EmptySlotCount_Inven, before any amount is asked for.
                if (Global.ItemMgr.TryItemBoxUseCount(m_Item) > Global.ItemMgr.EmptySlotCount_Inven())
                {
                  Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(Math.Abs((short)Errors.NOTENOUGH_INVENTORY_RESULT_POPUP)));
                  return;
                }

                // 사용 수량 갯수 입력 박스
                ushort Max = (ushort)m_Item.GetItemCount();
                Global.WindowMgr.CreateNumberBox(IGlobal.DataMgr.GetInterFaceText((uint)793), m_Item.ItemDef, Max
                  , this, (bool bResult, ushort Number, object ReturnObject) =>
                  {
                    if (bResult)
                      Global.ItemMgr.UseBoxItem(m_Item, Number);
                  });
              }
              break;
            case (byte)EITEM_TYPE.CONSUMPTION:
              {
                // 사용 수량 갯수 입력 박스
                ushort Max = (ushort)m_Item.GetItemCount();
                Global.WindowMgr.CreateNumberBox(IGlobal.DataMgr.GetInterFaceText((uint)795), m_Item.ItemDef, Max
                  , this, (bool bResult, ushort Number, object ReturnObject) =>
                  {
                    if (bResult)
                      Global.ItemMgr.ItemUse(m_Item.m_SlotPos, Number);
                  });
              }
              break;
          }
        }
        break;

      #region Common
      case EBUTTON_FUNC.SELL:
        {
          // Deleting takes two steps: the first box confirms the sale, and items with options or
          // enhancement then get a second warning box. Remove is shared by both paths, and it
          // closes the info window only when ItemRemove reports success.
          Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(127),
            EMSG_BOX_STYLE.BUTTON_2, this, (bool bResult) =>
          {
            if (bResult == true)
            {
              // 아이템 삭제: at once, or on the yes of the warning below
              MsgBoxEvent Remove = (bool bRemove) =>
              {
                if (bRemove == true && Global.ItemMgr.ItemRemove(m_Item))
                {
                  m_ItemInfoWindow.Close();
                }
              };
              // 연마석일때
              if (0 < m_Item.GetOptionCount())
              {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.OPTION_INCLUDED_ITEM_DELETE),
                  EMSG_BOX_STYLE.BUTTON_2, this, Remove);
              }
              // 강화 에바 일때
              else if(0 < m_Item.GetEnhanced())
              {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.ENHANCED_INCLUDED_ITEM_DELETE),
                  EMSG_BOX_STYLE.BUTTON_2, this, Remove);
              }
              else
              {
                // An item with no options or enhancement is deleted without a second box.
                Remove(true);
              }
            }
          });
        }
        break;
      #endregion

      #region 상점
      case EBUTTON_FUNC.STORE:
        {
          // Adds the item to the NPC store's sell list only when that store window is open;
          // otherwise the press does nothing.
          CNpcStoreWindow Win = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
          if (Win != null && Win.IsActive())
          {
            Win.AddSellItem(m_Item);
            m_ItemInfoWindow.Close();
          }
        }
        break;
      #endregion

      #region Equip
      case EBUTTON_FUNC.CRAFT:
        {
          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
          Item.SetItem(m_Item);
          m_ItemInfoWindow.Close();
        }
        break;

      case EBUTTON_FUNC.CRAFT_ATTACH:
        {
          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
          // m_Item is passed by ref, so ToolTipAttach can replace or null out this window's field
          // directly.
          Item.Craft.ToolTipAttach(ref m_Item);
        }
        break;
      case EBUTTON_FUNC.CRAFT_DETACH:
        {
          // The info window is closed before the detach here, while CRAFT_ATTACH leaves it open.
          m_ItemInfoWindow.Close();

          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
          Item.Craft.ToolTipDetach(ref m_Item);
        }
        break;
      // 코스튬 튜닝
      case EBUTTON_FUNC.CRAFT_COS_ATTACH:
        {
          m_ItemInfoWindow.Close();

          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
          Item.CraftCos.ToolTipAttach(ref m_Item);
        }
        break;
      case EBUTTON_FUNC.CRAFT_COS_DETACH:
        {
          m_ItemInfoWindow.Close();

          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
          Item.CraftCos.ToolTipDetach(ref m_Item);
        }
        break;
      // Opens the polishing view in the hero menu, passes the item to the workshop polishing panel
      // if it is showing, and switches an open inventory to TAB7. Each step is skipped on its own
      // when its window is missing or inactive.
      case EBUTTON_FUNC.POLISHING:
        {
          CHeroMenuWindow Hero = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
          if(null != Hero && Hero.IsActive())
          {
            Hero.OnShowPolishing();
          }

          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
          if(null != Item && Item.IsActive() && Item.Polishing.IsActive())
          {
            Item.Polishing.SetItem(m_Item);
          }
          CInventoryWindow Inven = Global.WindowMgr.GetDynamicWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
          if (Inven != null && Inven.IsActive())
          {
            Inven.SetTab(EINVENTORY_TAB.TAB7);
          }
        }
        break;
      // 악신 무기 착용 버튼
      case EBUTTON_FUNC.QS1REGIST:
        {
          // Closes first, then refuses a duplicate with a popup. Otherwise it records the item in
          // the ENCHANT quick slot locally and sends the same registration to the server;
          // QS2REGIST does the same for BUFF.
          m_ItemInfoWindow.Close();

          if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.ENCHANT, m_Item.m_ItemDefID) == true)
          {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((short)Errors.QUICK_ITEM_REGISTERD_RESULT_POPUP));
            return;
          }

          Global.SlotMgr.AddQuitSlotItem(EQUICK_SLOT.ENCHANT, (System.UInt16)m_Item.m_ItemDefID);
          Global.NetworkMgr.ReqRegisterQuickSlot((byte)EQUICK_SLOT.ENCHANT, (System.UInt16)m_Item.m_ItemDefID);
        }
        break;
      // 버프 아이템 착용 버튼
      case EBUTTON_FUNC.QS2REGIST:
        {
          m_ItemInfoWindow.Close();

          if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.BUFF, m_Item.m_ItemDefID) == true)
          {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((short)Errors.QUICK_ITEM_REGISTERD_RESULT_POPUP));
            return;
          }

          Global.SlotMgr.AddQuitSlotItem(EQUICK_SLOT.BUFF, (System.UInt16)m_Item.m_ItemDefID);
          Global.NetworkMgr.ReqRegisterQuickSlot((byte)EQUICK_SLOT.BUFF, (System.UInt16)m_Item.m_ItemDefID);
        }
        break;
      // 악신 무기 착용 버튼 취소  
      case EBUTTON_FUNC.QS1_REGIST_CANCEL:
        {
          // Cancelling writes id 0 into the slot, both locally and on the server, and only when
          // this item is the one registered.
          m_ItemInfoWindow.Close();

          // 퀵슬롯에 등록된 아이템 이면... 
          if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.ENCHANT, m_Item.m_ItemDefID) == true)
          {
            // 악신무기 퀵슬롯 0으로
            Global.SlotMgr.AddQuitSlotItem(EQUICK_SLOT.ENCHANT, 0);
            Global.NetworkMgr.ReqRegisterQuickSlot((byte)EQUICK_SLOT.ENCHANT, 0);
          }
        }
        break;
      // 버프 아이템 착용 버튼 취소
      case EBUTTON_FUNC.QS2_REGIST_CANCEL:
        {
          m_ItemInfoWindow.Close();

          // 퀵슬롯에 등록된 아이템 이면... 
          if (Global.SlotMgr.IsQuitSlotItem(EQUICK_SLOT.BUFF, m_Item.m_ItemDefID) == true)
          {
            Global.SlotMgr.AddQuitSlotItem(EQUICK_SLOT.BUFF, 0);
            Global.NetworkMgr.ReqRegisterQuickSlot((byte)EQUICK_SLOT.BUFF, 0);
          }
        }
        break;
      // 아이템 작업 메뉴
      case EBUTTON_FUNC.WORKSHOP_MENU:
        {
          // Closes the tooltip and hands the item to the workshop menu window. Nothing happens
          // when that window cannot be obtained.
          m_ItemInfoWindow.Close();

          CItemWorkshopMenuWindow Menu = Global.WindowMgr.GetDynamicWindow<CItemWorkshopMenuWindow>(EWINDOW_ID.ItemWorkshopMenuWindow);
          if (null != Menu)
          {
            Menu.SetActiveWindow(true);
            Menu.SetItem(m_Item);
          }
        }
        break;
      #endregion

      #region Costume
      // 코스튬 튜닝
      case EBUTTON_FUNC.COS_CRAFT:
        {
          // Opens costume tuning through the hero menu, then passes the item to the workshop's
          // costume tuning window if it is showing.
          CHeroMenuWindow Hero = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
          if(null != Hero && Hero.IsActive())
          {
            Hero.OnShowCraftCostume();
          }

          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
          if(null != Item && Item.IsActive() && Item.m_CraftCostumeWindow.IsActive())
          {
            Item.m_CraftCostumeWindow.SetToolTipAction(m_Item);
          }
        }
        break;
      #endregion

      #region Reforge

      // REFORGE opens the reforge view through the hero menu and leaves the info window open.
      // REFORGE_COST below only fills a reforge panel that is already active, and then closes the
      // info window.
      case EBUTTON_FUNC.REFORGE:
        {
          CHeroMenuWindow Hero = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

          if (null == Hero) return;
          if (!Hero.IsActive()) return;

          Hero.OnShowReforge();
          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);

          if (null == Item) return;
          if (!Item.Reforge.IsActive()) return;

          Item.Reforge.SetItem(m_Item);
        }
        break;
      case EBUTTON_FUNC.REFORGE_COST:
        {
          CHeroMenuWindow Hero = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

          if (null == Hero) return;
          if (!Hero.IsActive()) return;

          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);

          if (null == Item) return;
          if (!Item.Reforge.IsActive()) return;

          Item.Reforge.SetItem(m_Item);
          m_ItemInfoWindow.Close();
        }
        break;
      #endregion

      #region 네이밍체인지
      case EBUTTON_FUNC.RENAME:
        {
          // The entered name is checked in this order: the box must be confirmed, the name must
          // have at least 2 characters (a 1-character name gets text 263), it must pass IsFilter,
          // and it must differ from the hero's current name. Only then does the info window close
          // and a second confirm box appear.
          Global.WindowMgr.CreateMsgBoxEdit(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.SETTING_NAME)
           , this, (bool b, string Name) =>
           {
             if (b != true)
               return;

             // 이름길이가 2보다 작으면
             if (Name.Length < 2)
             {
               Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(263), EMSG_BOX_STYLE.BUTTON_1);
               return;
             }

             // 이름 필터링
             if (IGlobal.DataMgr.IsFilter(Name) == false)
             {
               Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(264), EMSG_BOX_STYLE.BUTTON_1);
               return;
             }

             // 현재 캐릭명고 변경이름이 같은지
             if (Global.HERO.ObjectIdentity.m_Name.Equals(Name))
             {
               Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(493), EMSG_BOX_STYLE.BUTTON_1);
               return;
             }

             m_ItemInfoWindow.Close();

             if (m_Item.ItemDef.HasValue)
             {
               // The request goes out only while the item is still a rename ticket and no ITEM
               // network lock is held. The item is locked before the request, so SetItemToolTip
               // offers no buttons for it in the meantime.
               if (m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_TICKET_CHANGENAME && !Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
               {
                 var szMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(494), Name);
                 Global.WindowMgr.CreateMsgBox(szMsg, EMSG_BOX_STYLE.BUTTON_2, null, (bool br) =>
                   {
                     if (br)
                     {
                       Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                       m_Item.SetLock(true);
                       Global.NetworkMgr.ReqUpdateCharacterStatus(m_Item.m_SlotPos, Name, 0, 0, Global.HERO.ObjectInfo.m_Gender, 0);
                     }
                   });
               }
             }

           });
        }
        break;
      #endregion

      #region Race Change
      case EBUTTON_FUNC.RACE_CHANGE:
        {
          // Race and country changes are refused inside a dungeon, before the info window is
          // closed.
          if (Global.InDungeonMgr.IsInDun == true)
          {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(495), EMSG_BOX_STYLE.BUTTON_1);
            return;
          }

          m_ItemInfoWindow.Close();

          if(m_Item.ItemDef.HasValue)
          {
            if(m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_TICKET_CHANGERACE)
            {
              CRaceChangeWindow RaceChange = Global.WindowMgr.GetDynamicWindow<CRaceChangeWindow>(EWINDOW_ID.RaceChangeWindow);
              if(RaceChange != null)
              {
                RaceChange.SetItem(m_Item);
              }
            }
          }          
        }

        break;
      #endregion

      #region Country Change
      case EBUTTON_FUNC.COUNTRY_CHANGE:
        {
          if (Global.InDungeonMgr.IsInDun == true)
          {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(495), EMSG_BOX_STYLE.BUTTON_1);
            return;
          }

          m_ItemInfoWindow.Close();

          if (m_Item.ItemDef.HasValue)
          {
            if (m_Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_TICKET_CHANGECOUNTRY)
            {    
              CCountrySelectWindow CountrySelect = Global.WindowMgr.GetDynamicWindow<CCountrySelectWindow>(EWINDOW_ID.CountrySelectWindow);

              if (CountrySelect != null)
              {
                CountrySelect.SetCloseBtn(true);

                // The country window calls back with the chosen country. Only a confirmed choice
                // locks the item and sends the request, with a null name and that country.
                CountrySelect.SetCallBack((bool bRtn, byte Country) =>
                  {
                    if(bRtn == true)
                    {
                      m_Item.SetLock(true);

                      Global.NetworkMgr.ReqUpdateCharacterStatus(m_Item.m_SlotPos, null, 0, 0, Global.HERO.ObjectInfo.m_Gender, Country);
                    }
                  });
              }
            }
          }
        }
        break;
      #endregion

      #region Init Indun
      case EBUTTON_FUNC.INIT_INDUN:
        {
          if (Global.InDungeonMgr.IsInDun == true)
          {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(738));
            return;
          }

          // The ticket definition's Value field is used as the dungeon id. A reset is requested
          // only for a dungeon with a non-zero EnterLimit whose enter count has reached that
          // limit. With a limit of 3, 3 entries send the request, 2 entries show a message box,
          // and a limit of 0 does nothing.
          UInt16 IndunId = (UInt16)m_Item.ItemDef.Value.Value;
          SIndunDEF? IndunDef = IGlobal.DataMgr.GetIndunDef(IndunId);

          if (IndunDef.HasValue)
          {
            uint nEnterLimit = IndunDef.Value.EnterLimit;

            if (nEnterLimit != 0)
            {
              uint nCurEnterCount = Global.InDungeonMgr.GetEnterCount(IndunId);

              if (nCurEnterCount >= nEnterLimit)
              {
                m_ItemInfoWindow.Close();
                m_Item.SetLock(true);

                Global.NetworkMgr.ReqInitIndunCount(m_Item.m_SlotPos);
              }
              else
              {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(277), EMSG_BOX_STYLE.BUTTON_1);
              }
            }
          }
        }
        break;
      #endregion

      #region AlChemy
      #region AlChemy_Extract
      case EBUTTON_FUNC.ALCHEMY:
        {
          // The info window is closed before the hero menu is checked, so the tooltip closes even
          // when the alchemy view cannot open.
          m_ItemInfoWindow.Close();

          CHeroMenuWindow hero = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

          if (null == hero) return;
          if (!hero.IsActive()) return;

          hero.OnShowAlchemy();

          CAlchemyWindow Alchemy = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.AlchemyWindow);

          if (null != Alchemy)
          {
            Alchemy.SetItem(m_Item, true);
          }
        }
        break;
      #endregion

      #region Decompose
      // Opens the decompose view, then gives the item to the workshop window. The tooltip stays
      // open.
      case EBUTTON_FUNC.DECOMPOSE:
        {
            CHeroMenuWindow hero = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

            if (null == hero) return;
            if (!hero.IsActive()) return;

            hero.OnShowDecompose();

            CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);

            if (null == Item) return;

            Item.SetItem(m_Item);
        }
        break;
      case EBUTTON_FUNC.DESCENT_TARGET:
        {
          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
          // Sets the item as the descent target only when the descent panel is open and the item
          // is not already the target. DESCENT_MATERIAL below does the same for the material slot.
          if(null != Item && Item.Descent.IsActive())
          {
            if(!Item.Descent.IsDescentItem(m_Item))
              Item.Descent.SetDescentItem(m_Item);
          }          
        }
        break;
      case EBUTTON_FUNC.DESCENT_MATERIAL:
        {
          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
          if (null != Item && Item.Descent.IsActive())
          {
            if (!Item.Descent.IsMaterialItem(m_Item))
              Item.Descent.SetMaterialItem(m_Item);
          }  
        }
        break;
      #endregion Decompose
      #endregion

      #region Enhanced
      // ENHANCED and EXTRACT open their hero menu views and then give the item to the workshop.
      // WING_MAIN only opens its view.
      case EBUTTON_FUNC.ENHANCED:
        {
          CHeroMenuWindow hero = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

          if (null == hero) return;
          if (!hero.IsActive()) return;

          hero.OnShowEnhanced();

          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);

          if (null == Item) return;

          Item.SetItem(m_Item);
        }        
        break;
      case EBUTTON_FUNC.WING_MAIN:
        {
          CHeroMenuWindow hero = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

          if (null == hero) return;
          if (!hero.IsActive()) return;

          hero.OnShowWing();
        }
        break;
      #endregion

      #region 보석 추출
      case EBUTTON_FUNC.EXTRACT:
        {
          CHeroMenuWindow hero = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

          if (null == hero) return;
          if (!hero.IsActive()) return;

          hero.OnShowExtract();

          CItemWorkshopWindow Item = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);

          if (null == Item) return;

          Item.SetItem(m_Item);
        }
        break;
      #endregion

      #region 창고
      // Closes first. With no warehouse window it logs an error and breaks out. Otherwise the item
      // must be storable and must fit in the warehouse; the move request then uses the inventory
      // slot position with a last argument of 1. WAREHOUSE_CANCEL moves the item back by m_IDX,
      // with 0.
      case EBUTTON_FUNC.WAREHOUSE:
        {
          m_ItemInfoWindow.Close();
          CWarehouseWindow Warehouse = Global.WindowMgr.GetActiveWindow<CWarehouseWindow>(EWINDOW_ID.WarehouseWindow);
          if (Warehouse == null)
          {
            Debug.LogError("WarehouseWindow == null");
            break;
          }
          if (!Global.ItemMgr.IsCheckWarehouseItem(m_Item.ItemDef, m_Item))
          {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.WAREHOUSE_NOT_PUT_TXT));
            return;
          }
          if (Global.ItemMgr.IsEmptySlotWarehouse(m_Item.ItemDef, m_Item.GetItemCount()))
          {
            Global.NetworkMgr.ReqMoveItem(Warehouse.NpcId, m_Item.m_SlotPos, 1);
          }
          else
          {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.SAVE_FULL_INVENTORY_TXT));
          }
        }
        break;
      case EBUTTON_FUNC.WAREHOUSE_CANCEL:
        {
          m_ItemInfoWindow.Close();
          CWarehouseWindow Warehouse = Global.WindowMgr.GetActiveWindow<CWarehouseWindow>(EWINDOW_ID.WarehouseWindow);
          if (Warehouse == null)
          {
            Debug.LogError("WarehouseWindow == null");
            break;
          }
          if (Global.ItemMgr.IsEmptySlotPos(m_Item.ItemDef, m_Item.GetItemCount()))
          {
            Global.NetworkMgr.ReqMoveItem(Warehouse.NpcId, (ulong)m_Item.m_IDX, 0);
          }
          else
          {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.LOAD_FULL_BAG_TXT));
          }
        }
        break;
      #endregion

      #region Special Use
      // Only opens the craft view in the hero menu; the item is not passed along and the tooltip
      // stays open.
      case EBUTTON_FUNC.SPECIAL_USE:
        {
          CHeroMenuWindow Hero = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
          if (null != Hero && Hero.IsActive())
          {
            Hero.OnShowCraft();
          }
        }
        break;
      #endregion
    }
  }

  #region 유효기간 코루틴 
  /// <summary>
  /// Refreshes the remaining-time label once a second while the item has time left, showing the two
  /// largest units that apply. 90061 seconds shows 1 day 1 hour, 3725 shows 1 hour 2 minutes, 125
  /// shows 2 minutes 5 seconds, and 59 shows only seconds.
  /// </summary>
  System.Collections.IEnumerator Coroutine_LifeTime()
  {
    WaitForSeconds Wait = new WaitForSeconds(1.0f);
    while (true)
    {
      TimeSpan TS = TimeSpan.FromSeconds(m_Item.GetLifeTime());
      int nDay = TS.Days;
      int nHour = TS.Hours;
      int nMin = TS.Minutes;
      int nSec = TS.Seconds;

      SB.Clear();
      SB.Append(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.ITEM_OTHER_LIFE_TIME));
      SB.Append(" : ");
      if (nDay != 0)
      {
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.DAY_HOUR_LEFT), nDay, nHour);
      }
      else if (nHour != 0)
      {
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.HOUR_MIN_LEFT), nHour, nMin);
      }
      else if (nMin != 0)
      {
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.MIN_SEC_LEFT), nMin, nSec);
      }
      else
      {
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.SEC_LEFT), nSec);
      }

      // The loop exits before the label update, so at zero the label keeps the text from the
      // previous tick and the coroutine ends.
      if (m_Item.GetLifeTime() == 0)
        break;

      // Event items get a second countdown after the VIP text when a VIP event is running and its
      // time is positive. It uses the same unit rules as above.
      if(m_Item.ItemDef.Value.Type == (byte)EITEM_TYPE.EVENT && Global.EventMgr.IsVipEvent())
      {
        float VipTime = Global.EventMgr.IsVipRecvItemTime();
        if(0.0f < VipTime)
        {
          TS = TimeSpan.FromSeconds(VipTime);
          int nVipDay = TS.Days;
          int nVipHour = TS.Hours;
          int nVipMin = TS.Minutes;
          int nVipSec = TS.Seconds;

          SB.Append(IGlobal.DataMgr.GetInterFaceText((uint)EINTERFACE_TEXT.ITEM_SPAN_VIP_RECVABLE));

          if (nVipDay != 0)
          {
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.DAY_HOUR_LEFT), nVipDay, nVipHour);
          }
          else if (nVipHour != 0)
          {
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.HOUR_MIN_LEFT), nVipHour, nVipMin);
          }
          else if (nVipMin != 0)
          {
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.MIN_SEC_LEFT), nVipMin, nVipSec);
          }
          else
          {
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((UInt32)EINTERFACE_TEXT.SEC_LEFT), nVipSec);
          }
        }
      }

      m_LifeTimeLabel.text = SB.ToString();

      yield return Wait;
    }
  }
  #endregion

  /// <summary>
  /// The callback belongs to whoever called SetTimer. It receives true on each timer tick and false
  /// when ResetTimer cancels the timer.
  /// </summary>
  System.Action<bool> m_TimerCall = null;
  float m_Timer = 0.0f;
  /// <summary>
  /// Starts a repeating timer: Co_Timer calls TimerCall(true) every Timer seconds until stopped.
  /// Replacing a running timer this way does not call the old callback with false; only ResetTimer
  /// does that. Always returns true.
  /// </summary>
  public bool SetTimer(float Timer, System.Action<bool> TimerCall)
  {
    m_Timer = Timer;
    m_TimerCall = TimerCall;

    StopCoroutine("Co_Timer");
    StartCoroutine("Co_Timer");

    return true;
  }

  /// <summary>
  /// Calls the pending callback with false unless bCallBack is false, then stops Co_Timer and drops
  /// the callback so it cannot fire again. Clear and OnActive both call this, so showing, hiding or
  /// refilling the tooltip cancels any timer. Always returns true.
  /// </summary>
  public bool ResetTimer(bool bCallBack = true)
  {
    if (bCallBack == true)
    {
      if (m_TimerCall != null)
        m_TimerCall(false);
    }
    
    StopCoroutine("Co_Timer");

    m_Timer = 0;
    m_TimerCall = null;

    return true;
  }

  /// <summary>
  /// The wait length is read once, when the coroutine starts, so changing m_Timer afterwards has no
  /// effect until SetTimer restarts it. The first callback comes after one full interval, not
  /// immediately.
  /// </summary>
  System.Collections.IEnumerator Co_Timer()
  {
    WaitForSeconds Wait = new WaitForSeconds(m_Timer);
    while (true)
    {
      yield return Wait;
      if (m_TimerCall != null)
        m_TimerCall(true);
    }
  }
}
