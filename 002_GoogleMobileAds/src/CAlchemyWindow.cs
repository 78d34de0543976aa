/*
 * Drives an item-alchemy panel. SetTab filters the recipe table into a reuse grid, listing the
 * recipes the inventory can afford before the rest. SetItem takes a chosen inventory item, locks
 * it, and fills the result icon, the material icons split from the recipe amount, the name, the
 * price and the maximum run count. SetCount, the count buttons and the input field then rescale
 * the material, result and price figures for a run count between 1 and that maximum. OnBtnAlchemy
 * validates through CheckAlchemy, plays an effect and sends the request from the effect's
 * callback. UpdateResult later clears the selection and rebuilds the list, while Clear is the
 * shared reset used when the window closes or the count becomes zero.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CAlchemyWindow : CWindow
{
    /// <summary>
    /// Tween on the help button; when the alchemy advice was already seen, its target is set to its
    /// start so it stays still.
    /// </summary>
    public TweenColor m_HelpBtn;
    public GameObject m_HelpPanel;

    public GameObject m_AlchemyItem;
    /// <summary>
    /// Slots for the material icons; their number decides how the recipe amount is split, and
    /// InitWindow sizes m_MaterialIcon to match.
    /// </summary>
    public GameObject[] m_AlchemyMaterialItem;

    public UILabel m_CountLabel;
    public UIInput m_CountInput;

    public UILabel m_ItemNameLabel;

    public GameObject m_PricePos;
    /// <summary>
    /// Price icon built in InitWindow; its Data holds the point definition so OnPriceIcon can show
    /// the currency tooltip, and null means no price is set.
    /// </summary>
    CIcon2D m_PriceIcon;
    public UILabel m_PriceLabel;

    public UIButton m_MaxBtn;
    public UIButton m_AlchemyBtn;

    public UIButton m_CountUpBtn;
    public UIButton m_CountDownBtn;

    public UIReuseGrid m_ListGrid;

    /// <summary>
    /// Tab buttons indexed by the EAlchmyTab values; SetTab highlights the one whose index equals
    /// the tab cast to int.
    /// </summary>
    public CButtonControl[] m_TabBtn;
    EAlchmyTab m_Tab;

    /// <summary>
    /// Inventory item chosen as the alchemy source; it is locked while held here and unlocked by
    /// Clear.
    /// </summary>
    CItem m_Item;
    CIcon2D m_Icon;
    CIcon2D[] m_MaterialIcon;

    /// <summary>
    /// Definition of the item the recipe produces, kept for the result tooltip and for the icon
    /// passed to the work effect.
    /// </summary>
    SItemDEF? m_ResultDef;

    /// <summary>
    /// Reused builder for the count text; callers Clear it before each format.
    /// </summary>
    protected StringBuilder SB = new StringBuilder();

    /// <summary>
    /// Set back to 1 by Clear and SetItem; OnInputCount can leave it at 0 when no item is held, and
    /// CheckAlchemy rejects 0.
    /// </summary>
    ushort m_ItemAlcheyCnt = 0;     // 연금 횟수

    // 최대로 연금할수 있는 횟수
    ushort m_AlchemyMaxCnt = 0;

    /// <summary>
    /// Read-only access to the held source item, null when nothing is selected.
    /// </summary>
    public CItem Item { get { return m_Item; } }

    //=================================================================================================
    // 윈도우 초기화
    //=================================================================================================
    protected override void InitWindow()
    {
        // One icon per material slot; the result icon and every material icon route clicks back to
        // this window by method name.
        m_MaterialIcon = new CIcon2D[m_AlchemyMaterialItem.Length];

        m_Icon = Global.WindowMgr.CreateItemIcon2D(m_AlchemyItem.gameObject, this, "OnIconClick").GetComponent<CIcon2D>();

        m_Icon.SetSize(90, 90);

        // Counts show as "x" plus a thousands-grouped number, and SetCountShowOne keeps "x1"
        // visible.
        m_Icon.SetCountStringFormat("x{0:n0}");
        m_Icon.SetCountShowOne(true);

        for (int i = 0; i < m_AlchemyMaterialItem.Length; i++)
        {
            m_MaterialIcon[i] = Global.WindowMgr.CreateItemIcon2D(m_AlchemyMaterialItem[i].gameObject, this, "OnMaterialClick").GetComponent<CIcon2D>();

            m_MaterialIcon[i].SetSize(70, 70);

            m_MaterialIcon[i].SetCountStringFormat("x{0:n0}");
            m_MaterialIcon[i].SetCountShowOne(true);
        }

        // 가격
        m_PriceIcon = Global.WindowMgr.CreateItemIcon2D(m_PricePos.gameObject, this, "OnPriceIcon").GetComponent<CIcon2D>();
        m_PriceIcon.SetSize(40, 40);
        m_PriceIcon.SetMatchingLabel(CIcon2D.ELABEL.BottomRight, m_PriceLabel);      // 가격 폰트 설정
        // Null Data marks that no price is set, so OnPriceIcon ignores clicks until SetItem
        // assigns a point definition.
        m_PriceIcon.Data = null;

        // 리스트
        m_ListGrid.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        // On opening, the help button animates only while the alchemy advice has not been seen;
        // the list always starts on the armor tab, and the count field stays hidden until an item
        // is set.
        if (bActive)
        {
            if (!Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_ALCHEMY))
            {
                m_HelpBtn.to = m_HelpBtn.from;
                m_HelpBtn.value = m_HelpBtn.from;
            }
            else
            {
                m_HelpBtn.ResetToBeginning();
                m_HelpBtn.PlayForward();
            }

            SetTab(EAlchmyTab.EALCHMYTAB_ARMOR);

            m_CountInput.gameObject.SetActive(false);
        }
        else
        {
            // Closing runs Clear, which releases the lock on any held item.
            Clear();
        }
    }

    /// <summary>
    /// Rebuilds the recipe list for Tab: each recipe whose result definition falls in the tab's
    /// category goes into one of two lists, by whether the inventory holds at least Amount of its
    /// source item, and the affordable list is added to the grid first. Example: recipe A needs 5
    /// with 8 held and recipe B needs 5 with 2 held, so A is shown before B. Recipes without a
    /// result definition are skipped.
    /// </summary>
    public void SetTab(EAlchmyTab Tab)
    {
        m_Tab = Tab;

        // Only the button at the tab's enum index is highlighted; the rest are turned off.
        for (int i = 0; i < m_TabBtn.Length; i++)
        {
            if (i == (int)m_Tab)
            {
                m_TabBtn[i].SetHighlight(true);
            }
            else
            {
                m_TabBtn[i].SetHighlight(false);
            }
        }

        // The grid is cleared before the table lookup, so a missing table leaves an empty list
        // rather than the old one.
        m_ListGrid.ClearItem();

        List<SItemAlchemy> XableList = new List<SItemAlchemy>();
        List<SItemAlchemy> UnXableList = new List<SItemAlchemy>();

        Dictionary<ushort, SItemAlchemy> Alchemy = IGlobal.DataMgr.GetItemAlchemy();
        if (null == Alchemy)
            return;

        Dictionary<ushort, SItemAlchemy>.Enumerator it_Alchemy = Alchemy.GetEnumerator();
        while (it_Alchemy.MoveNext())
        {
            SItemAlchemy Info = it_Alchemy.Current.Value;
            SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Info.ItemIdEx);

            if (Def != null)
            {
                // 탭에 표기
                bool bSetTab = false;
                switch (m_Tab)
                {
                    case EAlchmyTab.EALCHMYTAB_ARMOR:       // 방어구
                        {
                            if (Def.Value.Type == 20)       // 기본 방어구
                            {
                                bSetTab = true;
                            }
                        }
                        break;
                    case EAlchmyTab.EALCHMYTAB_WEAPON:      // 무기
                        {
                            if (Def.Value.SubType == 601)     // 마법석(NotDyn)
                            {
                                bSetTab = true;
                            }
                        }
                        break;
                    case EAlchmyTab.EALCHMYTAB_ACC:         // 장신구
                        {
                            if (Def.Value.SubType == 606)     // 장신구(NotDyn)
                            {
                                bSetTab = true;
                            }
                        }
                        break;
                    // The material tab takes the results that pass none of the other three tests.
                    case EAlchmyTab.EALCHMYTAB_MATERIAL:    // 재료
                        {
                            if (Def.Value.Type != 20)
                            {
                                if (Def.Value.SubType != 601)
                                {
                                    if (Def.Value.SubType != 606)
                                    {
                                        bSetTab = true;
                                    }
                                }
                            }
                        }
                        break;
                }

                if (bSetTab)
                {
                    // The inventory count is widened to long before it is compared with the recipe
                    // Amount.
                    if ((long)Global.ItemMgr.GetItemCount_Inven(Info.ItemId) >= Info.Amount)
                    {
                        XableList.Add(Info);
                    }
                    else
                    {
                        UnXableList.Add(Info);
                    }
                }
            }
        }

        for (int i = 0; i < XableList.Count; i++)
        {
            CAlchemyListCellData Laoder = new CAlchemyListCellData();
            Laoder.m_Def = XableList[i];

            m_ListGrid.AddItem(Laoder);
        }

        for (int i = 0; i < UnXableList.Count; i++)
        {
            CAlchemyListCellData Laoder = new CAlchemyListCellData();
            Laoder.m_Def = UnXableList[i];

            m_ListGrid.AddItem(Laoder);
        }

        // Refreshed after both lists are added, so cells draw their final data.
        m_ListGrid.UpdateAllCellData();
    }

    //=================================================================================================
    // 초기화
    //=================================================================================================
    void Clear()
    {
        // Resets the selection: the held item is unlocked before its reference is dropped, all
        // icons and the price are emptied, every action button is disabled, and the count field is
        // blanked and hidden. The run count itself returns to 1, so a following SetItem or
        // SetCount starts from a valid count.
        if (m_Item != null)
            m_Item.SetLock(false);

        m_Item = null;

        m_ResultDef = null;

        m_Icon.Reset();

        for (int i = 0; i < m_AlchemyMaterialItem.Length; i++)
        {
            m_MaterialIcon[i].Reset();
        }

        m_AlchemyMaxCnt = 0;
        m_ItemAlcheyCnt = 1;

        SB.Clear();
        SB.AppendFormat("{0}", m_ItemAlcheyCnt);
        m_CountInput.value = SB.ToString();

        // The price icon is reset, then its Data is cleared so price clicks are ignored until the
        // next SetItem.
        m_PriceIcon.Reset(true);
        m_PriceIcon.Data = null;

        m_MaxBtn.isEnabled = false;
        m_AlchemyBtn.isEnabled = false;

        m_CountUpBtn.isEnabled = false;
        m_CountDownBtn.isEnabled = false;

        m_ItemNameLabel.text = string.Empty;

        m_CountInput.value = string.Empty;
        m_CountInput.gameObject.SetActive(false);
    }

    //=================================================================================================
    // 아이템 셋
    //=================================================================================================
    public void SetItem(CItem Item, bool bSetTab)
    {
        // Each lookup (source definition, recipe, result definition, price currency) must succeed
        // before anything changes; a failure returns early and keeps the previous selection.
        if (Item == null)
            return;

        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Item.m_ItemDefID);
        if (!Def.HasValue)
            return;

        SItemAlchemy? Alchemy = IGlobal.DataMgr.GetItemAlchemy(Item.m_ItemDefID);
        if (!Alchemy.HasValue)
            return;

        // 결과 아이템
        SItemDEF? ResDef = IGlobal.DataMgr.GetItemDef(Alchemy.Value.ItemIdEx);
        if (!ResDef.HasValue)
            return;

        SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef(
            (EPOINT_TYPE)Alchemy.Value.PriceType);
        if (!PointDef.HasValue)
            return;

        // Clear drops and unlocks the previous item first, so the old item is released before the
        // new one is locked.
        Clear();

        if (m_Item != null)
        {
            m_Item.SetLock(false);
        }
        m_Item = Item;
        m_Item.SetLock(true);

        m_ResultDef = ResDef;

        // 연금 횟수
        m_ItemAlcheyCnt = 1;

        // 개별 연금 수
        int itmecnt = Alchemy.Value.Amount / m_MaterialIcon.Length;
        // The recipe Amount is shared out across the material slots: each slot first gets the
        // floor share, then the remainder adds one to the leading slots. Example with Amount 7 and
        // three slots: the share is 2, all three slots get 2 and 1 is left, so the first slot
        // becomes 3, giving 3, 2, 2. With Amount 2 and three slots the share is 0, the first pass
        // is skipped, and the first two slots get 1 each.
        int residuITemCount = Alchemy.Value.Amount;

        // 비운다
        for (int i = 0; i < m_AlchemyMaterialItem.Length; i++)
        {
            m_MaterialIcon[i].Reset();
        }

        // A zero share means there are fewer materials than slots, so only the remainder pass
        // fills slots and the trailing ones stay empty.
        if (itmecnt > 0)
        {
            for (int i = 0; i < m_MaterialIcon.Length; i++)
            {
                if (residuITemCount > 0)
                {
                    m_MaterialIcon[i].SetItem(Def, (uint)itmecnt);
                    residuITemCount -= itmecnt;
                }
            }
        }

        if (residuITemCount > 0)
        {

            for (int i = 0; i < m_MaterialIcon.Length; i++)
            {
                if (residuITemCount > 0)
                {
                    m_MaterialIcon[i].SetItem(Def, (uint)(itmecnt + 1));
                    residuITemCount -= 1;
                }
            }
        }

        // 결과 아이템
        m_Icon.SetItem(ResDef, (uint)m_ItemAlcheyCnt);

        // 아이템 정보
        m_ItemNameLabel.text = IGlobal.DataMgr.GetNameText(ResDef.Value.NameId);

        // 가격
        m_PriceIcon.Data = PointDef;
        // The price is the per-run price times the run count, which is 1 here; SetCount rescales
        // it later.
        m_PriceIcon.SetPoint(PointDef, (uint)(m_ItemAlcheyCnt * Alchemy.Value.Price));

        // 최대 연금 횟수
        m_AlchemyMaxCnt = (ushort)((long)Global.ItemMgr.GetItemCount_Inven(Alchemy.Value.ItemId) / Alchemy.Value.Amount);

        // The maximum run count is the held source count divided by the recipe Amount, capped at
        // 99. Example: 250 held with Amount 7 gives 35, and 1000 held gives 142, which is capped
        // to 99. Zero runs disables the max, alchemy and count buttons.
        m_AlchemyMaxCnt = (ushort)Mathf.Min(m_AlchemyMaxCnt, 99);

        if (m_AlchemyMaxCnt > 0)
        {
            m_MaxBtn.isEnabled = true;
            m_AlchemyBtn.isEnabled = true;

            m_CountUpBtn.isEnabled = true;
            m_CountDownBtn.isEnabled = true;
        }
        else
        {
            m_MaxBtn.isEnabled = false;
            m_AlchemyBtn.isEnabled = false;

            m_CountUpBtn.isEnabled = false;
            m_CountDownBtn.isEnabled = false;
        }

        // When bSetTab is set, the list switches to the tab matching the result's category, using
        // the same tests as SetTab, and it is rebuilt only if the tab actually changes.
        if (bSetTab)
        {
            // 인벤에서 원본 녀석을 냈을때
            if (ResDef.Value.Type == 20)       // 기본 방어구
            {
                if (m_Tab != EAlchmyTab.EALCHMYTAB_ARMOR)
                {
                    SetTab(EAlchmyTab.EALCHMYTAB_ARMOR);
                }
            }
            else if (ResDef.Value.SubType == 601)        // 마법석(NotDyn)
            {
                if (m_Tab != EAlchmyTab.EALCHMYTAB_WEAPON)
                {
                    SetTab(EAlchmyTab.EALCHMYTAB_WEAPON);
                }
            }
            else if (ResDef.Value.SubType == 606)     // 장신구(NotDyn)
            {
                if (m_Tab != EAlchmyTab.EALCHMYTAB_ACC)
                {
                    SetTab(EAlchmyTab.EALCHMYTAB_ACC);
                }
            }
            else if (ResDef.Value.Type != 20
                    && ResDef.Value.SubType != 601
                    && m_Tab != EAlchmyTab.EALCHMYTAB_MATERIAL)
            {
                SetTab(EAlchmyTab.EALCHMYTAB_MATERIAL);
            }
        }

        // The grid is refreshed even when the tab stays, so cells can redraw against the new
        // selection.
        m_ListGrid.UpdateAllCellData();

        m_CountInput.gameObject.SetActive(true);

        // SetCount(1) writes the count field text and the first scaled figures.
        SetCount(m_ItemAlcheyCnt);
    }

    //=================================================================================================
    // 가격 툴팁
    //=================================================================================================
    public void OnPriceIcon(CBaseIcon Icon)
    {
        // Opens the currency tooltip for the price icon; Data is null until SetItem stores the
        // point definition, and clicks are ignored before then.
        if (Icon.Data == null)
            return;

        SPointDEF? PointDef = (SPointDEF?)Icon.Data;
        if (!PointDef.HasValue)
            return;

        CCurrencyManager.ShowToolTip((EPOINT_TYPE)PointDef.Value.Type);
    }

    //=================================================================================================
    // 연금할 카운트 Input
    //=================================================================================================
    public void OnInputCount()
    {
        // Reads the typed count. With no item or an empty field the count becomes 0, which
        // SetCount turns into a Clear when an item is held. A typed value above the maximum is
        // clamped to it: with a maximum of 35, typing 50 gives 35.
        bool bError = true;

        if (m_Item == null)
        {
            m_CountInput.value = string.Empty;
            m_ItemAlcheyCnt = 0;
            bError = false;
        }

        if (string.IsNullOrEmpty(m_CountInput.value))
        {
            m_ItemAlcheyCnt = 0;
            bError = false;
        }

        if (bError)
        {
            if (m_AlchemyMaxCnt < ushort.Parse(m_CountInput.value))
            {
                m_ItemAlcheyCnt = m_AlchemyMaxCnt;
            }
            else
            {
                m_ItemAlcheyCnt = ushort.Parse(m_CountInput.value);
            }
        }

        SetCount(m_ItemAlcheyCnt);
    }

    //=================================================================================================
    // 연금할 아이템 개수 설정
    //=================================================================================================
    public void SetCount(ushort Count)
    {
        // Applies a run count: 0 clears the selection, a count above the maximum is ignored and
        // leaves everything as it was, and any other count rescales the materials, result and
        // price. The material slots repeat the split from SetItem with each share multiplied by
        // the count; with Amount 7, three slots and 3 runs, the slots show 9, 6, 6, which totals
        // 21.
        if (m_Item == null)
            return;

        if (Count == 0)
        {
            Clear();
            return;
        }

        SItemAlchemy? Alchemy = IGlobal.DataMgr.GetItemAlchemy(m_Item.m_ItemDefID);
        if (!Alchemy.HasValue)
            return;

        if (Count <= m_AlchemyMaxCnt)
        {
            m_ItemAlcheyCnt = Count;

            // 개별 연금 수
            int itmecnt = Alchemy.Value.Amount / m_MaterialIcon.Length;
            int residuITemCount = Alchemy.Value.Amount;

            if (itmecnt > 0)
            {
                for (int i = 0; i < m_MaterialIcon.Length; i++)
                {
                    if (residuITemCount > 0)
                    {
                        // SetCount on the icons changes only the numbers; the definitions set by
                        // SetItem stay.
                        m_MaterialIcon[i].SetCount((uint)(itmecnt * m_ItemAlcheyCnt));
                        residuITemCount -= itmecnt;
                    }
                }
            }

            if (residuITemCount > 0)
            {

                for (int i = 0; i < m_MaterialIcon.Length; i++)
                {
                    if (residuITemCount > 0)
                    {
                        m_MaterialIcon[i].SetCount((uint)((itmecnt + 1) * m_ItemAlcheyCnt));
                        residuITemCount--;
                    }
                }
            }

            // The field text is rewritten so a clamped or stepped value replaces what was typed.
            SB.Clear();
            SB.AppendFormat("{0}", m_ItemAlcheyCnt);
            m_CountInput.value = SB.ToString();

            // 결과 아이템
            m_Icon.SetCount(m_ItemAlcheyCnt);

            // 가격
            m_PriceIcon.SetCount((uint)(m_ItemAlcheyCnt * Alchemy.Value.Price));
        }
    }

    //=================================================================================================
    // 연금 체크
    //=================================================================================================
    bool CheckAlchemy()
    {
        // Gate before sending a request: a missing item posts an error notice, a zero count fails
        // quietly, and then inventory space and currency are checked. When the result definition's
        // Amount is 1, the inventory needs at least AmountEx empty slots. When that Amount is
        // larger than the recipe Amount, ItemMgr must find a slot for the result. Both space
        // failures post the same error text.
        if (m_Item == null)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)-1607)));
            return false;
        }

        if (m_ItemAlcheyCnt == 0)
            return false;

        SItemAlchemy? Alchemy = IGlobal.DataMgr.GetItemAlchemy(m_Item.m_ItemDefID);
        SItemDEF? ResultDef = IGlobal.DataMgr.GetItemDef(Alchemy.Value.ItemIdEx);

        if (!Alchemy.HasValue)
            return false;

        if (!ResultDef.HasValue)
            return false;

        if (ResultDef.Value.Amount == 1)
        {
            // 인벤에 비워져있는가?
            if (Alchemy.Value.AmountEx > Global.ItemMgr.EmptySlotCount_Inven())
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)-1603)));
                return false;
            }
        }
        else if (ResultDef.Value.Amount > Alchemy.Value.Amount)
        {
            ushort Pos;
            if (!Global.ItemMgr.EmptySlot_Inven((ushort)ResultDef.Value.Id, (uint)Alchemy.Value.Amount, out Pos))
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)-1603)));
                return false;
            }
        }

        // 가격 체크
        if (Global.HERO != null)
        {
            // Runs only when a hero exists; the cost is the run count times the per-run price, so
            // 3 runs at 100 checks 300 of the recipe's currency.
            if (Global.HERO.Money.CheckPoint((EPOINT_TYPE)Alchemy.Value.PriceType, m_ItemAlcheyCnt * Alchemy.Value.Price, false) == false)
                return false;
        }

        return true;
    }

    //=================================================================================================
    // 연금 결과 업데이트
    //=================================================================================================
    public void UpdateResult()
    {
        // Public entry that only forwards to ShowResult.
        ShowResult();
    }

    //=================================================================================================
    // 결과를 보여준다
    //=================================================================================================
    void ShowResult()
    {
        // Plays the success effect if the director window exists, then clears the selection,
        // resets the item UI and rebuilds the current tab so that affordability reflects the new
        // inventory.
        CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
        if (null != Window)
        {
            Window.ShowSuccessEffect(this.gameObject, null, 1f);
        }

        Clear();
        Global.ItemMgr.UIReset();
        SetTab(m_Tab);
    }

    //=================================================================================================
    // 아이템을 클릭 했을때
    //=================================================================================================
    public override void OnIconClick(CBaseIcon Icon)
    {
        // Shows the tooltip for the result definition; nothing happens before an item is set.
        if (m_ResultDef != null)
            Global.ItemMgr.ShowSimpleToolTip(m_ResultDef);
    }

    //=================================================================================================
    // 아이템을 클릭 했을때
    //=================================================================================================
    public void OnMaterialClick(CBaseIcon Icon)
    {
        // Every material slot shows the held source item, so the tooltip uses that item's
        // definition.
        if (m_Item != null)
            Global.ItemMgr.ShowSimpleToolTip(m_Item.ItemDef);
    }

    //=================================================================================================
    // 연금 하기
    //=================================================================================================
    public void OnBtnAlchemy()
    {
        // Runs only when CheckAlchemy passes and the ITEM network lock is free. The request is
        // sent from the work effect's callback, with 2.5 passed as the effect time, and the item
        // and count fields are read when that callback runs.
        if (CheckAlchemy() && !Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
        {
            Global.ItemMgr.HideToolTip();

            CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
            if (null != Window)
            {
                Window.ShowWorkEffectFX2(m_ResultDef.Value.IconId, this.gameObject, () =>
                {
                    Global.NetworkMgr.ReqAlchemyItem(m_Item.m_ItemDefID, m_ItemAlcheyCnt);
                }, 2.5f);
            }
        }
    }

    //=================================================================================================
    // 카운트 다운
    //=================================================================================================
    public void OnBtnCountdown()
    {
        // Steps down but never below 1, since 0 would clear the selection.
        ushort Count = m_ItemAlcheyCnt;

        if (Count > 1)
        {
            Count--;
            SetCount(Count);
        }
    }

    //=================================================================================================
    // 카운트 업
    //=================================================================================================
    public void OnBtnCountup()
    {
        // Steps up only while below m_AlchemyMaxCnt, so SetCount never receives a value it would
        // ignore.
        ushort Count = m_ItemAlcheyCnt;

        if (Count < m_AlchemyMaxCnt)
        {
            Count++;
            SetCount(Count);
        }
    }

    //=================================================================================================
    // 최대 개수
    //=================================================================================================
    public void OnBtnMax()
    {
        // Jumps to the maximum; with a maximum of 0 this goes through SetCount's zero path and
        // clears the selection.
        if (m_Item != null)
        {
            SetCount(m_AlchemyMaxCnt);
        }
    }

    //=================================================================================================
    // HELP BUTTON
    //=================================================================================================
    public void OnHelpButtonClick()
    {
        // Stops the help-button tween and records the alchemy advice as seen, so OnActive no
        // longer animates it. Then it toggles the help panel, hiding any item tooltip when the
        // panel opens.
        m_HelpBtn.to = m_HelpBtn.from;
        m_HelpBtn.value = m_HelpBtn.from;

        if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_ALCHEMY))
            Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_ALCHEMY);

        if (m_HelpPanel.gameObject.activeSelf == true)
        {
            m_HelpPanel.gameObject.SetActive(false);
        }
        else
        {
            m_HelpPanel.gameObject.SetActive(true);
            Global.ItemMgr.HideToolTip();
        }
    }

    //=================================================================================================
    // 방어구
    //=================================================================================================
    public void OnTab0()
    {
        // The tab handlers map buttons to the same enum values that SetTab uses as button indices.
        SetTab(EAlchmyTab.EALCHMYTAB_ARMOR);
    }

    //=================================================================================================
    // 무기
    //=================================================================================================
    public void OnTab1()
    {
        SetTab(EAlchmyTab.EALCHMYTAB_WEAPON);
    }

    //=================================================================================================
    // 장신구
    //=================================================================================================
    public void OnTab2()
    {
        SetTab(EAlchmyTab.EALCHMYTAB_ACC);
    }

    //=================================================================================================
    // 재료
    //=================================================================================================
    public void OnTab3()
    {
        SetTab(EAlchmyTab.EALCHMYTAB_MATERIAL);
    }
}
