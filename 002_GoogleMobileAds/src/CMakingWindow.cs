/*
 * Runs a crafting window: tabs and sub-tabs pick a making category, AddMakeItem fills the grid
 * with one slot per recipe, and OnCellClick loads the chosen recipe. SetRecipe shows the target
 * item, and SetRecipeList works out how many can be made from the held materials. The count
 * buttons and input move m_iMakeCount within 1..m_iMakeMaxCount, and SetRecipeCount redraws the
 * required amounts and the price. OnBtnMake checks the materials and money with CheckMake, plays
 * an effect, then sends the request; UpdateResult reloads the recipe afterward. On the costume
 * tab, m_ItemInfo holds a preview set of equipment that the equip buttons change and draw on
 * Global.ViewCharacter.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMakingWindow : CWindow
{
	public UILabel							m_ItemName = null;
	public UILabel							m_ItemText = null;
	public UIReuseGrid						m_Grid = null;
	public TweenColor						m_HelpBtn = null;
	public GameObject						m_HelpPanel = null;
	public GameObject[]						m_ItemRecipe = null;
	public GameObject						m_PricePos = null;
	private CIcon2D							m_PriceIcon = null;
	public UILabel							m_PriceLabel = null;
	public UILabel							m_ExplainText = null;
	public CButtonControl					m_EquipBtn = null;
	public CButtonControl					m_EquipInitBtn = null;
	public GameObject						m_SubTabs = null;
	public CButtonControl[]					m_SubBtnCntrl = null;

	/// <summary>
	/// Sized by the static m_MaxGridColumn (4), which is set before any instance is built. Icon i
	/// sits under m_ItemRecipe[i + 1], so m_ItemRecipe needs at least five entries.
	/// </summary>
	CIcon2D[]								m_RecipeItemIcon = new CIcon2D[CMakingWindow.m_MaxGridColumn];
	CIcon2D									m_SelectItemIcon = null;
	/// <summary>
	/// The grid cell now highlighted; it is deselected when another cell is clicked or on Clear.
	/// </summary>
	CIcon2D									m_Select = null;
	/// <summary>
	/// Material rows of the selected recipe; stays null until a cell is clicked. Each row's index
	/// is stored as the matching icon's Data.
	/// </summary>
	List<SItemMakingRecipe>					m_RecipeList = null;
	/// <summary>
	/// Making id of the selected recipe; 0 means nothing is selected, and OnBtnMake refuses in that
	/// case.
	/// </summary>
	ushort									m_MaingId = 0;

	/// <summary>
	/// Type and id of the selected target item, kept so that ShowResult and OnEquipButtonClick can
	/// look the item up again.
	/// </summary>
	ushort									m_ItemType = 0;
	ushort									m_ItemId = 0;

	SItemMakingGroup.EMAKE_TYPE				m_Tab = SItemMakingGroup.EMAKE_TYPE.MAKE_TYPE_COSTUME;
	SItemMakingGroup.EMAKE_SUBCATEGORY		m_SubTab = SItemMakingGroup.EMAKE_SUBCATEGORY.EMAKE_SUBCATEGORY_0;

	/// <summary>
	/// m_iMakeCount is the chosen quantity and m_iMakeMaxCount is the most the held materials
	/// allow; the count handlers keep the first within 1..max once a recipe with materials is
	/// loaded.
	/// </summary>
	ushort									m_iMakeCount = 0;
	ushort									m_iMakeMaxCount = 0;

	// 장비
	CEquipItemInfo.CItemInfo[]				m_ItemInfo = new CEquipItemInfo.CItemInfo[32];
	public UIToggle							m_VisibleHeadToggle = null;
	/// <summary>
	/// True when the preview should draw headgear; it starts from the hero's no-hat option and is
	/// passed to every ItemEquip call.
	/// </summary>
	bool									m_bHelmet = true;

	public UIButton							m_MakeBtn = null;
	public UIButton							m_CountDownBtn = null;
	public UIButton							m_CountUpBtn = null;
	public UIButton							m_CountMaxBtn = null;
	public UIInput							m_CountInput = null;
	public UILabel							m_CountLabel = null;

	protected override void				InitWindow()
	{
		// Set Default Costume File Visible...
		m_bHelmet = Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECO_NO_SHOW_HAT) == false;
		m_Grid.InitData(null);
		// The price icon sends clicks to OnPriceIcon and draws its amount into m_PriceLabel at the
		// bottom right.
		m_PriceIcon = Global.WindowMgr.CreateItemIcon2D(m_PricePos.gameObject, this, "OnPriceIcon").GetComponent<CIcon2D>();
		m_PriceIcon.SetSize(40, 40);
		m_PriceIcon.SetMatchingLabel(CBaseIcon.ELABEL.BottomRight, m_PriceLabel);
	}
	public override void    OnActive(bool bActive)
	{
		base.OnActive(bActive);

		// Clear runs both on show and on hide, so each opening starts with no selection and an
		// empty grid.
		Clear();

		if (bActive)
		{
			// If the making advice has already been seen, the tween is pinned at its start value;
			// otherwise it replays from the beginning.
			if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_MAKING) == false)
			{
				m_HelpBtn.to    = m_HelpBtn.from;
				m_HelpBtn.value = m_HelpBtn.from;
			}
			else
			{
				m_HelpBtn.ResetToBeginning();
				m_HelpBtn.PlayForward();
			}
		}
		else
		{
			if (Global.ViewCharacter.Model != null)
			{
				// On close, the preview model takes the hero's own character options back, and the
				// preview equipment is removed.
				Global.ViewCharacter.Model.ObjectState.SetCharacterOption(Global.HERO.ObjectState.GetCharacterOption());
			}
			Global.ViewCharacter.RemoveEquipmentAll();
		}
	}
	/// <summary>
	/// Resets the selection, the recipe icons, the price and the counts, then empties the grid. The
	/// selected-item icon is created on first use under m_ItemRecipe[0].
	/// </summary>
	void				Clear()
	{
		if (null == m_SelectItemIcon)
		{
			m_SelectItemIcon = Global.WindowMgr.CreateIcon2D(m_ItemRecipe[0].gameObject, null, null).GetComponent<CIcon2D>();
		}
		m_SelectItemIcon.Reset(true);

		ResetRecipeIcon();

		m_PriceIcon.Reset(true);
		m_PriceIcon.Data = null;

		m_MaingId		 = 0;

		m_iMakeCount	 = 0;
		m_iMakeMaxCount	 = 0;
		
		if (null != m_Select)
		{
			m_Select.SetSelect(false);
			m_Select = null;
		}
		
		m_Grid.ClearItem(true);
	}
	void				ResetRecipeIcon()
	{
		for (int i = 0; i < m_RecipeItemIcon.Length; ++i)
		{
			if (null == m_RecipeItemIcon[i])
			{
				m_RecipeItemIcon[i] = Global.WindowMgr.CreateIcon2D(m_ItemRecipe[i + 1].gameObject, this, null).GetComponent<CIcon2D>();
			}
			m_RecipeItemIcon[i].Reset(true);
		}
	}
	/// <summary>
	/// Rebuilds the grid for m_Tab and m_SubTab. The costume tab shows the hero model and resets
	/// the preview to the hero's equipment; other tabs hide the model and show the explain text.
	/// Each subgroup adds exactly m_MaxGridColumn slots, padding the row with empty ones.
	/// </summary>
	void				AddMakeItem()
	{
		CHeroMenuWindow kHeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		if (m_Tab == SItemMakingGroup.EMAKE_TYPE.MAKE_TYPE_COSTUME)
		{
			if (kHeroMenuWindow != null)
			{
				kHeroMenuWindow.ShowModel(kHeroMenuWindow.m_LeftTop1.transform, kHeroMenuWindow.m_RightBottom1.transform, true);
			}

			// The hero's array length sets the loop, so it must not exceed the 32 entries of
			// m_ItemInfo.
			for(int i = 0; i < Global.HERO.EquipItemInfo.ItemInfo.Length; ++i)
			{
				if(Global.HERO.EquipItemInfo.ItemInfo[i] != null)
					m_ItemInfo[i] = Global.HERO.EquipItemInfo.ItemInfo[i].Clone() as CEquipItemInfo.CItemInfo;
				else
					m_ItemInfo[i] = null;
			}

			m_EquipBtn.gameObject.SetActive(false);
			m_EquipInitBtn.gameObject.SetActive(true);
			m_ExplainText.gameObject.SetActive(false);
			m_VisibleHeadToggle.gameObject.SetActive(true);
			m_VisibleHeadToggle.value = m_bHelmet;
		}
		else
		{
			if (kHeroMenuWindow != null)
			{
				kHeroMenuWindow.HideModel();
			}

			m_EquipBtn.gameObject.SetActive(false);
			m_EquipInitBtn.gameObject.SetActive(false);
			m_ExplainText.gameObject.SetActive(true);
			m_VisibleHeadToggle.gameObject.SetActive(false);
		}

		m_Grid.ClearItem(false);

		int iCnt = IGlobal.DataMgr.GetItemMakingCategorySubGroupCnt((ushort)m_Tab, (ushort)m_SubTab);
		if (0 != iCnt)
		{
			for (ushort i = 0; i < iCnt; ++i)
			{
				List<SItemMakingGroup> kList = IGlobal.DataMgr.GetItemMakingBySubGroup((ushort)m_Tab, (ushort)m_SubTab, i);
				if (null == kList)
					continue;

				// Row fill example: a subgroup with 3 recipes gives j = 0..2 filled and j = 3
				// empty, because 3 - 1 - 3 < 0. Any entries past the fourth are not added.
				for (int j = 0; j < CMakingWindow.m_MaxGridColumn; ++j)
				{
					CMakeSlotData kData = new CMakeSlotData();
					if (0 > kList.Count - 1 - j)
					{
						// Empty padding slot: all ids are 0, and m_Type is left at its default.
						kData.m_ItemId = 0;
						kData.m_MakingId = 0;
						kData.m_RecipeId = 0;
					}
					else
					{
						kData.m_MakingId = kList[j].ItemMakingId;
						SItemMaking? kMake = IGlobal.DataMgr.GetItemMaking(kData.m_MakingId);
						// If the making entry is missing, the slot keeps its making id but has no
						// item or recipe id.
						if (kMake != null)
						{
							kData.m_Type = kMake.Value.Type;
							kData.m_ItemId = kMake.Value.ItemId;
							kData.m_RecipeId = kMake.Value.RecipeId;
						}
					}
					kData.m_Win = this;

					m_Grid.AddItem(kData, false);
				}
			}	  
		}
		// AddItem is called with false for every slot, so the cells are redrawn once here.
		m_Grid.UpdateAllCellData();
	}
	
	/// <summary>
	/// Shows the sub-tab bar only when the category has exactly two sub-categories; one or fewer,
	/// or three or more, hide it. When it is shown, buttons with an index below the count are
	/// active.
	/// </summary>
	void				SetSubType(SItemMakingGroup.EMAKE_TYPE eType)
	{
		int iCnt = IGlobal.DataMgr.GetItemMakingCategoryCntbyGroup((ushort)eType);
		if (3 <= iCnt)
		{
			m_SubTabs.SetActive(false);
		}
		else if (1 >= iCnt)
		{
			m_SubTabs.SetActive(false);
		}
		else
		{
			m_SubTabs.SetActive(true);

			for (int i = 0; i < m_SubBtnCntrl.Length; i++)
			{
				if (i < iCnt)
					m_SubBtnCntrl[i].gameObject.SetActive(true);
				else
					m_SubBtnCntrl[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void			OnTab0()
	{
		// The toggle callback fires on both uncheck and check; only the toggle turning on goes on,
		// so each tab switch rebuilds once.
		if (UIToggle.current == null) return;
		if (!UIToggle.current.value) return;

		m_Tab = SItemMakingGroup.EMAKE_TYPE.MAKE_TYPE_COSTUME;
		SetSubType(m_Tab);
		
		// A tab change always falls back to the first sub-category.
		OnSubTab0();
	}
	public void			OnTab1()
	{
		if (UIToggle.current == null) return;
		if (!UIToggle.current.value) return;

		m_Tab = SItemMakingGroup.EMAKE_TYPE.MAKE_TYPE_CONSUMABLES;
		SetSubType(m_Tab);

		OnSubTab0();
	}
	public void			OnTab2()
	{
		if (UIToggle.current == null) return;
		if (!UIToggle.current.value) return;

		m_Tab = SItemMakingGroup.EMAKE_TYPE.MAKE_TYPE_EQUIP_BOX;
		SetSubType(m_Tab);

		OnSubTab0();
	}

	public void			OnSubTab0()
	{		
		m_SubTab = SItemMakingGroup.EMAKE_SUBCATEGORY.EMAKE_SUBCATEGORY_0;

		for (int i = 0; i < m_SubBtnCntrl.Length; ++i)
		{
			m_SubBtnCntrl[i].SetHighlight(false);
		}
		m_SubBtnCntrl[0].SetHighlight(true);

		AddMakeItem();
	}

	public void			OnSubTab1()
	{
		m_SubTab = SItemMakingGroup.EMAKE_SUBCATEGORY.EMAKE_SUBCATEGORY_1;

		for (int i = 0; i < m_SubBtnCntrl.Length; ++i)
		{
			m_SubBtnCntrl[i].SetHighlight(false);
		}
		// Highlights the button whose index is the sub-category's integer value minus one, if it
		// is in range.
		if ((int)m_SubTab - 1 < m_SubBtnCntrl.Length)
			m_SubBtnCntrl[(int)m_SubTab - 1].SetHighlight(true);

		AddMakeItem();
	}
	/// <summary>
	/// Moves the highlight to the clicked cell, loads its recipe rows, and stores the making id.
	/// SetRecipe must run before SetRecipeList so that the target item fields are set when the
	/// counts are worked out.
	/// </summary>
	public void			OnCellClick(CBaseIcon Icon, ushort RecipeId, ushort MakingId, ushort Type, ushort ItemId)
	{
		if (null != m_Select &&
			null != Icon &&
			Icon != m_Select)
		{
			m_Select.SetSelect(false);
			m_Select = null;
		}

		m_Select = Icon as CIcon2D;
		m_RecipeList = IGlobal.DataMgr.GetItemMakingRecipeList(RecipeId);
		m_MaingId = MakingId;

		SetRecipe(Type, ItemId);
		SetRecipeList();
	}
	public override void OnIconClick(CBaseIcon Icon)
	{
		// Data is -1 on recipe icons that no material row filled (see SetRecipeList); those clicks
		// are ignored.
		if ((int)Icon.Data < 0)
			return;

		if (null == m_RecipeList)
			return;

		int i = (int)Icon.Data;
		switch ((EPROPERTY_TYPE)m_RecipeList[i].Type)
		{
		case EPROPERTY_TYPE.EPT_BOOTY:
			{
				SBootyDEF? kBoty = IGlobal.DataMgr.GetBootyDef(m_RecipeList[i].ItemId);
				Global.BootyMgr.ShowToolTip(kBoty);
				break;
			}
		case EPROPERTY_TYPE.EPT_ITEM:
			{
				SItemDEF? kItem = IGlobal.DataMgr.GetItemDef(m_RecipeList[i].ItemId);
				if (null != kItem)
				{
					Global.ItemMgr.ShowSimpleToolTip(kItem);
				}
				break;
			}
		}
	}
	/// <summary>
	/// Shows the total price as the unit price times iMakeCount, for example 150 × 3 = 450. Data is
	/// set to the making entry even if the point definition is missing, which OnPriceIcon relies
	/// on.
	/// </summary>
	void				SetPrice(ushort iMakeCount)
	{
		SItemMaking? kMake = IGlobal.DataMgr.GetItemMaking(m_MaingId);
		if (null == kMake)
			return;

		m_PriceIcon.Data = kMake;
		SPointDEF? kPoint = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)kMake.Value.PriceType);
		if (null == kPoint)
			return;

		m_PriceIcon.SetPoint(kPoint, (uint)kMake.Value.Price * iMakeCount);
	}
	/// <summary>
	/// Reads the making entry that SetPrice stored in Data and opens the currency tooltip for its
	/// price type.
	/// </summary>
	public void			OnPriceIcon(CBaseIcon Icon)
	{
		if (null == Icon.Data)
			return;

		SItemMaking? kMake = (SItemMaking?)Icon.Data;
		if (null == kMake)
			return;

		SPointDEF? kPoint = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)kMake.Value.PriceType);
		if (null == kPoint)
			return;

		CCurrencyManager.ShowToolTip((EPOINT_TYPE)kMake.Value.PriceType);
	}
	/// <summary>
	/// Redraws each material as held/required with the required amount scaled by m_iMakeCount, then
	/// redraws the price. Unlike SetRecipeList it does not change the counts or the button states.
	/// </summary>
	void				SetRecipeCount()
	{
		ResetRecipeIcon();

		if (null != m_RecipeList)
		{
			for (int i = 0; i < m_RecipeList.Count; ++i)
			{
				switch ((EPROPERTY_TYPE)m_RecipeList[i].Type)
				{
				case EPROPERTY_TYPE.EPT_BOOTY:
					{
						SBootyDEF? kBoty = IGlobal.DataMgr.GetBootyDef(m_RecipeList[i].ItemId);
						if (null != kBoty)
						{
							// A missing booty entry counts as 0 held.
							short sCnt = null == Global.BootyMgr.GetBooty(kBoty.Value.Id) ? (short)0 : Global.BootyMgr.GetBooty(kBoty.Value.Id).GetAmount();

							m_RecipeItemIcon[i].SetBooty(kBoty, 0);
							string strCount = string.Format("{0}/{1}", sCnt, m_RecipeList[i].Amount * m_iMakeCount);
							m_RecipeItemIcon[i].SetCountText(strCount);
							m_RecipeItemIcon[i].Data = i;
						}
						break;
					}
				case EPROPERTY_TYPE.EPT_ITEM:
					{
						SItemDEF? kItem = IGlobal.DataMgr.GetItemDef(m_RecipeList[i].ItemId);
						if (null != kItem)
						{
							m_RecipeItemIcon[i].SetItem(kItem, 0, true);
							string strCount = string.Format("{0}/{1}", Global.ItemMgr.GetItemCount_Inven(kItem.Value.Id), m_RecipeList[i].Amount * m_iMakeCount);
							m_RecipeItemIcon[i].SetCountText(strCount);
							m_RecipeItemIcon[i].Data = i;
						}
						break;
					}
				}
			}
		}

		SetPrice(m_iMakeCount);
	}
	/// <summary>
	/// Stores the target item, then fills its icon, name and tooltip text. For items, the second
	/// text block is the sub-tooltip after a blank line.
	/// </summary>
	void				SetRecipe(ushort Type, ushort ItemId)
	{
		m_ItemType = Type;
		m_ItemId = ItemId;

		switch ((EPROPERTY_TYPE)Type)
		{
		case EPROPERTY_TYPE.EPT_BOOTY:
			{
				SBootyDEF? kBoty = IGlobal.DataMgr.GetBootyDef(ItemId);
				if (null != kBoty)
				{
					m_SelectItemIcon.SetBooty(kBoty, 0);

					m_ItemName.text = IGlobal.DataMgr.GetNameText(kBoty.Value.NameId);
					m_ItemText.text = IGlobal.DataMgr.GetGameText(kBoty.Value.ToolTipId);
				}
				break;
			}
		case EPROPERTY_TYPE.EPT_ITEM:
			{
				SItemDEF? kItem = IGlobal.DataMgr.GetItemDef(ItemId);
				if (null != kItem)
				{
					m_SelectItemIcon.SetItem(kItem, 0, true);
					
					m_ItemName.text = IGlobal.DataMgr.GetNameText(kItem.Value.NameId);
					string str = string.Format("{0}\n\n{1}", IGlobal.DataMgr.GetGameText(kItem.Value.ToolTipId), IGlobal.DataMgr.GetGameText(kItem.Value.SubToolTipId));
					m_ItemText.text = str;

					// For items of type 13 with a limit entry, the equip button is shown. It reads
					// 7004 and is highlighted when the preview slot m_ItemInfo[Equip] already
					// holds this item; otherwise it reads 7003.
					if (kItem.Value.Type == 13)
					{
						SItemLimit? kLimit = IGlobal.DataMgr.GetItemLimit(kItem.Value.LimitId);
						if (null != kLimit)
						{
							if (null != m_ItemInfo[kLimit.Value.Equip])
							{
								if (m_ItemInfo[kLimit.Value.Equip].Def.Value.Id == kItem.Value.Id)
								{
									m_EquipBtn.gameObject.SetActive(true);
									m_EquipBtn.SetText(7004);
									m_EquipBtn.SetHighlight(true);
								}
								else
								{
									m_EquipBtn.gameObject.SetActive(true);
									m_EquipBtn.SetText(7003);
									m_EquipBtn.SetHighlight(false);
								}
							}
							else
							{
								m_EquipBtn.gameObject.SetActive(true);
								m_EquipBtn.SetText(7003);
								m_EquipBtn.SetHighlight(false);
							}
						}
						else
						{
							m_EquipBtn.gameObject.SetActive(false);
						}
					}
					else
					{
						m_EquipBtn.gameObject.SetActive(false);
					}
				}
				break;
			}
		}
	}
	/// <summary>
	/// Redraws the materials for a single make and finds the largest count all materials allow. It
	/// then sets the count to 1 if at least one can be made, or disables the count and make buttons
	/// if none can.
	/// </summary>
	void				SetRecipeList()
	{
		ResetRecipeIcon();

		m_iMakeCount = 0;
		m_iMakeMaxCount = 0;

		for (int i = 0; i < m_RecipeItemIcon.Length; ++i)
		{
			// Marks all icons as unused; only icons filled by a material row get their row index
			// back.
			m_RecipeItemIcon[i].Data = -1;
		}

		if (null != m_RecipeList)
		{
			bool bFirst = false;
			for (int i = 0; i < m_RecipeList.Count; ++i)
			{
				switch ((EPROPERTY_TYPE)m_RecipeList[i].Type)
				{
				case EPROPERTY_TYPE.EPT_BOOTY:
					{
						SBootyDEF? kBoty = IGlobal.DataMgr.GetBootyDef(m_RecipeList[i].ItemId);
						if (null != kBoty)
						{
							short sCnt = null == Global.BootyMgr.GetBooty(kBoty.Value.Id) ? (short)0 : Global.BootyMgr.GetBooty(kBoty.Value.Id).GetAmount();
							
							m_RecipeItemIcon[i].SetBooty(kBoty, 0);
							string strCount = string.Format("{0}/{1}", sCnt, m_RecipeList[i].Amount);
							m_RecipeItemIcon[i].SetCountText(strCount);
							m_RecipeItemIcon[i].Data = i;

							// Each material limits the count to held / Amount. For example, 10
							// held at 3 each allows 3, and 5 held at 2 each allows 2, so the
							// maximum is 2.
							ushort iMakeCount = (ushort)(sCnt / m_RecipeList[i].Amount);
							// bFirst makes the first valid material set the starting value. After
							// that only smaller values replace it, so a first result of 0 keeps
							// the maximum at 0.
							if (0 == m_iMakeMaxCount && bFirst == false)
							{
								m_iMakeMaxCount = iMakeCount;
								bFirst = true;
							}
							else if (m_iMakeMaxCount > iMakeCount)
							{
								m_iMakeMaxCount = iMakeCount;
							}
						}
						break;
					}
				case EPROPERTY_TYPE.EPT_ITEM:
					{
						SItemDEF? kItem = IGlobal.DataMgr.GetItemDef(m_RecipeList[i].ItemId);
						if (null != kItem)
						{
							m_RecipeItemIcon[i].SetItem(kItem, 0, true);
							string strCount = string.Format("{0}/{1}", Global.ItemMgr.GetItemCount_Inven(kItem.Value.Id), m_RecipeList[i].Amount);
							m_RecipeItemIcon[i].SetCountText(strCount);
							m_RecipeItemIcon[i].Data = i;

							// The inventory count is cut to ushort before dividing.
							ushort iHave = (ushort)Global.ItemMgr.GetItemCount_Inven(kItem.Value.Id);
							ushort iMakeCount = (ushort)(iHave / m_RecipeList[i].Amount);
							if (0 == m_iMakeMaxCount && bFirst == false)
							{
								m_iMakeMaxCount = iMakeCount;
								bFirst = true;
							}
							else if (m_iMakeMaxCount > iMakeCount)
							{
								m_iMakeMaxCount = iMakeCount;
							}
						}
						break;
					}
				}
			}
		}

		if (0 < m_iMakeMaxCount)
		{
			m_iMakeCount = 1;
		}

		// With nothing makeable, or no recipe, the price still shows the unit price for one make.
		if (0 == m_iMakeCount)
		{
			m_CountDownBtn.isEnabled = false;
			m_CountUpBtn.isEnabled = false;
			m_CountMaxBtn.isEnabled = false;
			m_MakeBtn.isEnabled = false;
			m_CountLabel.text = string.Empty;

			SetPrice(1);
		}
		else
		{
			m_CountDownBtn.isEnabled = true;
			m_CountUpBtn.isEnabled = true;
			m_CountMaxBtn.isEnabled = true;
			m_MakeBtn.isEnabled = true;
			m_CountLabel.text = string.Format("{0}", m_iMakeCount);

			SetPrice(m_iMakeCount);
		}
	}
	// Work Finish
	public void			UpdateResult()
	{
		ShowResult();
	}
	void				ShowResult()
	{
		SetRecipe(m_ItemType, m_ItemId);
		SetRecipeList();
	}

	/// <summary>
	/// Checks each material against Amount × m_iMakeCount, then checks the hero's money for Price ×
	/// m_iMakeCount. It returns false on any missing definition or shortfall, and bMsg only
	/// controls the shortage popup.
	/// </summary>
	bool				CheckMake(bool bMsg = true)
	{
		if (null == m_RecipeList)
			return false;

		if (m_iMakeCount == 0)
			return false;

		for (int i = 0; i < m_RecipeList.Count; ++i)
		{
			SItemMakingRecipe kRecipe = m_RecipeList[i];
			switch ((EPROPERTY_TYPE)kRecipe.Type)
			{
			case EPROPERTY_TYPE.EPT_BOOTY:
				{
					SBootyDEF? kBoty = IGlobal.DataMgr.GetBootyDef(m_RecipeList[i].ItemId);
					if (null == kBoty)
						return false;
					short sCnt = null == Global.BootyMgr.GetBooty(kBoty.Value.Id) ? (short)0 : Global.BootyMgr.GetBooty(kBoty.Value.Id).GetAmount();
					// Example: 7 held, 3 per make and a count of 3 needs 9, so the check fails.
					if (sCnt < m_RecipeList[i].Amount * m_iMakeCount)
					{
						if (bMsg)
							Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText( (ushort)(System.Math.Abs((short)EERRORCODE.EERR_ITEM_MAKE_SUB))));

						return false;
					}
					break;
				}
			case EPROPERTY_TYPE.EPT_ITEM:
				{
					SItemDEF? kItem = IGlobal.DataMgr.GetItemDef(m_RecipeList[i].ItemId);
					if (null == kItem)
						return false;
					ulong kCnt = Global.ItemMgr.GetItemCount_Inven(kItem.Value.Id);
					// The held count is cast to long before comparing with the int product.
					if ((long)kCnt < m_RecipeList[i].Amount * m_iMakeCount)
					{
						if (bMsg)
							Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((ushort)(System.Math.Abs((short)EERRORCODE.EERR_ITEM_MAKE_SUB))));

						return false;
					}
					break;
				}
			}
		}
		
		SItemMaking? kMaking = IGlobal.DataMgr.GetItemMaking(m_MaingId);
		if (null == kMaking)
			return false;
		// The money check is skipped when there is no hero.
		if (null != Global.HERO)
		{
			if (false == Global.HERO.Money.CheckPoint((EPOINT_TYPE)kMaking.Value.PriceType, kMaking.Value.Price * (uint)m_iMakeCount, true))
				return false;
		}

		return true;
	}
	public void			OnBtnMake()
	{
		if (0 == m_MaingId)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((ushort)INTERFACE_STRING.eNotUsableMaking));
			return;
		}

		if (false == CheckMake(true))
			return;

		// While the item network lock is held, the click does nothing and no message is shown.
		if (false == Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
		{
			Global.ItemMgr.HideToolTip();

			// The effect shows the target item's icon; it stays 0 if the definition is missing.
			uint sIconId = 0;
			switch ((EPROPERTY_TYPE)m_ItemType)
			{
			case EPROPERTY_TYPE.EPT_BOOTY:
				{
					SBootyDEF? kBoty = IGlobal.DataMgr.GetBootyDef(m_ItemId);
					if (null != kBoty)
						sIconId = kBoty.Value.IconId;

					break;
				}
			case EPROPERTY_TYPE.EPT_ITEM:
				{
					SItemDEF? kItem = IGlobal.DataMgr.GetItemDef(m_ItemId);
					if (null != kItem)
						sIconId = kItem.Value.IconId;

					break;
				}
			}

			CDirectorWindow kDirectorWindow = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
			if (null != kDirectorWindow)
			{
				// The request goes out in the effect's callback. The lambda reads m_MaingId and
				// m_iMakeCount at that moment, not at the click.
				kDirectorWindow.ShowWorkEffectFX2(sIconId, this.gameObject, () =>
				{
					Global.NetworkMgr.ReqMakingItem(m_MaingId, m_iMakeCount);
				}, 2.5f);
			}
		}

		
	}
	/// <summary>
	/// Lowers the count but never below 1, then redraws the required amounts and the price.
	/// </summary>
	public void			OnBtnMakeCountDown()
	{
		if(1 < m_iMakeCount)
		{
			m_iMakeCount--;
			m_CountLabel.text = string.Format("{0}", m_iMakeCount);
			
			SetRecipeCount();
		}
	}
	public void			OnBtnMakeCountUp()
	{
		// Raises the count only while it is below the material-based maximum.
		if(m_iMakeCount < m_iMakeMaxCount)
		{
			m_iMakeCount++;
			m_CountLabel.text = string.Format("{0}", m_iMakeCount);
			
			SetRecipeCount();
		}
	}
	public void			OnBtnMakeCountMax()
	{
		// Jumps to the maximum, which is 0 when nothing can be made.
		m_iMakeCount = m_iMakeMaxCount;
		m_CountLabel.text = string.Format("{0}", m_iMakeCount);

		SetRecipeCount();
	}
	/// <summary>
	/// Handles typed counts. With no target item selected it clears the field and the window.
	/// Otherwise the value is limited to the maximum, and a value below 1 becomes 1.
	/// </summary>
	public void			OnInputCount()
	{
		bool bClear = true;
		if (m_ItemId == 0)
		{
			m_CountInput.value = string.Empty;
			m_iMakeCount = 0;
			m_iMakeMaxCount = 0;
			Clear();
			bClear = false;
		}

		if (bClear == true)
		{
			ushort iInput = 0;
			// A failed parse leaves 0, which is then raised to 1. Example with a maximum of 5: "9"
			// becomes 5 and "abc" becomes 1. With a maximum of 0, "3" becomes 0, because the upper
			// limit is checked first.
			ushort.TryParse(m_CountInput.value, out iInput);

			if (m_iMakeMaxCount < iInput)
				m_iMakeCount = m_iMakeMaxCount;
			else if (1 > iInput)
				m_iMakeCount = 1;
			else
				m_iMakeCount = iInput;

			m_CountInput.value = string.Format("{0}", m_iMakeCount);

			SetRecipeCount();
		}
	}
	public void			OnHelpButtonClick()
	{
		// Any click stops the attention tween and marks the making advice as seen, so OnActive
		// will not replay it.
		m_HelpBtn.to = m_HelpBtn.from;
		m_HelpBtn.value = m_HelpBtn.from;

		if( Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_MAKING) )
		{
			Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_MAKING);
		}

		if (m_HelpPanel.gameObject.activeSelf)
		{
			m_HelpPanel.gameObject.SetActive(false);
		}
		else
		{
			m_HelpPanel.gameObject.SetActive(true);
			// Opening the help panel also hides any item tooltip.
			Global.ItemMgr.HideToolTip();
		}
	}
	/// <summary>
	/// Toggles the selected equip item in the costume preview. If the preview slot already holds
	/// this item, the slot goes back to the hero's own entry; otherwise the item goes in with no
	/// enhance, effect or parts. The model is then redrawn.
	/// </summary>
	public void			OnEquipButtonClick()
	{
		SItemDEF? kItem = null;

		switch ((EPROPERTY_TYPE)m_ItemType)
		{
			case EPROPERTY_TYPE.EPT_BOOTY: return;
			case EPROPERTY_TYPE.EPT_ITEM:
			{
				kItem = IGlobal.DataMgr.GetItemDef(m_ItemId);
				break;
			}
			default: break;
		}

		if (kItem == null)
			return;

		if (kItem.Value.Type != (byte)EITEM_TYPE.EIT_EQUIP)
			return;

		SItemLimit? kLimit = IGlobal.DataMgr.GetItemLimit(kItem.Value.LimitId);
		if (kLimit == null)
			return;
		if (null != Global.HERO)
		{
			// A limit class of 0 places no class restriction; any other value must match the
			// hero's class.
			if (kLimit.Value.Class != 0)
			{
				if (kLimit.Value.Class != Global.HERO.ObjectInfo.m_Class)
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((ushort)INTERFACE_STRING.eCommonNotUserClass));
					return;
				}
			}
		}

		if (null != m_ItemInfo[kLimit.Value.Equip])
		{
			if (m_ItemInfo[kLimit.Value.Equip].Def.Value.Id == kItem.Value.Id)
			{
				// Restores the hero's real entry for that slot, or leaves the slot empty if the
				// hero has nothing equipped there.
				if(Global.HERO.EquipItemInfo.ItemInfo[kLimit.Value.Equip] != null)
					m_ItemInfo[kLimit.Value.Equip] = (CEquipItemInfo.CItemInfo)Global.HERO.EquipItemInfo.ItemInfo[kLimit.Value.Equip].Clone();
				else
					m_ItemInfo[kLimit.Value.Equip] = null;

				m_EquipBtn.gameObject.SetActive(true);
				m_EquipBtn.SetText(7003);
				m_EquipBtn.SetHighlight(false);
			}
			else
			{
				if (null == m_ItemInfo[kLimit.Value.Equip])
					m_ItemInfo[kLimit.Value.Equip] = new CEquipItemInfo.CItemInfo();

				m_ItemInfo[kLimit.Value.Equip].Def = kItem;
				m_ItemInfo[kLimit.Value.Equip].Enhance = (byte)0;
				m_ItemInfo[kLimit.Value.Equip].EnhanceEff = null;
				m_ItemInfo[kLimit.Value.Equip].PartsInfo = null;

				// Putting on headgear forces the helmet to show so that the previewed item can be
				// seen.
				if (kLimit.Value.Equip == (byte)EITEM_EQUIP.ITEM_EQUIP_HEAD)
				{
					m_bHelmet = true;
					m_VisibleHeadToggle.value = m_bHelmet;
				}

				m_EquipBtn.gameObject.SetActive(true);
				m_EquipBtn.SetText(7004);
				m_EquipBtn.SetHighlight(true);
			}
		}
		else
		{
			if (null == m_ItemInfo[kLimit.Value.Equip])
				m_ItemInfo[kLimit.Value.Equip] = new CEquipItemInfo.CItemInfo();
			
			m_ItemInfo[kLimit.Value.Equip].Def = kItem;
			m_ItemInfo[kLimit.Value.Equip].Enhance = (byte)0;
			m_ItemInfo[kLimit.Value.Equip].EnhanceEff = null;
			m_ItemInfo[kLimit.Value.Equip].PartsInfo = null;
			if (kLimit.Value.Equip == (byte)EITEM_EQUIP.ITEM_EQUIP_HEAD)
			{
				m_bHelmet = true;
				m_VisibleHeadToggle.value = m_bHelmet;
			}
				
			m_EquipBtn.gameObject.SetActive(true);
			m_EquipBtn.SetText(7004);
			m_EquipBtn.SetHighlight(true);
		}

		// The model is stripped and rebuilt from the whole preview set; the changed slot is passed
		// as the third argument.
		Global.ViewCharacter.RemoveEquipmentAll();
		Global.ViewCharacter.ItemEquip(m_ItemInfo, m_bHelmet, (EITEM_EQUIP)kLimit.Value.Equip);
	}

	/// <summary>
	/// Resets every preview slot to the hero's own equipment, redraws the model, and puts the equip
	/// button back to 7003.
	/// </summary>
	public void			OnEquipInitButtonClick()
	{
		for (int i = 0; i < Global.HERO.EquipItemInfo.ItemInfo.Length; ++i)
		{
			if(Global.HERO.EquipItemInfo.ItemInfo[i] != null)
				m_ItemInfo[i] = Global.HERO.EquipItemInfo.ItemInfo[i].Clone() as CEquipItemInfo.CItemInfo;
			else
				m_ItemInfo[i] = null;
		}

		Global.ViewCharacter.RemoveEquipmentAll();
		Global.ViewCharacter.ItemEquip(m_ItemInfo, m_bHelmet, EITEM_EQUIP.ITEM_EQUIP_END);

		m_EquipBtn.gameObject.SetActive(true);
		m_EquipBtn.SetText(7003);
		m_EquipBtn.SetHighlight(false);
	}
	
	/// <summary>
	/// Flips the headgear flag and redraws the preview, then syncs the toggle to match.
	/// </summary>
	public void			OnVisibleHelmet()
	{
		m_bHelmet = !m_bHelmet;

		Global.ViewCharacter.RemoveEquipmentAll();
		Global.ViewCharacter.ItemEquip(m_ItemInfo, m_bHelmet, EITEM_EQUIP.ITEM_EQUIP_BEGIN);
		m_VisibleHeadToggle.value = m_bHelmet;
	}

	/// <summary>
	/// Sets the slot count per grid row and the size of the material icon array.
	/// </summary>
	private static int m_MaxGridColumn = 4;

	void	sq()
	{
		// Sends the making request for the current recipe and count at once, without CheckMake,
		// the network lock check or the effect.
		Global.NetworkMgr.ReqMakingItem(m_MaingId, m_iMakeCount);
	}
}
