/*
 * Runs the inventory window: a reusable grid of cell-data entries is filled with inventory slot
 * positions 32 to 181, filtered and ordered according to the selected tab, and clicks on item
 * icons are routed to a handler chosen by the current mode. InitWindow builds the per-tab tables:
 * sort kind, type filter, subtype filter, attribute filter, the type ranking and the per-mode
 * exclusions. Each tab handler copies its tab's entries into the current-filter fields and calls
 * SetInvenPage. SetInvenPage decides whether equipped slots are put in front, then SortList
 * rebuilds the position list and writes it into the grid cells. The mode must be set through
 * SetMode or SetActiveWindow before the window opens, because OnActive sorts using it and closing
 * the window resets it to NO_USE. EnableGuide and DisableGuide attach and detach an extra click
 * callback for tutorial steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// NON lists every slot in slot order, ID lists every slot (empty ones included) sorted by
/// CompareItemType, and VALID lists only occupied slots that pass the current filters, then sorts
/// them.
/// </summary>
public enum EINVENTORY_SORT { NON, ID, VALID, };
/// <summary>
/// INVALID serves two purposes: it is the tab count used to size m_SortTab (8 entries), and it is
/// the initial value of m_Tab meaning no tab has been chosen yet. The TABn values are also used as
/// indexes into m_Toggle.
/// </summary>
public enum EINVENTORY_TAB { TAB0, TAB1, TAB2, TAB3, TAB4, TAB5, TAB6, TAB7, INVALID, };
/// <summary>
/// The mode decides which handler OnIconClick calls and which tabs prepend equipped items. NO_USE,
/// MAX and INVEN_DUNGEON have no click branch, so in those modes a click only selects the icon.
/// </summary>
public enum EINVENTORY_MODE
{
    NO_USE, USE, BUY, SELL, ENHANCED, REFORGE, CRAFT, POLISHING, DECOMPOSE, ALCHEMY,
    DESCENT, CRAFT_COSTUME, EXTRACT, WAREHOUSE, MAX,
    INVEN_DUNGEON,
};

public class CInventoryWindow : CWindow, IMark
{
    /// <summary>
    /// Starts as INVALID so that the first OnActive selects TAB0; after that, reopening the window
    /// restores the last tab.
    /// </summary>
    private EINVENTORY_TAB		m_Tab				= EINVENTORY_TAB.INVALID;
    private EINVENTORY_MODE     m_Mode              = EINVENTORY_MODE.NO_USE;

    /// <summary>
    /// Indexed by (int)EINVENTORY_TAB in SetTab and SetTabLock, so the array order must follow the
    /// enum order TAB0 to TAB7.
    /// </summary>
    public  UIToggle[]			m_Toggle;
    public  UIReuseGrid			m_Grid;
    public  UIScrollBar		    m_ScrollBar;
	/// <summary>
	/// CheckTab0 sets this toggle on to force the first tab during guide steps.
	/// </summary>
	public  UIToggle			m_Toggle0;

    public UIButton             m_NpcStoreBtn;
    public UIButton             m_WarehouseBtn;
    public GameObject			m_SortBtn;
    /// <summary>
    /// Shows "occupied / capacity"; UIReset computes both numbers.
    /// </summary>
    public UILabel				m_PageText;

	/// <summary>
	/// Sort kind for the tab currently shown, copied from m_SortTab by the tab handlers and by
	/// OnSortBtn.
	/// </summary>
	private EINVENTORY_SORT		m_Sort				= EINVENTORY_SORT.NON;
	/// <summary>
	/// Per-tab sort kind, allocated on first use by Sort_Tab_ItemType and indexed by (int)tab.
	/// </summary>
	private EINVENTORY_SORT[]	m_SortTab			= null;

    /// <summary>
    /// Current type and subtype filters passed to SortItem; null means that axis does not filter.
    /// </summary>
    private EITEM_TYPE[]        m_SortItemType      = null;
    private EITEM_SUBTYPE[]     m_SortItemSubType   = null;
    /// <summary>
    /// Per-tab filter tables. A tab handler copies its entry into m_SortItemType and
    /// m_SortItemSubType only when that tab is selected.
    /// </summary>
    private Dictionary<EINVENTORY_TAB, EITEM_TYPE[]> m_SelectOrder_Type = new Dictionary<EINVENTORY_TAB, EITEM_TYPE[]>();
    private Dictionary<EINVENTORY_TAB, EITEM_SUBTYPE[]> m_SelectOrder_SubType = new Dictionary<EINVENTORY_TAB, EITEM_SUBTYPE[]>();

    /// <summary>
    /// ITEM_ATTRIB_NONE turns the attribute filter off. The per-tab table can be changed through
    /// SetSortItemAttrib and is reset to NONE when the window closes.
    /// </summary>
    private EITEM_ATTRIB        m_ItemAttrib        = EITEM_ATTRIB.ITEM_ATTRIB_NONE;
    private Dictionary<EINVENTORY_TAB, EITEM_ATTRIB> m_SelectOrder_Attrib = new Dictionary<EINVENTORY_TAB, EITEM_ATTRIB>();
	
	/// <summary>
	/// m_bAddEquip puts the occupied equipped slots 0 to 13 at the head of the list, and
	/// m_bAddCostumeEquip does the same for slots 16 to 21. m_bShowEquip is remembered so that
	/// REFORGE mode in TAB2 can follow it.
	/// </summary>
	private bool				m_bAddEquip			= false;
	private bool				m_bAddCostumeEquip	= false;
	private bool				m_bShowEquip		= false;
	/// <summary>
	/// Number of cells CheckList appended beyond the base grid, kept so the same number can be
	/// removed later.
	/// </summary>
	private int					m_AddListCount		= 0;
	
	/// <summary>
	/// Currently highlighted icon and the IDX of its item; ClearItem resets both.
	/// </summary>
	private CItemIcon2D			m_SelectItemIcon	= null;
	private long				m_SelectItemIDX		= 0;

	/// <summary>
	/// m_InvenSlot is TAB0's cached order and is rebuilt only when empty. m_InvenSlotSort is
	/// rebuilt on every SortList call for the other tabs.
	/// </summary>
	private List<ushort>		m_InvenSlot			= new List<ushort>();
	private List<ushort>		m_InvenSlotSort		= new List<ushort>();
	/// <summary>
	/// Rank per item type, where a lower value sorts first. Types that are missing get 255 from
	/// GetItemSortOrder.
	/// </summary>
	private Dictionary<ushort,byte> m_ItemSortOrder	= new Dictionary<ushort, byte>();
    /// <summary>
    /// Per-mode list of (tab, type, subtype) combinations hidden from selection; IsSelectItemOK
    /// checks it.
    /// </summary>
    private Dictionary<EINVENTORY_MODE, List<SInventoryExceptItemType>> m_SelectMode_ExceptItemType 
        = new Dictionary<EINVENTORY_MODE, List<SInventoryExceptItemType>>();

	public CInventoryWindow()
	{

	}

	/// <summary>
	/// Runs the setup steps in order: cells first, then every lookup table that later code indexes.
	/// Sort_ItemTypeOrder adds keys without clearing, so this setup must run only once per
	/// instance; a second Dictionary.Add of the same key throws.
	/// </summary>
	protected override void InitWindow()
	{
		// A fixed 0 / 150 label is shown until UIReset writes the real counts.
		ushort TotalItemNum = 0;
		ushort TotalNum = (ushort)150;
		
		m_PageText.text = TotalItemNum.ToString()+" / "+TotalNum.ToString();
        // Both buttons start hidden; SetNpcStoreBtn later decides, from the hero's VIP state,
        // whether they are shown.
        m_NpcStoreBtn.gameObject.SetActive(false);
        m_WarehouseBtn.gameObject.SetActive(false);

		InitData();

        Sort_ItemTypeOrder();
        Sort_ItemTypeSelect();
		Sort_Tab_ItemType();
        Sort_ItemAttrib();
        AddExceptItemType();
	}
	
	/// <summary>
	/// Resets the grid and adds 150 placeholder cells, one per slot from 32 to 181. SortList
	/// overwrites each cell's slot position and slot type before anything is shown.
	/// </summary>
	private void 		InitData()
	{
		m_Grid.InitData(null);
		
		for (int i = 0; i < 150; ++i) {
			CInvenSlotData Data 	= new CInvenSlotData();

			Data.m_ItemSlotPos		= 0;
			Data.m_SlotType			= CInvenSlotData.ESlotType.Enable;
			
			Data.m_Win				= this;
			m_Grid.AddItem(Data, false);
		}
    }

    /// <summary>
    /// TAB0 sorts all slots by ID, so empty slots remain in its list after the occupied ones. Every
    /// other tab uses VALID and lists only items that pass its filters.
    /// </summary>
    private void		Sort_Tab_ItemType()
	{
		if (null == m_SortTab) {
			m_SortTab		= new EINVENTORY_SORT[(int)EINVENTORY_TAB.INVALID];
		}
		
		m_SortTab[(int)EINVENTORY_TAB.TAB0]	= EINVENTORY_SORT.ID;
		m_SortTab[(int)EINVENTORY_TAB.TAB1]	= EINVENTORY_SORT.VALID;
		m_SortTab[(int)EINVENTORY_TAB.TAB2]	= EINVENTORY_SORT.VALID;
		m_SortTab[(int)EINVENTORY_TAB.TAB3]	= EINVENTORY_SORT.VALID;
		m_SortTab[(int)EINVENTORY_TAB.TAB4]	= EINVENTORY_SORT.VALID;
		m_SortTab[(int)EINVENTORY_TAB.TAB5]	= EINVENTORY_SORT.VALID;
		m_SortTab[(int)EINVENTORY_TAB.TAB6]	= EINVENTORY_SORT.VALID;
		m_SortTab[(int)EINVENTORY_TAB.TAB7]	= EINVENTORY_SORT.VALID;
	}

    /// <summary>
    /// Builds the type and subtype filters for each tab. In SortItem a non-null subtype list
    /// replaces the type result, so a tab is filtered by whichever of the two lists is set; if both
    /// are set, the subtypes decide.
    /// </summary>
    private void        Sort_ItemTypeSelect()
    {
        m_SelectOrder_Type.Clear();

        // 전체
        m_SelectOrder_Type.Add(EINVENTORY_TAB.TAB0, null);

        // 무기, 방어구, 악세
        m_SelectOrder_Type.Add(EINVENTORY_TAB.TAB1, null);

        // TAB2 uses types only, with a null subtype entry: every weapon, armor and accessory
        // appears there.
        EITEM_TYPE[] eEquip = new EITEM_TYPE[3];
        eEquip[0]           = EITEM_TYPE.ITEM_TYPE_WEAPON;
        eEquip[1]           = EITEM_TYPE.ITEM_TYPE_ARMOR;
        eEquip[2]           = EITEM_TYPE.ITEM_TYPE_ACCESSORY;
        m_SelectOrder_Type.Add(EINVENTORY_TAB.TAB2, eEquip);

        // 소모품
        EITEM_TYPE[] eExpendables = new EITEM_TYPE[1];
        eExpendables[0]           = EITEM_TYPE.EXPENDABLES;
        m_SelectOrder_Type.Add(EINVENTORY_TAB.TAB3, eExpendables);

        // 재료
        m_SelectOrder_Type.Add(EINVENTORY_TAB.TAB4, null);
        // 퀘스트 아이템
        m_SelectOrder_Type.Add(EINVENTORY_TAB.TAB5, null);

        // 탈것
        EITEM_TYPE[] eVehicle = new EITEM_TYPE[1];
        eVehicle[0]           = EITEM_TYPE.VEHICLE;
        m_SelectOrder_Type.Add(EINVENTORY_TAB.TAB6, eVehicle);

        // 의상
        EITEM_TYPE[] eCostume = new EITEM_TYPE[3];
        eCostume[0]           = EITEM_TYPE.COSTUME_WEAPON;
        eCostume[1]           = EITEM_TYPE.ITEM_TYPE_COSTUME;
        eCostume[2]           = EITEM_TYPE.ITEM_TYPE_PET;
        m_SelectOrder_Type.Add(EINVENTORY_TAB.TAB7, eCostume);


        // subtype
        m_SelectOrder_SubType.Clear();

        // 전체
        m_SelectOrder_SubType.Add(EINVENTORY_TAB.TAB0, null);

        // 무기, 방어구, 악세
        EITEM_SUBTYPE[] eAll = new EITEM_SUBTYPE[12];
        // TAB1 has a null type entry, so these 12 subtypes alone decide what it shows: equipment
        // subtypes, the monster card and the four metal material subtypes together.
        eAll[0]              = EITEM_SUBTYPE.WEAPON;          // 무기
        eAll[1]              = EITEM_SUBTYPE.ITEM_SUBTYPE_ARMOR_ARMOR;           // 갑옷
        eAll[2]              = EITEM_SUBTYPE.ITEM_SUBTYPE_ARMOR_BOOTS;           // 신발
        eAll[3]              = EITEM_SUBTYPE.ITEM_SUBTYPE_ARMOR_HELM;          // 투구
        eAll[4]              = EITEM_SUBTYPE.ITEM_SUBTYPE_ARMOR_GLOVE;           // 장갑
        eAll[5]              = EITEM_SUBTYPE.ITEM_SUBTYPE_ACCESSORY_RING;    // 반지
        eAll[6]              = EITEM_SUBTYPE.ITEM_SUBTYPE_ACCESSORY_NECKLACE;  // 목걸이
        eAll[7]              = EITEM_SUBTYPE.MONSTER_CARD;

        eAll[8]              = EITEM_SUBTYPE.MATERIAL_METAL;
        eAll[9]              = EITEM_SUBTYPE.MATERIAL_METAL_POLISH;
        eAll[10]             = EITEM_SUBTYPE.MATERIAL_METAL_ENHANCE;
        eAll[11]             = EITEM_SUBTYPE.MATERIAL_METAL_REFORGE;
        m_SelectOrder_SubType.Add(EINVENTORY_TAB.TAB1, eAll);
        // TAB2 and TAB3 leave the subtype filter null so that their type lists decide.
        m_SelectOrder_SubType.Add(EINVENTORY_TAB.TAB2, null);
        m_SelectOrder_SubType.Add(EINVENTORY_TAB.TAB3, null);

        // 재료
        EITEM_SUBTYPE[] eQuest = new EITEM_SUBTYPE[1];
        // TAB4 uses a subtype alone; any item whose subtype is MATERIAL appears, whatever its
        // type.
        eQuest[0]              = EITEM_SUBTYPE.MATERIAL;
        m_SelectOrder_SubType.Add(EINVENTORY_TAB.TAB4, eQuest);

        // 퀘스트 아이템
        EITEM_SUBTYPE[] eQuestItem = new EITEM_SUBTYPE[1];
        // TAB5 likewise filters by the QUEST subtype alone.
        eQuestItem[0]            = EITEM_SUBTYPE.QUEST;
        m_SelectOrder_SubType.Add(EINVENTORY_TAB.TAB5, eQuestItem);

        // 탈것
        m_SelectOrder_SubType.Add(EINVENTORY_TAB.TAB6, null);
        // 의상
        m_SelectOrder_SubType.Add(EINVENTORY_TAB.TAB7, null);
    }

    /// <summary>
    /// Puts every tab back to no attribute filter. It runs at init and again on close, which
    /// discards any value set through SetSortItemAttrib.
    /// </summary>
    private void Sort_ItemAttrib()
    {
        m_SelectOrder_Attrib.Clear();

        m_SelectOrder_Attrib.Add(EINVENTORY_TAB.TAB0, EITEM_ATTRIB.ITEM_ATTRIB_NONE);
        m_SelectOrder_Attrib.Add(EINVENTORY_TAB.TAB1, EITEM_ATTRIB.ITEM_ATTRIB_NONE);
        m_SelectOrder_Attrib.Add(EINVENTORY_TAB.TAB2, EITEM_ATTRIB.ITEM_ATTRIB_NONE);
        m_SelectOrder_Attrib.Add(EINVENTORY_TAB.TAB3, EITEM_ATTRIB.ITEM_ATTRIB_NONE);
        m_SelectOrder_Attrib.Add(EINVENTORY_TAB.TAB4, EITEM_ATTRIB.ITEM_ATTRIB_NONE);
        m_SelectOrder_Attrib.Add(EINVENTORY_TAB.TAB5, EITEM_ATTRIB.ITEM_ATTRIB_NONE);
        m_SelectOrder_Attrib.Add(EINVENTORY_TAB.TAB6, EITEM_ATTRIB.ITEM_ATTRIB_NONE);
        m_SelectOrder_Attrib.Add(EINVENTORY_TAB.TAB7, EITEM_ATTRIB.ITEM_ATTRIB_NONE);
    }

    /// <summary>
    /// Registers the only exclusion: in DESCENT mode, an accessory with the TALISMAN subtype is
    /// hidden in TAB2. The list is created once per mode key and each call appends another entry.
    /// </summary>
    private void AddExceptItemType()
    {
        if (!m_SelectMode_ExceptItemType.ContainsKey(EINVENTORY_MODE.DESCENT))
        {
            m_SelectMode_ExceptItemType.Add(EINVENTORY_MODE.DESCENT, new List<SInventoryExceptItemType>());
        }

        SInventoryExceptItemType Data;
        Data            = new SInventoryExceptItemType();
        Data.m_eTab     = EINVENTORY_TAB.TAB2;
        Data.m_eItemType    = EITEM_TYPE.ITEM_TYPE_ACCESSORY;
        Data.m_eItemSubType = EITEM_SUBTYPE.TALISMAN;
        m_SelectMode_ExceptItemType[EINVENTORY_MODE.DESCENT].Add(Data);
    }

    /// <summary>
    /// Returns false only when the current mode has an entry whose tab, type and subtype all equal
    /// the current tab and the given item. For example, in DESCENT mode a talisman accessory is
    /// rejected in TAB2, but the same item returns true in TAB0 or in any other mode.
    /// </summary>
    private bool IsSelectItemOK(EITEM_TYPE eType, EITEM_SUBTYPE eSubType)
    {
        if (!m_SelectMode_ExceptItemType.ContainsKey(m_Mode))
        {
            return true;
        }

        for (int i = 0; i < m_SelectMode_ExceptItemType[m_Mode].Count; i++)
        {
            if (m_SelectMode_ExceptItemType[m_Mode][i].m_eTab == m_Tab)
            {
                if (m_SelectMode_ExceptItemType[m_Mode][i].m_eItemType == eType)
                {
                    if (m_SelectMode_ExceptItemType[m_Mode][i].m_eItemSubType == eSubType)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Only updates tabs already in the table. m_ItemAttrib is not touched, so the new value
    /// applies the next time that tab's handler copies it.
    /// </summary>
    public void SetSortItemAttrib(EINVENTORY_TAB Tab, EITEM_ATTRIB Attrib)
    {
        if (m_SelectOrder_Attrib.ContainsKey(Tab))
        {
            m_SelectOrder_Attrib[Tab] = Attrib;
        }
    }

    /// <summary>
    /// Rank order: skills first, then expendables, vehicles, materials, costumes, costume weapons,
    /// quest items, and finally weapon, armor and accessory. CompareItemType compares these ranks
    /// before anything else.
    /// </summary>
    private void        Sort_ItemTypeOrder()
    {
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.SKILL,        0); // 제일 앞에
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.EXPENDABLES,  1);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.VEHICLE,      2);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_MATERIAL,     3);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_COSTUME,      4);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.COSTUME_WEAPON,5);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_QUEST,        6);

        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_WEAPON,       7);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_ARMOR,        8);
        m_ItemSortOrder.Add((ushort)EITEM_TYPE.ITEM_TYPE_ACCESSORY,    9);
    }

    /// <summary>
    /// Types not in the table return 255, so they sort after every ranked type.
    /// </summary>
    private byte        GetItemSortOrder(ushort Type)
    {
        if (m_ItemSortOrder.ContainsKey(Type))
        {
            return m_ItemSortOrder[Type];
        }
        return byte.MaxValue; // 맨 뒤로
    }

    // 창을 열고 닫을 때 실행 함수
    public override void OnActive(bool bActive)
    {
        // On open, UIReset first refreshes the page label and sorts with the old tab's settings.
        // Then every toggle is re-enabled, undoing any SetTabLock, the tab is reapplied, and
        // OnSortBtn rebuilds TAB0's cached list.
        base.OnActive(bActive);

        if (bActive)
        {
            UIReset();

            for (int i = 0; i < m_Toggle.Length; ++i)
            {
                m_Toggle[i].isEnabled = true;
            }

            if (EINVENTORY_TAB.INVALID == m_Tab)
            {
                // 초기 한번만 실행됨
                SetTab(EINVENTORY_TAB.TAB0);
            }
            else
            {
                // 기존 Tab을 다시 적용함
                SetTab(m_Tab);
            }

            // Acts only when TAB0 is current; it clears the cached list so TAB0 shows the
            // inventory as it is now instead of the order from the last open.
            OnSortBtn();
            
        }
        else 
        {
            // Closing drops the selection and returns the mode and equipment flags to defaults, so
            // the next opener must set its mode again. m_bShowEquip is not reset here.
            ClearItem();

            m_Mode = EINVENTORY_MODE.NO_USE;
            m_bAddEquip = false;
            m_bAddCostumeEquip = false;
			Sort_ItemAttrib();
        }
    }

    /// <summary>
    /// The mode is set before activation so that OnActive's sort and the button visibility already
    /// use it.
    /// </summary>
    public void SetActiveWindow(bool bActive, EINVENTORY_MODE Mode)
    {
        SetMode(Mode);
        SetActiveWindow(bActive);
    }

    /// <summary>
    /// Removes the highlight and clears the remembered IDX, but leaves the tooltip and the grid
    /// alone.
    /// </summary>
    public void		    ClearItem()
    {
        if (null != m_SelectItemIcon)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }
		m_SelectItemIDX 			= 0;
    }

	/// <summary>
	/// Puts occupied equipped slots in front of the list when a flag allows it. Each equipped item
	/// must also pass IsSelectItemOK, so in DESCENT mode an equipped talisman is left out in TAB2.
	/// </summary>
	private void		SortItemEquip(List<ushort> List)
	{
		if (false == m_bAddEquip && false == m_bAddCostumeEquip) {
			return;
		}
		List<ushort>	ChangeItemList	= new List<ushort>();

		if (m_bAddEquip) {
			// Checks slots 0 to 13; FindItem returns null for empty ones, and those are skipped.
			for (ushort i = 0; i < 14; ++i) {
				CItem Item	= Global.ItemMgr.FindItem(i);
                if (null != Item)
                {
                    if (IsSelectItemOK((EITEM_TYPE)Item.ItemDef.Value.Type, (EITEM_SUBTYPE)Item.ItemDef.Value.SubType))
                    {
                        ChangeItemList.Add(i);
                    }
                }
			}
		}
		
		if (m_bAddCostumeEquip) {
			// 의상
			for (ushort i = 16; i < 22; ++i) {
				// Checks slots 16 to 21; if both flags are set, these come after the slots 0 to 13
				// before the sort below.
				CItem Item	= Global.ItemMgr.FindItem(i);
                if (null != Item)
                {
                    if (IsSelectItemOK((EITEM_TYPE)Item.ItemDef.Value.Type, (EITEM_SUBTYPE)Item.ItemDef.Value.SubType))
                    {
                        ChangeItemList.Add(i);
                    }
                }
			}
		}		


		// The equipped items are sorted by the same comparer, then inserted at positions 0, 1, 2
		// and so on, which keeps their sorted order in front of the inventory items. For example,
		// 3 equipped items plus 40 matching inventory items give 43 entries, equipped first.
		if (0 != ChangeItemList.Count) {
			ChangeItemList.Sort(CompareItemType);
			
			int j = 0;
			for (int i = 0; i < ChangeItemList.Count; ++i) {
				List.Insert(j++, ChangeItemList[i]);
			}
		}
	}

    /// <summary>
    /// Rebuilds List from scratch with the given sort kind and filters. Every branch calls
    /// DelLinkIcon on each occupied slot it visits, then the equipped-item step runs last.
    /// </summary>
    private void        SortItem(List<ushort> List, EINVENTORY_SORT Sort, EITEM_TYPE [] Type, EITEM_SUBTYPE [] SubType, EITEM_ATTRIB ItemAttrib)
	{
		List.Clear();
		switch (Sort)
		{
            case EINVENTORY_SORT.NON:
            {
                // NON keeps slot order and also adds empty slots, giving exactly 150 entries.
                for (ushort i = 32; i < 182; ++i)
                {
                    List.Add(i);

                    CItem Item = Global.ItemMgr.FindItem(i);
                    if (null != Item)
                    {
                        // 겉치레, 강화 아이템 세팅 값 DB 수치를 따라간다.
                        Item.DelLinkIcon();
                    }
                }
                break;
            }
            case EINVENTORY_SORT.ID:
            {
                // ID also adds all 150 positions; the sort then moves empty slots to the end,
                // because CompareItemType ranks a missing item after an existing one.
                for (ushort i = 32; i < 182; ++i)
                {
                    List.Add(i);

                    CItem Item = Global.ItemMgr.FindItem(i);
                    if (null != Item)
                    {
                        // 겉치레, 강화 아이템 세팅 값 DB 수치를 따라간다.
                        Item.DelLinkIcon();
                    }
                }

                List.Sort(CompareItemType);
                break;
            }
            case EINVENTORY_SORT.VALID:
            {
                for (ushort i = 32; i < 182; ++i)
                {
                    CItem Item = Global.ItemMgr.FindItem(i);
                    if (null != Item)
                    {
                        // 겉치레, 강화 아이템 세팅 값 DB 수치를 따라간다.
                        Item.DelLinkIcon();

                        // The filters are applied one after another, and each filter that is set
                        // discards the previous result. The type match is computed first, a
                        // subtype list resets it and decides alone, and an attribute decides alone
                        // after that. If Type and SubType are both null and the attribute is NONE,
                        // IsItemOk stays false and nothing is listed.
                        bool IsItemOk = false;
                        if (null != Type)
                        {
                            for (int j = 0; j < Type.Length; ++j)
                            {
                                if ((ushort)Type[j] == Item.ItemDef.Value.Type)
                                {
                                    IsItemOk = true;
                                    break;
                                }
                            }
                        }
                        if (null != SubType)
                        {
                            IsItemOk = false;
                            for (int j = 0; j < SubType.Length; ++j)
                            {
                                if ((ushort)SubType[j] == Item.ItemDef.Value.SubType)
                                {
                                    IsItemOk = true;
                                    break;
                                }
                            }
                        }

                        // The attribute test is a bitwise AND with the item's Attrib mask. With an
                        // attribute set, an item passes if any of the requested bits is present,
                        // even when its type or subtype failed above.
                        if (EITEM_ATTRIB.ITEM_ATTRIB_NONE != ItemAttrib)
                        {
                            IsItemOk = false;
                            if (0 < (Item.ItemDef.Value.Attrib & (uint)ItemAttrib))
                            {
                                IsItemOk = true;
                            }
                        }

                        if (IsItemOk)
                        {
                            // An item that passes the filters is still dropped when the current
                            // mode and tab exclude it.
                            if (IsSelectItemOK((EITEM_TYPE)Item.ItemDef.Value.Type, (EITEM_SUBTYPE)Item.ItemDef.Value.SubType))
                            {
                                List.Add(i);
                            }
                        }
                    }
                }

                List.Sort(CompareItemType);
                break;
            }
		}
		
		// Runs for every sort kind; it returns at once unless SetInvenPage or SetShowEquip set a
		// flag.
		SortItemEquip(List);
	}

	/// <summary>
	/// Orders two slot positions. If both slots are empty, the lower position comes first, and an
	/// empty slot always follows an occupied one. Occupied items are then ordered by type rank,
	/// subtype and definition Id ascending, then by reforge level descending, and finally by slot
	/// position. For example, two items with the same Id at reforge levels 3 and 1 give -1 for (3,
	/// 1), so the level-3 item comes first.
	/// </summary>
	private int			CompareItemType(ushort uX, ushort uY)
	{
		CItem ItemX	= Global.ItemMgr.FindItem(uX);
		CItem ItemY	= Global.ItemMgr.FindItem(uY);
		if (null == ItemX && null == ItemY) {
			if (uX > uY) {
				return 1;
			} else if (uX == uY) {
				return 0;
			} else  {
				return -1;
			}
		} else if (null == ItemX) {
			return 1;
		} else if (null == ItemY) {
			return -1;
		}

        if (GetItemSortOrder(ItemX.ItemDef.Value.Type) > GetItemSortOrder(ItemY.ItemDef.Value.Type))
        {
            return 1;
        }
        else if (GetItemSortOrder(ItemX.ItemDef.Value.Type) == GetItemSortOrder(ItemY.ItemDef.Value.Type))
        {
            if (ItemX.ItemDef.Value.SubType > ItemY.ItemDef.Value.SubType)
            {
                return 1;
            }
            else if (ItemX.ItemDef.Value.SubType == ItemY.ItemDef.Value.SubType)
            {
                if (ItemX.ItemDef.Value.Id > ItemY.ItemDef.Value.Id)
                {
                    return 1;
                }
                else if (ItemX.ItemDef.Value.Id == ItemY.ItemDef.Value.Id)
                {
                    // Note the reversed comparison: a lower reforge level returns 1, so higher
                    // levels sort earlier.
                    if (ItemX.GetReforgeLev() < ItemY.GetReforgeLev())
                    {
                        return 1;
                    }
                    else if (ItemX.GetReforgeLev() == ItemY.GetReforgeLev())
                    {
                        if (ItemX.m_SlotPos > ItemY.m_SlotPos)
                        {
                            return 1;
                        }
                        else if (ItemX.m_SlotPos == ItemY.m_SlotPos)
                        {
                            return 0;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return -1;
        }
	}

	/// <summary>
	/// Decides which equipped slots to put in front for the current tab and mode, then re-sorts.
	/// When Update is false, only the cell data changes and the visible cells are not redrawn.
	/// </summary>
	public void			SetInvenPage(bool Update = true)
	{
		// In TAB2 the gear slots are added for ENHANCED, DESCENT, CRAFT, CRAFT_COSTUME and
		// POLISHING. REFORGE follows whatever SetShowEquip stored, and every other mode adds
		// nothing.
		if (m_Tab == EINVENTORY_TAB.TAB2) {
			m_bAddCostumeEquip	= false;
			switch (m_Mode) {
                case EINVENTORY_MODE.ENHANCED:
                case EINVENTORY_MODE.DESCENT:
                    {
                        m_bAddEquip	= true;
                        break;
                    }
                case EINVENTORY_MODE.REFORGE:
                    {
                        m_bAddEquip	= m_bShowEquip;
                        break;
                    }
                case EINVENTORY_MODE.CRAFT:
                    {
                        m_bAddEquip	= true;
                        break;
                    }
                case EINVENTORY_MODE.CRAFT_COSTUME:
                    {
				        m_bAddEquip	= true;
                        break;
                    }
                case EINVENTORY_MODE.POLISHING:
                    {
                        m_bAddEquip	= true;
                        break;
                    }

				case EINVENTORY_MODE.EXTRACT:
				case EINVENTORY_MODE.WAREHOUSE:
				default:
                    {
				        m_bAddEquip	= false;
                        break;
                    }
			}
		} else if (m_Tab == EINVENTORY_TAB.TAB6) {
			m_bAddEquip = false;
			switch (m_Mode) {
                case EINVENTORY_MODE.POLISHING:
                    {
                        m_bAddCostumeEquip = true;
                        break;
                    }
                case EINVENTORY_MODE.ENHANCED:
                case EINVENTORY_MODE.REFORGE:
                case EINVENTORY_MODE.CRAFT:
                case EINVENTORY_MODE.DECOMPOSE:
                case EINVENTORY_MODE.ALCHEMY:
                case EINVENTORY_MODE.DESCENT:
                case EINVENTORY_MODE.CRAFT_COSTUME:
                case EINVENTORY_MODE.EXTRACT:
                case EINVENTORY_MODE.WAREHOUSE:
                default:
                    {
                        m_bAddCostumeEquip = false;
                        break;
                    }
			}
		} else {
			// On any other tab neither group of equipped slots is added.
			m_bAddCostumeEquip	= false;
			m_bAddEquip			= false;
		}
		
		SortList();
		if (Update)
        {
			m_Grid.UpdateAllCellData();
		}
	}
	
	/// <summary>
	/// Empties every visible cell, builds the position list for the current tab, resizes the grid
	/// to fit, and writes one position into each cell's data.
	/// </summary>
	public void			SortList()
	{
		UIReuseScrollViewCell[] Cell 	= m_Grid.CellListData;
		if (null != Cell) {
			// Visible cells are cleared first so icons from the previous list do not stay on cells
			// that end up empty or locked.
			for (int i = 0; i < Cell.Length; ++i) {
				CInvenSlotCell SlotCell	 = Cell[i] as CInvenSlotCell;
				SlotCell.ItemClear();
			}
		}	

		List<ushort>	List;
		if (EINVENTORY_TAB.TAB0 == m_Tab) {
			// TAB0 reuses its cached list and only rebuilds when the cache is empty. Item changes
			// therefore appear only after OnSortBtn or OnActive clears it.
			if (0 == m_InvenSlot.Count) {
				SortItem(m_InvenSlot, m_Sort, m_SortItemType, m_SortItemSubType, m_ItemAttrib);
			}
			
			List = m_InvenSlot;
		} else {
			SortItem(m_InvenSlotSort, m_Sort, m_SortItemType, m_SortItemSubType, m_ItemAttrib);
			
			List = m_InvenSlotSort;
		}

		// The grid has to be resized before the loop below, which indexes cells up to MaxCellData.
		CheckList(List);
		for (int i = 0; i < m_Grid.MaxCellData; ++i) {
			CInvenSlotData Data			= m_Grid.GetCellData(i) as CInvenSlotData;
			// Cells beyond the end of the list get position 0: Lock in TAB0 and Disable in the
			// other tabs.
			if (List.Count > i) {
				Data.m_ItemSlotPos		= List[i];
				Data.m_SlotType			= CInvenSlotData.ESlotType.Enable;
			} else {
				Data.m_ItemSlotPos		= 0;
				Data.m_SlotType			= EINVENTORY_TAB.TAB0 == m_Tab ? CInvenSlotData.ESlotType.Lock : CInvenSlotData.ESlotType.Disable;
			}

			// TAB0 locks each cell whose index plus 32 reaches the inventory size. With
			// InvenMaxSize 100, cells 68 to 149 are locked (68 + 32 = 100). The check uses the
			// cell index, not the slot placed in that cell.
			if (m_Tab == EINVENTORY_TAB.TAB0 && (i + 32) >= Global.ItemMgr.InvenMaxSize) {
				Data.m_SlotType		= CInvenSlotData.ESlotType.Lock;
			}
		}
	}
	
	/// <summary>
	/// Asks each visible cell to refresh its lock display; the cell data is not changed.
	/// </summary>
	private void		UpdateInvenLock()
	{
		UIReuseScrollViewCell[] Cell 	= m_Grid.CellListData;
		if (null != Cell) {
			for (int i = 0; i < Cell.Length; ++i) {
				CInvenSlotCell SlotCell	 = Cell[i] as CInvenSlotCell;
				SlotCell.UpdateLock();
			}
		}
	}
	
	/// <summary>
	/// Grows the grid when the list exceeds 150 entries and shrinks it back once it fits again. For
	/// example, with 153 entries and MaxCellData 150, 3 cells are appended and m_AddListCount
	/// becomes 3; a later list of 150 or fewer removes the last 3 cells.
	/// </summary>
	private void 		CheckList(List<ushort> List)
	{
		if (150 < List.Count) {
			m_AddListCount	= (int)Math.Max(List.Count - m_Grid.MaxCellData, 0);
			for (int i = 0; i < m_AddListCount; ++i) {
				CInvenSlotData Data 	= new CInvenSlotData();

				// This position is a placeholder; SortList assigns the real position right after.
				Data.m_ItemSlotPos		= (ushort)(m_Grid.MaxCellData + i);
				Data.m_SlotType			= CInvenSlotData.ESlotType.Enable;
				
				Data.m_Win				= this;
				m_Grid.AddItem(Data, false);
			}
		} else if (0 < m_AddListCount) {
			for (int i = 0; i < m_AddListCount; ++i) {
				// Each pass removes whichever cell is currently last, so repeating the pass
				// m_AddListCount times strips off the appended cells.
				IReuseCellData Cell	= m_Grid.GetCellData(m_Grid.MaxCellData - 1);
				m_Grid.RemoveItem(Cell, false);
			}
			
			m_AddListCount 	= 0;
		}
	}

	/// <summary>
	/// Re-sorts the current tab, then recounts the page label. Occupied slots from 32 to 181 are
	/// counted, and the capacity is InvenMaxSize minus the 32 reserved slots; InvenMaxSize 132
	/// shows "n / 100".
	/// </summary>
	public void 		UIReset()
	{
		SetInvenPage();

        ushort uiTotalItemNum = 0;
        ushort TotalNum = (ushort)(Global.ItemMgr.InvenMaxSize - 32);

        for (ushort i = 32; i < 182; ++i)
        {
            CItem Item = Global.ItemMgr.FindItem(i);

            if (null != Item)
            {
                uiTotalItemNum++;
            }
        }

		m_PageText.text = uiTotalItemNum.ToString() + " / " + TotalNum.ToString();
	}

	/// <summary>
	/// Rebuilds TAB0's order on demand. Only the sort kind and type are reset here; the ID sort
	/// ignores the filters.
	/// </summary>
	public void  	    OnSortBtn()
	{
		if (EINVENTORY_TAB.TAB0 != m_Tab) {
			return;
		}

		m_InvenSlot.Clear();
		m_Sort	= m_SortTab[(int)EINVENTORY_TAB.TAB0];

        m_SortItemType      = m_SelectOrder_Type[EINVENTORY_TAB.TAB0];
        SetInvenPage();
	}

    // NPC 상점
    public void		OnNpcStoreBtn()
    {
        // 아이템 정지 상태이면 처리하지 않음
        if (Global.HERO.ObjectState.IsItemStop == true)
        {
            return;
        }

        // A non-VIP, or a VIP type other than VIP, only hides the button. A VIP request asks the
        // network for the shop list, unless the store window is already open or the data manager
        // returns function id 0.
        if (false == Global.VipMgr.IsVip())
        {
            m_NpcStoreBtn.gameObject.SetActive(false);
        }
        else 
        {
            if(EVIP_TYPE.VIP == Global.VipMgr.GetVipType())
            {
                if (true == Global.WindowMgr.IsActiveWindow(EWINDOW_ID.NpcStoreWindow))
                {
                    return;
                }

                ushort HookingFuncID = IGlobal.DataMgr.GetNpcFuncByType((ushort)2, 1u);
                if (0 != HookingFuncID)
                {
                    Global.NetworkMgr.ReqNpcShopItemList(0, HookingFuncID);
                }
            }
            else
            {
                m_NpcStoreBtn.gameObject.SetActive(false);
            }
        }
    }
    public void     OnWarehouseBtn()
    {
        // 아이템 정지 상태이면 처리하지 않음
        if (Global.HERO.ObjectState.IsItemStop)
        {
            return;
        }

        // Follows the same gating as the store button; it opens the hero menu if needed and then
        // shows its warehouse page with argument 0.
        if(false == Global.VipMgr.IsVip())
        {
            m_WarehouseBtn.gameObject.SetActive(false);
        }
        else
        {
            if (EVIP_TYPE.VIP == Global.VipMgr.GetVipType())
            {
                if (true == Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WarehouseWindow))
                {
                    return;
                }

                // The hero menu is activated before OnShowWarehouse so that the warehouse page is
                // shown inside an active window.
                CHeroMenuWindow Window = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != Window)
                {
                    if (false == Window.IsActive())
                    {
                        Window.SetActiveWindow(true);
                    }

                    Window.OnShowWarehouse(0);
                }
            }
            else
            {
                m_WarehouseBtn.gameObject.SetActive(false);
            }
        }
    }
	public void  	    OnTab0()
	{
		// NGUI calls the handler both for the toggle being turned off and for the one turned on;
		// these two checks let only the newly active toggle apply its tab.
		if (UIToggle.current == null)
			return;
		if (!UIToggle.current.value)
			return;
		
		m_Tab		= EINVENTORY_TAB.TAB0;
		
		// Copies TAB0's sort kind and filters into the current fields; SetInvenPage then re-sorts
		// with them.
		m_Sort 		= m_SortTab[(int)EINVENTORY_TAB.TAB0];

        m_SortItemType      = m_SelectOrder_Type[EINVENTORY_TAB.TAB0];
        m_SortItemSubType   = m_SelectOrder_SubType[EINVENTORY_TAB.TAB0];
        m_ItemAttrib        = m_SelectOrder_Attrib[EINVENTORY_TAB.TAB0];
		SetInvenPage();
		
        // The sort button appears only on TAB0, which is the only tab with a cached order that
        // OnSortBtn rebuilds.
        m_SortBtn.gameObject.SetActive(true);
	}

	public void    	    OnTab1()
	{
		if (UIToggle.current == null)
			return;
		if (!UIToggle.current.value)
			return;
		
		m_Tab		= EINVENTORY_TAB.TAB1;
		
		m_Sort 		= m_SortTab[(int)EINVENTORY_TAB.TAB1];
        m_SortItemType = m_SelectOrder_Type[EINVENTORY_TAB.TAB1];
        m_SortItemSubType = m_SelectOrder_SubType[EINVENTORY_TAB.TAB1];
        m_ItemAttrib = m_SelectOrder_Attrib[EINVENTORY_TAB.TAB1];
		// Unlike TAB0, the other tabs reset the scroll bar to the top because their list is
		// rebuilt.
		m_ScrollBar.value			= 0;
		SetInvenPage();
		
        m_SortBtn.gameObject.SetActive(false);
	}
	
	public void			OnTab2()
	{
		if (UIToggle.current == null)
			return;
		if (!UIToggle.current.value)
			return;

        // guide
        if( null != Global.GameMgr && null != Global.GameMgr.m_GuideData )
        {
            CGuideWindow TutorialWin = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
            if (null != TutorialWin && EGUIDE_STEP.EGUIDE_ITEM_DECOMPOSE_2_UI_INVEN_USE_4 == TutorialWin.GetCurStep)
            {
                return;
            }
        }
		m_Tab		= EINVENTORY_TAB.TAB2;
		
		m_Sort 		    = m_SortTab[(int)EINVENTORY_TAB.TAB2];
        m_SortItemType  = m_SelectOrder_Type[EINVENTORY_TAB.TAB2];
        m_SortItemSubType = m_SelectOrder_SubType[EINVENTORY_TAB.TAB2];
        m_ItemAttrib = m_SelectOrder_Attrib[EINVENTORY_TAB.TAB2];
		m_ScrollBar.value			= 0;
		SetInvenPage();
		
        m_SortBtn.gameObject.SetActive(false);
	}
	
	public void  		OnTab3()
	{
		if (UIToggle.current == null)
			return;
		if (!UIToggle.current.value)
			return;
		
		// Same steps as the other tabs: copy this tab's settings, reset the scroll, re-sort and
		// hide the sort button.
		m_Tab		= EINVENTORY_TAB.TAB3;
		
		m_Sort 		= m_SortTab[(int)EINVENTORY_TAB.TAB3];
        m_SortItemType = m_SelectOrder_Type[EINVENTORY_TAB.TAB3];
        m_SortItemSubType = m_SelectOrder_SubType[EINVENTORY_TAB.TAB3];
        m_ItemAttrib = m_SelectOrder_Attrib[EINVENTORY_TAB.TAB3];
        m_ScrollBar.value   = 0;
		SetInvenPage();
		
        m_SortBtn.gameObject.SetActive(false);
	}

	public void  		OnTab4()
	{
		if (UIToggle.current == null)
			return;
		if (!UIToggle.current.value)
			return;
		
		// TAB4 shows items with the MATERIAL subtype.
		m_Tab		= EINVENTORY_TAB.TAB4;
		
		m_Sort 		= m_SortTab[(int)EINVENTORY_TAB.TAB4];
        m_SortItemType = m_SelectOrder_Type[EINVENTORY_TAB.TAB4];
        m_SortItemSubType = m_SelectOrder_SubType[EINVENTORY_TAB.TAB4];
        m_ItemAttrib = m_SelectOrder_Attrib[EINVENTORY_TAB.TAB4];
		m_ScrollBar.value			= 0;
		SetInvenPage();
		
        m_SortBtn.gameObject.SetActive(false);
	}

	public void			OnTab5()
	{
		if (UIToggle.current == null)
			return;
		if (!UIToggle.current.value)
			return;
		
		// TAB5 shows items with the QUEST subtype.
		m_Tab		= EINVENTORY_TAB.TAB5;
		
		m_Sort 		= m_SortTab[(int)EINVENTORY_TAB.TAB5];
        m_SortItemType = m_SelectOrder_Type[EINVENTORY_TAB.TAB5];
        m_SortItemSubType = m_SelectOrder_SubType[EINVENTORY_TAB.TAB5];
        m_ItemAttrib = m_SelectOrder_Attrib[EINVENTORY_TAB.TAB5];
		m_ScrollBar.value			= 0;
		SetInvenPage();
		
        m_SortBtn.gameObject.SetActive(false);
	}

	public void			OnTab6()
	{
		if (UIToggle.current == null)
			return;
		if (!UIToggle.current.value)
			return;
		
		// TAB6 shows vehicle types; in POLISHING mode the equipped slots 16 to 21 are added in
		// front.
		m_Tab		= EINVENTORY_TAB.TAB6;
		
		m_Sort 		= m_SortTab[(int)EINVENTORY_TAB.TAB6];
        m_SortItemType = m_SelectOrder_Type[EINVENTORY_TAB.TAB6];
        m_SortItemSubType = m_SelectOrder_SubType[EINVENTORY_TAB.TAB6];
        m_ItemAttrib = m_SelectOrder_Attrib[EINVENTORY_TAB.TAB6];
		m_ScrollBar.value			= 0;
		SetInvenPage();
		
        m_SortBtn.gameObject.SetActive(false);
	}

	public void			OnTab7()
	{
		if (UIToggle.current == null)
			return;
		if (!UIToggle.current.value)
			return;
		
		// TAB7 shows costume weapon, costume and pet types.
		m_Tab		= EINVENTORY_TAB.TAB7;
		
		m_Sort 		= m_SortTab[(int)EINVENTORY_TAB.TAB7];
        m_SortItemType = m_SelectOrder_Type[EINVENTORY_TAB.TAB7];
        m_SortItemSubType = m_SelectOrder_SubType[EINVENTORY_TAB.TAB7];

        m_ItemAttrib = m_SelectOrder_Attrib[EINVENTORY_TAB.TAB7];
		m_ScrollBar.value			= 0;
		SetInvenPage();
		
        m_SortBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Enables the listed tabs and disables all others when Value is true; with false, the effect
	/// is reversed. For example, Tabs {TAB2} with true leaves only the TAB2 toggle clickable.
	/// OnActive re-enables every toggle when the window opens.
	/// </summary>
	public void			SetTabLock(EINVENTORY_TAB [] Tabs, bool Value)
	{
		bool IsDoor	= false;
		for (int i = 0; i < m_Toggle.Length; ++i) {
			IsDoor	= false;
			for (int j = 0; j < Tabs.Length; ++j) {
				if (i == (int)Tabs[j]) {
					IsDoor	= true;
					break;
				}
			}
			
			if (IsDoor) {
				m_Toggle[i].isEnabled	= Value;
			} else {
				m_Toggle[i].isEnabled	= !Value;
			}
		}
	}

	public void			SetTab(EINVENTORY_TAB Tab)
	{
		// m_Tab is stored first, so it holds the tab even before the toggle callbacks run.
		m_Tab	= Tab;
		for (int i = 0; i < m_Toggle.Length; ++i) {
			// Each toggle is turned off with notification, then the requested one is turned on, so
			// NGUI runs that tab's OnTabN handler, which applies its filters and re-sorts.
			m_Toggle[i].Set(false, true);
		}
		m_Toggle[(int)Tab].Set(true, true);
	}

	/// <summary>
	/// Sets the equipment flag immediately only on TAB2, and stores bShow for SetInvenPage's
	/// REFORGE case. It does not re-sort; the next SetInvenPage does.
	/// </summary>
	public void			SetShowEquip(bool bShow)
	{
		if (bShow && m_Tab == EINVENTORY_TAB.TAB2) {
			m_bAddEquip		= true;
		} else {
			m_bAddEquip		= false;
		}
		
		m_bShowEquip		= bShow;
	}
	
	/// <summary>
	/// Scans only the instantiated cells for the item's slot position and returns the icon's world
	/// position. Vector3.one is returned when no visible cell holds the item.
	/// </summary>
	public Vector3		InvenItemPos(CItem Item)
	{
		UIReuseScrollViewCell[] Cell 	= m_Grid.CellListData;
		if (null != Cell) {
			for (int i = 0; i < Cell.Length; ++i) {
				CInvenSlotCell SlotCell	 = Cell[i] as CInvenSlotCell;
				
				if (SlotCell.m_Data.m_ItemSlotPos == Item.m_SlotPos) {
					return SlotCell.m_Icon.transform.position;
				}
			}
		}
		
		return Vector3.one;
	}

    public void SetSelectItemIcon(CItemIcon2D Icon)
    {
        m_SelectItemIcon = Icon;
    }

	/// <summary>
	/// Compares against the IDX stored by the last OnIconClick; after ClearItem the stored value is
	/// 0.
	/// </summary>
	public bool 		IsSelectItemIcon(long IDX)
	{
		if (m_SelectItemIDX == IDX) {
			return true;	
		}
		return false;
	}

    /// <summary>
    /// Only one icon stays highlighted: the previous one is deselected before the new one is
    /// selected. The IDX is updated only when the icon carries an item; otherwise the previous IDX
    /// is kept. The mode then picks the handler.
    /// </summary>
    public override void OnIconClick(CBaseIcon Icon)
    {
        if (null != m_SelectItemIcon)
        {
            m_SelectItemIcon.SetSelect(false);
            m_SelectItemIcon = null;
        }

        m_SelectItemIcon = Icon as CItemIcon2D;
        m_SelectItemIcon.SetSelect(true);

        if (null != m_SelectItemIcon.m_Item)
        {
            m_SelectItemIDX = m_SelectItemIcon.m_Item.m_IDX;
        }

        switch (m_Mode)
        {
            case EINVENTORY_MODE.USE:           { IconClickUseMode(); break; }
            case EINVENTORY_MODE.BUY:           { IconClickBuyMode(); break; }
            case EINVENTORY_MODE.SELL:          { IconClickSellMode(); break; }
            case EINVENTORY_MODE.CRAFT:         { IconClickCraftMode(); break; }
            case EINVENTORY_MODE.ENHANCED:      { IconClickEnhancedMode(); break; }
            case EINVENTORY_MODE.REFORGE:       { IconClickReforgeMode(); break; }
            case EINVENTORY_MODE.POLISHING:     { IconClickPolishingMode(); break; }
            case EINVENTORY_MODE.DECOMPOSE:     { IconClickDecomposeMode(); break; }
            case EINVENTORY_MODE.ALCHEMY:       { IconClickAlchemyMode(); break; }
            case EINVENTORY_MODE.DESCENT:       { IconClickDescentMode(); break; }
            case EINVENTORY_MODE.CRAFT_COSTUME: { IconClickCraftCostumeMode(); break; }
            case EINVENTORY_MODE.EXTRACT:       { IconClickExtractMode(); break; }
            case EINVENTORY_MODE.WAREHOUSE:     { IconClickWarehouseMode(); break; }
        }
    }

    /// <summary>
    /// Shows the USE tooltip for the selected item.
    /// </summary>
    private void IconClickUseMode()
    {
        if( 0 == (m_SelectItemIcon.m_Item.ItemDef.Value.Attrib & (uint)EITEM_ATTRIB.ACCOUNT ))
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
        }
        else
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
        }
    }

    private void IconClickBuyMode()
    {
        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
    }

    /// <summary>
    /// Shows the tooltip, then offers an unlocked item to an active NPC store. A warning box
    /// appears first when the item matches one of several cases.
    /// </summary>
    private void IconClickSellMode()
    {
        if (null == m_SelectItemIcon)
            return;
        if (null == m_SelectItemIcon.m_Item)
            return;

        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);

        if (false == m_SelectItemIcon.m_Item.IsLock())
        {
            CNpcStoreWindow NpcStoreWindow = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
            if (null != NpcStoreWindow)
            {
                if (NpcStoreWindow.IsActive())
                {
                    bool bShowMsg   = false;
                    uint uiMsgID    = 0;
                    // Only the first matching case sets the message, in this order: myth grade
                    // that is not a material, vehicle type, talisman subtype, optioned item,
                    // enhanced item. An item with any options never reaches the enhanced check.
                    if (m_SelectItemIcon.m_Item.GetItemGrade() == EITEM_GRADE.GRADE_MYTH &&
                        m_SelectItemIcon.m_Item.ItemDef.Value.SubType != (int)EITEM_SUBTYPE.MATERIAL)
                    {
                        uiMsgID     = 2494; // 전설 아이템
                        bShowMsg    = true;
                    }
                    else if (m_SelectItemIcon.m_Item.ItemDef.Value.Type == (ushort)EITEM_TYPE.VEHICLE )
                    {
                        uiMsgID     = 2495;
                        bShowMsg    = true;
                    }
                    else if (m_SelectItemIcon.m_Item.ItemDef.Value.SubType == (int)EITEM_SUBTYPE.TALISMAN)
                    {
                        uiMsgID     = 2493;
                        bShowMsg    = true;
                    }
                    else if (0 < m_SelectItemIcon.m_Item.GetOptionCount())
                    {
                        // When the item has options but no craft entry exists for its craft id and
                        // grade, the method returns and the item is not added.
                        SItemCraft? sCraftData = IGlobal.DataMgr.GetItemCraft(
                            m_SelectItemIcon.m_Item.ItemDef.Value.CraftId, m_SelectItemIcon.m_Item.ItemDef.Value.Grade);

                        if (null == sCraftData)
                        {
                            return;
                        }

                        for (int i = 0; i < m_SelectItemIcon.m_Item.GetOptionCount(); ++i)
                        {
                            // The warning is raised when any non-zero option id differs from the
                            // craft entry's ItemId; options that match, or are 0, raise nothing.
                            if (0 != m_SelectItemIcon.m_Item.GetOptionItem(i).Value.OptionItemId)
                            {
                                if (m_SelectItemIcon.m_Item.GetOptionItem(i).Value.OptionItemId != sCraftData.Value.ItemId)
                                {
                                    uiMsgID     = 2497;
                                    bShowMsg    = true;
                                }
                            }
                        }
                    }
                    else if (0 < m_SelectItemIcon.m_Item.GetEnhanced())
                    {
                        uiMsgID = 2496;
                        bShowMsg = true;
                    }

                    if (bShowMsg)
                    {
                        // The item is added only if the player confirms. The callback reads
                        // m_SelectItemIcon when the box closes, not when it opened.
                        Global.WindowMgr.CreateMsgBox(
                            IGlobal.DataMgr.GetInterFaceText(uiMsgID), EMSG_BOX_STYLE.OK_CANCEL, this,
                            (bool bResult) =>
                            {
                                if (true == bResult)
                                {
                                    NpcStoreWindow.AddSellItem(m_SelectItemIcon.m_Item);
                                }
                            });
                    }
                    else
                    {
                        NpcStoreWindow.AddSellItem(m_SelectItemIcon.m_Item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Needs an active workshop window. Enhancement materials go to the rate slot and return early;
    /// any other item becomes the enhancement target.
    /// </summary>
    private void IconClickEnhancedMode()
    {
        CItemWorkshopWindow Window = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null != Window)
        {
            if (m_SelectItemIcon.m_Item.ItemDef.Value.Type == (ushort)EITEM_TYPE.ITEM_TYPE_MATERIAL)
            {
                if (m_SelectItemIcon.m_Item.ItemDef.Value.SubType == (int)EITEM_SUBTYPE.MATERIAL_METAL_ENHANCE)
                {
                    Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
                    Window.Enhanced.SetRateItem(m_SelectItemIcon.m_Item);
                    return;
                }
            }
            
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
            Window.Enhanced.SetItem(m_SelectItemIcon.m_Item);
        }
    }

    /// <summary>
    /// With a reforge target already set, the clicked item is offered as material. If it already
    /// has reforge experience or levels, and IsTrySubGrade is false for its definition, the player
    /// confirms first. Without a target, a talisman gets the account-action tooltip and any other
    /// item the USE tooltip.
    /// </summary>
    private void IconClickReforgeMode()
    {
        CItemWorkshopWindow Window = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (Window.Reforge.IsSetReforgeItem())
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
            if (null != m_SelectItemIcon.m_Item)
            {
                if (0 < m_SelectItemIcon.m_Item.GetReforgeExp() ||
                    0 < m_SelectItemIcon.m_Item.GetReforgeLev())
                {
                    if (false == Global.ItemMgr.IsTrySubGrade(m_SelectItemIcon.m_Item.ItemDef))
                    {
                        Global.WindowMgr.CreateMsgBox(
                            IGlobal.DataMgr.GetInterFaceText(449), EMSG_BOX_STYLE.OK_CANCEL, this,
                            (bool b) =>
                            {
                                if (b)
                                {
                                    Window.Reforge.SelectMaterialItem(m_SelectItemIcon);
                                }
                            });
                    }
                }
                else
                {
                    Window.Reforge.SelectMaterialItem(m_SelectItemIcon);
                }
            }
        }
        else if (m_SelectItemIcon.m_Item.ItemDef.Value.SubType == (int)EITEM_SUBTYPE.TALISMAN)
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.INVEN_USE_ACTION_ACCOUNT);
        }
        else
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
        }
    }

    /// <summary>
    /// A MATERIAL-subtype material gets the craft-item tooltip only when a craft target is set;
    /// every other item gets the USE tooltip. Nothing is placed into the craft window here.
    /// </summary>
    private void IconClickCraftMode()
    {
        CItemWorkshopWindow Window = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null != Window)
        {
            if (m_SelectItemIcon.m_Item.ItemDef.Value.Type == (ushort)EITEM_TYPE.ITEM_TYPE_MATERIAL)
            {
                if (m_SelectItemIcon.m_Item.ItemDef.Value.SubType == (int)EITEM_SUBTYPE.MATERIAL)
                {
                    if (Window.Craft.IsSetItem())
                    {
                        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.CLIENT_CRAFT_ITEM);
                    }
                    else
                    {
                        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
                    }
                    return;
                }
            }

            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
        }
    }

    /// <summary>
    /// The clicked item is passed directly to the polishing panel after its tooltip.
    /// </summary>
    private void IconClickPolishingMode()
    {
        CItemWorkshopWindow Window = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null != Window)
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
            Window.Polishing.SetItem(m_SelectItemIcon.m_Item);
        }
    }

    /// <summary>
    /// The clicked item is passed directly to the decompose panel after its tooltip.
    /// </summary>
    private void IconClickDecomposeMode()
    {
        CItemWorkshopWindow Window = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null != Window)
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
            Window.Decompose.SetItem(m_SelectItemIcon.m_Item);
        }
    }

    /// <summary>
    /// Alchemy mode only shows the tooltip.
    /// </summary>
    private void IconClickAlchemyMode()
    {
        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
    }

    /// <summary>
    /// Acts only while the descent panel is active. Clicking the item already in the descent slot
    /// or the material slot clears that slot. Any other item gets the REFORGE_TARGET tooltip.
    /// </summary>
    private void IconClickDescentMode()
    {
        CItemWorkshopWindow Window = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null != Window)
        {
            if (Window.Descent.IsActive())
            {
                if (Window.Descent.IsDescentItem(m_SelectItemIcon.m_Item))
                {
                    Window.Descent.ClearDescentIcon();
                }
                else if (Window.Descent.IsMaterialItem(m_SelectItemIcon.m_Item))
                {
                    Window.Descent.ClearMaterialIcon();
                }
                else
                {
                    Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.REFORGE_TARGET);
                }
            }
        }
    }

    /// <summary>
    /// A material with the QUEST subtype gets the costume-craft tooltip only when a costume target
    /// is set and a slot is open; every other item gets the USE tooltip.
    /// </summary>
    private void IconClickCraftCostumeMode()
    {
        CItemWorkshopWindow Window = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null != Window)
        {
            if (m_SelectItemIcon.m_Item.ItemDef.Value.Type == (ushort)EITEM_TYPE.ITEM_TYPE_MATERIAL)
            {
                if (m_SelectItemIcon.m_Item.ItemDef.Value.SubType == (int)EITEM_SUBTYPE.QUEST)
                {
                    if (Window.CraftCos.IsSetItem() && Window.CraftCos.IsOpenSlot())
                    {
                        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.COSTUME_CRAFT_ITEM);
                    }
                    else
                    {
                        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
                    }
                    return;
                }
            }

            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
        }
    }

    /// <summary>
    /// The clicked item is passed directly to the extract panel after its tooltip.
    /// </summary>
    private void IconClickExtractMode()
    {
        CItemWorkshopWindow Window = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (null != Window)
        {
            Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.USE);
            Window.Extract.SetItem(m_SelectItemIcon.m_Item);
        }
    }

    /// <summary>
    /// Warehouse mode shows the tooltip in COS_BUY style.
    /// </summary>
    private void IconClickWarehouseMode()
    {
        Global.ItemMgr.ShowToolTip(m_SelectItemIcon.m_Item, EITEM_TOOL_TIP_TYPE.COS_BUY);
    }

    /// <summary>
    /// Changing the mode also refreshes the store and warehouse buttons, because their visibility
    /// is re-checked at this point.
    /// </summary>
    public void        SetMode(EINVENTORY_MODE Mode)
    {
        m_Mode = Mode;
        SetNpcStoreBtn();
    }

    /// <summary>
    /// The buttons are shown only when the hero exists, is a VIP of type VIP, and is not in the
    /// item-stop state; in every other case they are hidden.
    /// </summary>
    private void        SetNpcStoreBtn()
    {
        bool bShow = false;

        if (null != Global.HERO)
        {
            if (Global.VipMgr.IsVip())
            {
                if (Global.HERO.ObjectState.IsItemStop == false)
                {
					EVIP_TYPE eVipType = Global.VipMgr.GetVipType();

					if (eVipType == EVIP_TYPE.VIP)
				    {
						bShow = true;
				    }
                }
            }
        }

        NpcStoreBtnOnOff(bShow);
    }

    /// <summary>
    /// Both buttons always share one state, and SetActive is called only when the state actually
    /// changes.
    /// </summary>
    private void    NpcStoreBtnOnOff(bool bActive)
    {
        if(m_NpcStoreBtn.gameObject.activeSelf != bActive)
        {
            m_NpcStoreBtn.gameObject.SetActive(bActive);
        }

        if(m_WarehouseBtn.gameObject.activeSelf != bActive)
        {
            m_WarehouseBtn.gameObject.SetActive(bActive);
        }
    }

    public EINVENTORY_MODE GetMode()
	{
		return m_Mode;
	}

	/// <summary>
	/// In the item-stop state, the tooltip and the highlight are cleared. Locks and buttons are
	/// then refreshed, and the block at the end sets the sort button's visibility from the tab
	/// alone, so the earlier hide lasts only on tabs other than TAB0.
	/// </summary>
	public void			CheckStateLimit()
	{
		if (null != Global.HERO) {
			if (Global.HERO.ObjectState.IsItemStop ) {
				Global.ItemMgr.HideToolTip();
				if (null != m_SelectItemIcon) {
					m_SelectItemIcon.SetSelect(false);
					m_SelectItemIcon = null;
				}
				
				m_SortBtn.gameObject.SetActive(false);
			}
			
			UpdateInvenLock();
            SetNpcStoreBtn();

            if (m_Tab == EINVENTORY_TAB.TAB0)
            {
                m_SortBtn.gameObject.SetActive(true);
            }
            else
            {
                m_SortBtn.gameObject.SetActive(false);
            }
		}
	}

	/// <summary>
	/// Marks icon textures only for items in TAB0's cached list. Empty slots and items with
	/// definition id 0 are skipped.
	/// </summary>
	public void			MarkCollect()
	{
		for (int i = 0; i < m_InvenSlot.Count; ++i) {
			CItem Item = Global.ItemMgr.FindItem(m_InvenSlot[i]);
			if (Item == null)
				continue;
			
			if (0 != Item.m_ItemDefID) {
                IGlobal.AssetBundleMgr.MarkTexture(Item.ItemDef.Value.IconId);
            }
		}
	}
	
	/// <summary>
	/// Returns the cell object showing the item's slot, or null when no instantiated cell holds it,
	/// for example when it is scrolled out of the recycled range.
	/// </summary>
	private GameObject GetInvenItem(CItem Item)
	{		
		UIReuseScrollViewCell[] Cell 	= m_Grid.CellListData;

		if (null != Cell) {
			for (int i = 0; i < Cell.Length; ++i) {
				CInvenSlotCell SlotCell	 = Cell[i] as CInvenSlotCell;
				if (SlotCell.m_Data.m_ItemSlotPos == Item.m_SlotPos) {
					return SlotCell.gameObject;
				}
			}
		}
		
		return null;
	}

    /// <summary>
    /// Clicks the first visible cell whose icon item has the given definition id, then stops. The
    /// loop runs to MaxCellList while indexing CellListData.
    /// </summary>
    public void GuideClickItem(ushort ItemID)
    {
        UIReuseScrollViewCell[] Cell = m_Grid.CellListData;
        for (int i = 0; i < m_Grid.MaxCellList; i++)
        {
            CInvenSlotCell SlotCell = Cell[i].GetComponent<CInvenSlotCell>();

            if (SlotCell != null && SlotCell.m_Icon != null && SlotCell.m_Icon.m_Item != null)
            {
                if (SlotCell.m_Icon.m_Item.m_ItemDefID == ItemID)
                {
                    SlotCell.OnIconClick(SlotCell.m_Icon);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Hooked onto the Tab2 toggle by EnableGuide; when that toggle turns on, the active guide
    /// window moves to its next step.
    /// </summary>
    public void OnGuideTap2()
    {
        if (UIToggle.current == null)
            return;
        if (!UIToggle.current.value)
            return;

        Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow).OnNextStep();
    }

    /// <summary>
    /// Setting the toggle's value makes NGUI fire OnTab0, which applies TAB0's filters; nothing
    /// happens if TAB0 is already current.
    /// </summary>
    private void CheckTab0()
    {
        if (m_Tab != EINVENTORY_TAB.TAB0)
        {
            m_Toggle0.value = true;
        }
    }

    /// <summary>
    /// For each guide step, scrolls to or locates the needed cell or toggle and returns its object,
    /// widget and button through the out parameters. It returns false whenever a required part is
    /// missing or the step is unknown.
    /// </summary>
    public bool EnableGuide(EGUIDE_STEP curStep, ushort ItemID, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget, out UIButton UB)
    {
        // 16개 미만이라면 안보이는 영역이 없어서 연출이 필요없다.
        if (m_Grid.MaxCellList < 16)
        {
            m_Grid.SetPostion(0);
        }

        // The outs start as null so that every early return leaves them defined.
        go = null;
        widget = null;
        UB = null;

        switch (curStep)
        {
            case EGUIDE_STEP.EGUIDE_MOVE_UI_INVEN_USE_4:
            case EGUIDE_STEP.EGUIDE_ITEM_ENHANCED_2_UI_INVEN_USE_4:
            {
                CheckTab0();
                // The item is found by definition id, then the grid's data list is searched for
                // the first cell whose slot holds the same definition, and the grid scrolls there
                // so the cell gets instantiated.
                CItem Item = Global.ItemMgr.Find_Inven_DefID(ItemID);
                if (Item == null)
                {
                    Debug.LogWarning("Item == null");
                    return false;
                }

                // Inventory 에서 해당 아이템으로 Scroll 해준다.
                int index = -1;
                List<IReuseCellData> DataList = m_Grid.DataList;
                for (int i = 0; i < DataList.Count; i++)
                {
                    CInvenSlotData Data = DataList[i] as CInvenSlotData;
                    CItem data = Global.ItemMgr.FindItem(Data.m_ItemSlotPos);
                    if (data != null)
                    {
                        if (Item.m_ItemDefID == data.m_ItemDefID)
                        {
                            index = i;
                            break;
                        }
                    }
                }
                if (index != -1)
                {
                    m_Grid.SetPostion(index);
                }

                // This lookup runs after scrolling because GetInvenItem sees only instantiated
                // cells.
                go = GetInvenItem(Item);
                if (go == null)
                {
                    return false;
                }

                widget = go.transform.GetComponentInChildren<UIWidget>();

                // "Back/ItemIcon2D" 에 있는 UIButton.cs채움
                Transform itemIcon2DGo = go.transform.Find("Back/ItemIcon2D");
                if (itemIcon2DGo == null)
                {
                    // Back/ItemIcon2D 가 없는 경우
                    itemIcon2DGo = go.transform.Find("Back/ItemIcon2D(Clone)");
                    if (itemIcon2DGo == null)
                    {
                        Debug.LogWarning("Back/ItemIcon2D == null");
                        return false;
                    }
                    else
                    {
                        // Back/ItemIcon2D(Clone) 만 있는겨우
                        return false;
                    }
                }

                UB = itemIcon2DGo.GetComponent<UIButton>();
                if (UB != null)
                {

                    // The callback is added only while the button has exactly its own handler, so
                    // calling EnableGuide again does not stack duplicates. DisableGuide removes
                    // the callback at index 1.
                    if (UB.onClick.Count == 1)
                    {
                        EventDelegate OnComplete = new EventDelegate(target, FunctionName);
                        UB.onClick.Add(OnComplete);
                    }
                }
                else
                {
                    return false;
                }

                break;
            }
            case EGUIDE_STEP.EGUIDE_ITEM_COMPOSE_2_UI_INVENTORY_3:
            case EGUIDE_STEP.EGUIDE_ITEM_POLISHING_2_UI_INVEN_USE_4:
            {
                CheckTab0();
                // These steps point at the Tab2 toggle itself and hook OnGuideTap2 onto it,
                // guarded the same way against duplicates.
                Transform ToggleGo = this.transform.Find("WindowBack/Tab/Tab2");
                if (ToggleGo == null)
                {
                    Debug.LogWarning("WindowBack/Tab/Tab2 == null");
                    return false;
                }

                widget = ToggleGo.GetComponentInChildren<UIWidget>();

                UIToggle toggle2 = ToggleGo.GetComponent<UIToggle>();
                if (toggle2 != null)
                {
                    if (toggle2.onChange.Count == 1)
                    {
                        EventDelegate onChange2 = new EventDelegate(this, "OnGuideTap2");
                        toggle2.onChange.Add(onChange2);
                    }
                }
                else
                {
                    return false;
                }

                break;
            }
            case EGUIDE_STEP.EGUIDE_ITEM_POLISHING_4_UI_INVENTORY_USE_6:
            {
                // 장비 장착이 안되어있으면....
                ushort useItemID;
                // The target definition comes from the equipped necklace when there is one;
                // otherwise it comes from a weapon found in the bag.
                CEquipItemInfo.CItemInfo info = Global.HERO.EquipItemInfo[EITEM_EQUIP.EQUIP_NECKLACE];
                if (info != null)
                {
                    // 장착 아이템
                    useItemID = info.Def.Value.Id;
                }
                else
                {
                    // 가방에 있는 아이템
                    CItem item = Global.ItemMgr.Find_Inven_ItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);
                    if (item == null)
                    {
                        Debug.LogWarning("item == null");
                        return false;
                    }
                    useItemID = item.ItemDef.Value.Id;

                }

                // This step only scrolls to the item; go, widget and UB stay null while the method
                // still returns true.
                CItem Item = Global.ItemMgr.Find_Equip_DefID(useItemID);
                if (Item == null)
                {
                    Debug.LogWarning("Item == null");
                    return false;
                }

                // 해당 아이템 칸으로 이동
                int index = -1;
                List<IReuseCellData> DataList = m_Grid.DataList;
                for (int i = 0; i < DataList.Count; i++)
                {
					CInvenSlotData Data = DataList[i] as CInvenSlotData;

					CItem data = Global.ItemMgr.FindItem(Data.m_ItemSlotPos);
					if (data != null)
					{
						if (Item.m_ItemDefID == data.m_ItemDefID)
						{
							index = i;
							break;
						}
					}
                }
                if (index != -1)
                {
                    m_Grid.SetPostion(index);
                }
                break;
            }
            case EGUIDE_STEP.EGUIDE_ITEM_POLISHING_6_UI_INVENTORY_USE_6:
            {
                // 장비 장착이 안되어있으면....
                ushort useItemID;
                CEquipItemInfo.CItemInfo info = Global.HERO.EquipItemInfo[EITEM_EQUIP.EQUIP_NECKLACE];
                if (info != null)
                {
                    // 장착 아이템
                    useItemID = info.Def.Value.Id;
                }
                else
                {
                    // 가방에 있는 아이템
                    CItem item = Global.ItemMgr.Find_Inven_ItemEquipType(EITEM_TYPE.ITEM_TYPE_WEAPON);
                    if (item == null)
                    {
                        Debug.LogWarning("item == null");
                        return false;
                    }
                    useItemID = item.ItemDef.Value.Id;

                }

                // Resolves the target in the same way as the previous step, but also finds the
                // cell and hooks the button callback.
                CItem Item = Global.ItemMgr.Find_Equip_DefID(useItemID);
                if (Item == null)
                {
                    Debug.LogError("Item == null");
                    return false;
                }

                go = GetInvenItem(Item);
                if (go == null)
                {
                    Debug.LogWarning("Item_Enhanced_UI_Inventory_Click_Item go == null");
                    return false;
                }

                widget = go.transform.GetComponentInChildren<UIWidget>();
                if (widget == null)
                {
                    Debug.LogWarning("widget == null");
                    return false;
                }

                // "Back/ItemIcon2D" 에 있는 UIButton.cs채움
                Transform itemIcon2DGo = go.transform.Find("Back/ItemIcon2D");
                if (itemIcon2DGo == null)
                {
                    // Back/ItemIcon2D 가 없는 경우
                    itemIcon2DGo = go.transform.Find("Back/ItemIcon2D(Clone)");
                    if (itemIcon2DGo == null)
                    {
                        Debug.LogWarning("Back/ItemIcon2D == null");
                        return false;
                    }
                }

                UB = itemIcon2DGo.GetComponent<UIButton>();
                if (UB != null)
                {
                    if (UB.onClick.Count == 1)
                    {
                        EventDelegate OnComplete = new EventDelegate(target, FunctionName);
                        UB.onClick.Add(OnComplete);
                    }
                }
                else
                {
                    return false;
                }
                break;
            }
            case EGUIDE_STEP.EGUIDE_ITEM_QUICK_ITEM_SHOP_2_REFORGE_4:
            {
                CItem Item = Global.ItemMgr.Find_Inven_DefID(ItemID);
                if (Item == null)
                {
                    Debug.LogWarning("Item == null");
                    return false;
                }

                // Inventory 에서 해당 아이템으로 Scroll 해준다.
                int index = -1;
                List<IReuseCellData> DataList = m_Grid.DataList;
                for (int i = 0; i < DataList.Count; i++)
                {
                    // This loop has no break, so when several cells hold the same definition the
                    // grid scrolls to the last one.
                    CInvenSlotData Data = DataList[i] as CInvenSlotData;
                    CItem Item_scroll = Global.ItemMgr.FindItem(Data.m_ItemSlotPos);
                    if (Item_scroll != null)
                    {
                        if (Item.m_ItemDefID == Item_scroll.m_ItemDefID)
                        {
                            index = i;
                        }
                    }
                }
                if (index != -1)
                {
                    m_Grid.SetPostion(index);
                }
                break;
            }
            case EGUIDE_STEP.EGUIDE_ITEM_DECOMPOSE_2_UI_INVEN_USE_4:
            {
                // Does not scroll; the item's cell must already be instantiated for GetInvenItem
                // to find it.
                CItem Item = Global.ItemMgr.Find_Inven_DefID(ItemID);
                if (Item == null)
                {
                    Debug.LogWarning("Item == null");
                    return false;
                }

                go = GetInvenItem(Item);
                if (go == null)
                {
                    Debug.LogWarning("Item_Decompose_UI_Inventory_Click_Item go == null");
                    return false;
                }

                widget = go.transform.GetComponentInChildren<UIWidget>();
                if (widget == null)
                {
                    Debug.LogWarning("widget == null");
                    return false;
                }

                // "Back/ItemIcon2D" 에 있는 UIButton.cs채움
                Transform itemIcon2DGo = go.transform.Find("Back/ItemIcon2D");
                if (itemIcon2DGo == null)
                {
                    // Back/ItemIcon2D 가 없는 경우
                    itemIcon2DGo = go.transform.Find("Back/ItemIcon2D(Clone)");
                    if (itemIcon2DGo == null)
                    {
                        Debug.LogWarning("Back/ItemIcon2D == null");
                        return false;
                    }
                    else
                    {
                        // Back/ItemIcon2D(Clone) 만 있는겨우
                        return false;
                    }
                }

                UB = itemIcon2DGo.GetComponent<UIButton>();
                if (UB != null)
                {
                    if (UB.onClick.Count == 1)
                    {
                        EventDelegate OnComplete = new EventDelegate(target, FunctionName);
                        UB.onClick.Add(OnComplete);
                    }
                }
                else
                {
                    return false;
                }
                break;
            }
            default:
            {
                Debug.LogError("Out of Range..." + curStep);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Undoes the callback EnableGuide added by removing index 1, which is where EnableGuide put
    /// it. These cases clean up the Tab2 toggle handler instead of a button.
    /// </summary>
    public void DisableGuide(EGUIDE_STEP curStep, ref UIButton UB)
    {
        switch (curStep)
        {
            case EGUIDE_STEP.EGUIDE_ITEM_COMPOSE_2_UI_INVENTORY_3:
            case EGUIDE_STEP.EGUIDE_ITEM_POLISHING_2_UI_INVEN_USE_4:
            case EGUIDE_STEP.EGUIDE_ITEM_POLISHING_4_UI_INVENTORY_USE_6:
            case EGUIDE_STEP.EGUIDE_ITEM_QUICK_ITEM_SHOP_2_REFORGE_4:
            {
                Transform ToggleGo = this.transform.Find("WindowBack/Tab/Tab2");
                if (ToggleGo == null)
                {
                    Debug.LogWarning("WindowBack/Tab/Tab2 == null");
                    return;
                }

                UIToggle toggle2 = ToggleGo.GetComponent<UIToggle>();
                // The same guard as in EnableGuide: nothing is removed while the toggle has only
                // its own handler.
                if (toggle2 != null && toggle2.onChange.Count != 1)
                {
                    toggle2.onChange.RemoveAt(1);
                }
                break;
            }
            default:
            {
                // Covers the button steps. Setting the ref to null stops the caller from passing
                // the same button again.
                if (UB != null)
                {
                    if (UB.onClick.Count != 1)
                    {
                        UB.onClick.RemoveAt(1);
                    }

                    UB = null;
                }
                break;
            }
        }
    }
}
