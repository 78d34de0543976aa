/*
 * Drives the pet window, which has two tabs: summoning pets through item gacha, and managing owned
 * pets. The management tab lists the pet in slot 30 and slots 182 to 245 in a reusable grid. It
 * shows the selected pet's stats, 3D model and action buttons, and can swap in a reforge panel or
 * a decompose panel. The summon tab shows gacha prices, asks the player to confirm, sends the
 * request, then plays an effect before showing what was drawn. The fields m_Type, m_SubTab and
 * m_SelectPetItem are shared state, and asynchronous model-load callbacks check them again before
 * showing anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CPetWindow : CWindow
{
	public enum ETab
	{
		SUMMON,
		MANAGEMENT,
	}

	public enum ESubTab
	{
		Info,
		Reforge,
		Decompose,
	}

	/// <summary>
	/// Current top tab. SetTab highlights tabs from this field rather than from its argument, so
	/// every caller assigns it before calling SetTab.
	/// </summary>
	ETab m_Type = ETab.SUMMON;
	/// <summary>
	/// Which management panel is showing. The model-load callback and UpdatePetList only act while
	/// this is Info.
	/// </summary>
	ESubTab m_SubTab = ESubTab.Info;

	public CButtonControl[] m_Tab;

	public GameObject m_PetList;
	/// <summary>
	/// Its DataList holds one CPetCellData per slot; GetCell and AddPetList find and reuse cells by
	/// UIPos instead of recreating them.
	/// </summary>
	public UIReuseGrid m_PetListGrid;

	public UILabel m_PetListCount;

	public GameObject m_LeftTop;

	public GameObject m_RightBottom;

	// Mana Tab
	public GameObject m_Management;

	public GameObject m_PetInfo;
	public UILabel m_PetName;
	public UILabel m_PetLevel;
	public UILabel m_PetExp;
	public UISlider m_PetExpSlider;
	public UILabel m_StatusText;

	public GameObject m_Equip;

	public GameObject m_Btns;
	public CButtonControl m_EquipBtn;

	public CButtonControl m_ReforgeBtn;
	public CButtonControl m_DecomposeBtn;
	public CButtonControl m_ReviveBtn;

	public CButtonControl m_InfoBtn;
	public CButtonControl m_DeleteBtn;

	public GameObject m_ToolTip;
	public CPetToolTip[] m_PetToolTip;

	public CPetReforge m_Reforge;

	public CPetDecompose m_Decompose;

	// Summon Tab
	public GameObject m_Summon;

	public GameObject m_SummonLeftTop;
	public GameObject m_SummonRightBottom;

	public GameObject[] m_SummonPrice;
	public CButtonControl[] m_ItemGachaBtn;
	public GameObject[] m_ItemGachaPriceIconPos;
	public UILabel[] m_ItemGachaPriceLabel;
	/// <summary>
	/// Holds 1 or 10 from the last summon button press so OnOnceMoreBtn can repeat the same draw;
	/// OnResultCloseBtn sets it to 0.
	/// </summary>
	ushort m_ItemGachaCount = 1;
	CIcon2D[] m_ItemGachaPriceIcon;
	public CButtonControl[] m_ItemGachaBtn_10;
	public GameObject[] m_ItemGachaPriceIconPos_10;
	public UILabel[] m_ItemGachaPriceLabel_10;
	CIcon2D[] m_ItemGachaPriceIcon_10;
	/// <summary>
	/// Index into the price icon arrays, taken from the pressed button's m_TempData.
	/// OnResultCloseBtn sets it to -1, which makes OnOnceMoreBtn do nothing.
	/// </summary>
	int m_ItemGachaIdx;

	public GameObject m_PetResultEff;
	public Animation m_PetResultEffAni;
	public GameObject m_Result;
	public UILabel m_ResultInfoLabel;
	public UILabel m_ResultNameLabel;

	public GameObject m_ResultIcons;
	public GameObject[] m_ResultIconPos;
	CIcon2D[] m_ResultIcon;

	public GameObject m_PetOption;
	/// <summary>
	/// The bool fields cache the values SetOption last applied, so the toggle handlers can ignore
	/// the change events that SetOption's own assignments raise.
	/// </summary>
	public UIToggle m_Option1, m_Option2;	bool m_bOption1, m_bOption2;

	public CItem m_SelectPetItem;
	/// <summary>
	/// Set by ShowInfo and cleared by HideInfo. While it is true, selecting a cell in the Info
	/// subtab also refreshes the equipped tooltip.
	/// </summary>
	bool m_bInfo = false;
	public CItem SelectPetItem
	{
		get { return m_SelectPetItem; }
		set { m_SelectPetItem = value; }
	}

	/// <summary>
	/// Hides every sub-panel and builds the summon icons, then empties the grid so the first
	/// AddPetList creates all cells from scratch.
	/// </summary>
	protected override void InitWindow()
	{
		Init_Management();
		Init_ToolTip();
		Init_Reforge();
		Init_Decompose();
		Init_Summon();

		m_PetListGrid.InitData(null);
		m_PetListCount.text = null;
	}

	void Init_Management()
	{
		GlobalUtill.GameObjectActive(m_Management, false);
		GlobalUtill.GameObjectActive(m_PetList, true);

		GlobalUtill.GameObjectActive(m_Btns, false);
		GlobalUtill.GameObjectActive(m_Equip, false);
		GlobalUtill.GameObjectActive(m_PetOption, false);

		GlobalUtill.GameObjectActive(m_PetName.gameObject, false);
		GlobalUtill.GameObjectActive(m_PetLevel.gameObject, false);
		GlobalUtill.GameObjectActive(m_PetExp.gameObject, false);
		GlobalUtill.GameObjectActive(m_PetExpSlider.gameObject, false);
		GlobalUtill.GameObjectActive(m_StatusText.gameObject, false);
	}

	void Init_ToolTip()
	{
		for (int i = 0; i < m_PetToolTip.Length; ++i)
		{
			GlobalUtill.GameObjectActive(m_PetToolTip[i].gameObject, false);
		}

		GlobalUtill.GameObjectActive(m_ToolTip, false);
	}

	void Init_Reforge()
	{
		m_Reforge.Init_Reforge();
		GlobalUtill.GameObjectActive(m_Reforge.gameObject, false);
	}

	void Init_Decompose()
	{
		m_Decompose.Init_Decompose();
		GlobalUtill.GameObjectActive(m_Decompose.gameObject, false);
	}

	void Init_Summon()
	{
		GlobalUtill.GameObjectActive(m_Summon, false);
		GlobalUtill.GameObjectActive(m_Result, false);
		GlobalUtill.GameObjectActive(m_ResultIcons, false);

		// Each array is allocated only when null and is sized to its position array. Each loop
		// then creates an icon under every position, so the matching label arrays must be at least
		// as long.
		if (m_ItemGachaPriceIcon == null)
		{
			m_ItemGachaPriceIcon = new CIcon2D[m_ItemGachaPriceIconPos.Length];
		}
		for (int i = 0; i < m_ItemGachaPriceIconPos.Length; ++i)
		{
			m_ItemGachaPriceIcon[i] = Global.WindowMgr.CreateIcon2D(m_ItemGachaPriceIconPos[i]).GetComponent<CIcon2D>();
			m_ItemGachaPriceIcon[i].SetSize(45, 45);
			m_ItemGachaPriceIcon[i].SetMatchingLabel(CBaseIcon.ELABEL.BottomRight, m_ItemGachaPriceLabel[i]);
		}
		for (int i = 0; i < m_ItemGachaBtn.Length; ++i)
		{
			// The button's index is stored on it so OnItemGachaBtn can recover which price entry
			// was pressed.
			m_ItemGachaBtn[i].m_TempData = i;
		}

		if (m_ItemGachaPriceIcon_10 == null)
		{
			m_ItemGachaPriceIcon_10 = new CIcon2D[m_ItemGachaPriceIconPos_10.Length];
		}
		for (int i = 0; i < m_ItemGachaPriceIconPos_10.Length; ++i)
		{
			m_ItemGachaPriceIcon_10[i] = Global.WindowMgr.CreateIcon2D(m_ItemGachaPriceIconPos_10[i]).GetComponent<CIcon2D>();
			m_ItemGachaPriceIcon_10[i].SetSize(45, 45);
			m_ItemGachaPriceIcon_10[i].SetMatchingLabel(CBaseIcon.ELABEL.BottomRight, m_ItemGachaPriceLabel_10[i]);
		}
		for (int i = 0; i < m_ItemGachaBtn_10.Length; ++i)
		{
			m_ItemGachaBtn_10[i].m_TempData = i;
		}

		if (m_ResultIcon == null)
		{
			m_ResultIcon = new CIcon2D[m_ResultIconPos.Length];
		}
		for (int i = 0; i < m_ResultIconPos.Length; ++i)
		{
			m_ResultIcon[i] = Global.WindowMgr.CreateIcon2D(m_ResultIconPos[i]).GetComponent<CIcon2D>();
			// Result icons are drawn three depth steps above ordinary icons.
			m_ResultIcon[i].SetDepth((int)EControlDepthType.Icon + 3);
		}
	}

	/// <summary>
	/// Activation rebuilds the list and always opens the management tab. Deactivation hides the
	/// model and clears both sub-panels.
	/// </summary>
	public override void OnActive(bool bActive)
	{
		if (bActive)
		{
			AddPetList();

			m_Type = ETab.MANAGEMENT;
			SetTab(m_Type);
		}
		else
		{
			HidePetModel();

			m_Reforge.Clear_Reforge();

			m_Decompose.Clear();
		}
	}

	public void UpdatePetList()
	{
		AddPetList();

		// The info panel is re-rendered only when it is the visible panel, so a refresh during
		// reforge or decompose does not replace that panel's content.
		if (m_Type == ETab.MANAGEMENT && m_SelectPetItem != null && m_SubTab == ESubTab.Info)
		{
			SetSelectPetInfo(m_SelectPetItem);
		}
	}

	/// <summary>
	/// Model creation is asynchronous. The waiting window covers the load and is stopped in the
	/// callback.
	/// </summary>
	private void ShowPetModel(ushort DefID, bool bDie)
	{
		Global.WindowMgr.WaitingWindow.Play(true, true, false);

		Global.ViewCharacter.CreatePetModel(DefID, new Vector3(-150f, 0f, -150f), delegate
			{
				Global.WindowMgr.WaitingWindow.Stop();

				// The user may have switched tab or subtab while the model loaded. In that case
				// the model is hidden instead of shown.
				if (m_Type != ETab.MANAGEMENT || m_SubTab != ESubTab.Info)
				{
					HidePetModel();
					return;
				}

				Global.ViewCharacter.ShowPetModel(NGUITools.FindCameraForLayer(gameObject.layer), m_LeftTop.transform, m_RightBottom.transform);
				// A pet with remaining lifetime plays Die clamped, which holds the last pose; any
				// other pet loops Idle.
				if (bDie)
				{
					Global.ViewCharacter.PetAni(ECommonAnimationID.Die, WrapMode.ClampForever);
				}
				else
				{
					Global.ViewCharacter.PetAni(ECommonAnimationID.Idle, WrapMode.Loop);
				}
			});
	}

	private void HidePetModel()
	{
		Global.WindowMgr.WaitingWindow.Stop();

		Global.ViewCharacter.HidePetModel();
	}

	/// <summary>
	/// Linear search by slot number. It returns null when the grid has no data or no cell matches,
	/// and it assumes every entry is a CPetCellData.
	/// </summary>
	CPetCellData GetCell(ushort UIPos)
	{
		if (m_PetListGrid.DataList != null)
		{
			for (int i = 0; i < m_PetListGrid.DataList.Count; ++i)
			{
				CPetCellData petCell = m_PetListGrid.DataList[i] as CPetCellData;

				if (petCell.UIPos == UIPos)
				{
					// Found...
					return petCell;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Slot 30 gets a cell only while it holds a pet-type item and loses it otherwise. Slots 182 to
	/// 245 always have cells, with m_PetItem null when a slot is empty. maxValue counts those 64
	/// slots plus slot 30 when it holds a pet; curValue counts occupied ones. Example: a pet in
	/// slot 30 and five in the range gives 6 and 65.
	/// </summary>
	private void AddPetList()
	{
		int maxValue = 0;
		int curValue = 0;

		CPetCellData petCell = GetCell(30);

		CItem findItem = Global.ItemMgr.FindItem(30);
		if (findItem != null && findItem.ItemDef.Value.Type == (byte)EITEM_TYPE.ITEM_TYPE_PET)
		{
			if (petCell != null)
			{
				petCell.m_PetItem = findItem;
			}
			else
			{
				CPetCellData newPetCell = new CPetCellData();
				newPetCell.m_PetItem = findItem;
				newPetCell.m_ParentWin = this;
				newPetCell.UIPos = 30;
				m_PetListGrid.AddItem(newPetCell, false);
			}

			++maxValue;
			++curValue;
		}
		else
		{
			if (petCell != null)
			{
				m_PetListGrid.RemoveItem(petCell, false);
			}
		}

		// The upper bound is exclusive, so this covers 64 slots, 182 through 245.
		for (ushort i = 182; i < 246; ++i)
		{
			++maxValue;

			findItem = Global.ItemMgr.FindItem(i);
			if (findItem != null)
			{
				++curValue;
			}

			petCell = GetCell(i);

			if (petCell != null)
			{
				petCell.m_PetItem = findItem;
			}
			else
			{
				CPetCellData newPetCell = new CPetCellData();
				newPetCell.m_PetItem = findItem;
				newPetCell.m_ParentWin = this;
				newPetCell.UIPos = i;
				m_PetListGrid.AddItem(newPetCell, false);
			}
		}

		// Sorting happens in place before the refresh, so cells are drawn in the new order.
		m_PetListGrid.DataList.Sort(SetSort);

		m_PetListGrid.UpdateAllCellData();

		// Interface text 1269 receives the occupied count as {0} and the total as {1}.
		m_PetListCount.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1269), curValue, maxValue);
	}

	/// <summary>
	/// Order rules: slot 30 first, empty cells last, then higher reforge level, then higher grade,
	/// then lower slot number. Empty cells are ordered among themselves by slot number.
	/// </summary>
	private int SetSort(IReuseCellData D1, IReuseCellData D2)
	{
		CPetCellData P1 = D1 as CPetCellData;
		CPetCellData P2 = D2 as CPetCellData;

		// Two cells for slot 30 compare equal, which keeps the comparer consistent when both sides
		// are the same cell.
		if (P1.UIPos == 30 || P2.UIPos == 30)
		{
			return (P1.UIPos == P2.UIPos) ? 0 : ((P1.UIPos == 30) ? -1 : 1);
		}

		if (P1.m_PetItem == null && P2.m_PetItem == null)
		{
			return P1.UIPos.CompareTo(P2.UIPos);
		}
		if (P1.m_PetItem == null)
		{
			return 1;
		}
		if (P2.m_PetItem == null)
		{
			return -1;
		}

		if (P1.m_PetItem.GetReforgeLev() > P2.m_PetItem.GetReforgeLev())
		{
			return -1;
		}
		else if (P1.m_PetItem.GetReforgeLev() < P2.m_PetItem.GetReforgeLev())
		{
			return 1;
		}
		else
		{
			if (P1.m_PetItem.GetItemGrade() > P2.m_PetItem.GetItemGrade())
			{
				return -1;
			}
			else if (P1.m_PetItem.GetItemGrade() < P2.m_PetItem.GetItemGrade())
			{
				return 1;
			}
			else
			{
				// Reached only when grades are equal, so the tie falls to slot order.
				if (P1.m_PetItem.GetItemGrade() == P2.m_PetItem.GetItemGrade())
				{
					if (P1.UIPos < P2.UIPos)
					{
						return -1;
					}
					else if (P1.UIPos > P2.UIPos)
					{
						return 1;
					}
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Prefers the pet in slot 30; otherwise takes the first occupied slot from 182 upward. If
	/// nothing is found the selection stays null. The grid is refreshed only on this fallback path.
	/// </summary>
	public void Reset_SelectPetItem()
	{
		m_SelectPetItem = Global.ItemMgr.FindItem(30);

		if (m_SelectPetItem == null)
		{
			for (ushort i = 182; i < 246; ++i)
			{
				CItem item = Global.ItemMgr.FindItem(i);
				if (item != null)
				{
					if (m_SelectPetItem == null)
					{
						m_SelectPetItem = item;
					}
					break;
				}
			}

			m_PetListGrid.UpdateAllCellData();
		}
	}

	/// <summary>
	/// Highlights the tab for m_Type, hides the info tooltips, then builds the chosen tab.
	/// </summary>
	public void SetTab(ETab Type)
	{
		for (int i = 0; i < m_Tab.Length; ++i)
		{
			if (i == (int)m_Type)
			{
				m_Tab[i].SetHighlight(true);
			}
			else
			{
				m_Tab[i].SetHighlight(false);
			}
		}

		ClearTab();

		switch (Type)
		{
		case ETab.SUMMON:
			SetTab_Summon();
			break;
		case ETab.MANAGEMENT:
			SetTab_Management();
			break;
		}
	}

	void ClearTab()
	{
		HideInfo();
	}

	/// <summary>
	/// Returns to the Info subtab, closes reforge and decompose, and picks a default pet if none is
	/// selected. SelectCell then renders that pet's info, or clears the panel when the selection is
	/// still null.
	/// </summary>
	void SetTab_Management()
	{
		m_SubTab = ESubTab.Info;
		GlobalUtill.GameObjectActive(m_Management, true);
		GlobalUtill.GameObjectActive(m_PetList, true);

		m_Reforge.Clear_Reforge();
		GlobalUtill.GameObjectActive(m_Reforge.gameObject, false);
		
		m_Decompose.Clear();
		GlobalUtill.GameObjectActive(m_Decompose.gameObject, false);

		GlobalUtill.GameObjectActive(m_Summon, false);

		if (m_SelectPetItem == null)
		{
			Reset_SelectPetItem();
		}

		SelectCell(m_SelectPetItem);
	}

	/// <summary>
	/// The selection is reset before the gacha list is checked. If gacha group 1 has no entries,
	/// the method returns and leaves the panels as they were.
	/// </summary>
	void SetTab_Summon()
	{
		Reset_SelectPetItem();

		// Get ItemGacha Info
		List<SItemGacha> List = IGlobal.DataMgr.GetItemGachaByGroupId((ushort)1);
		if (List == null)
		{
			return;
		}

		m_SubTab = ESubTab.Info;
		GlobalUtill.GameObjectActive(m_Summon, true);

		GlobalUtill.GameObjectActive(m_Management, false);
		GlobalUtill.GameObjectActive(m_PetList, true);

		m_Reforge.Clear_Reforge();
		GlobalUtill.GameObjectActive(m_Reforge.gameObject, false);
		
		m_Decompose.Clear();
		GlobalUtill.GameObjectActive(m_Decompose.gameObject, false);

		SetSummonPrice(List);
		HidePetModel();
		HideInfo();
	}

	/// <summary>
	/// Stores the pet and renders it for the current tab. Passing bUpdate false skips the grid
	/// refresh when the caller refreshes the grid itself.
	/// </summary>
	public void SelectCell(CItem PetItem, bool bUpdate = true)
	{
		m_SelectPetItem = PetItem;

		switch (m_Type)
		{
		case ETab.SUMMON:
			SelectCell_Summon();
			break;
		case ETab.MANAGEMENT:
			SelectCell_Management();
			break;
		}

		if (bUpdate)
		{
			m_PetListGrid.UpdateAllCellData();
		}
	}

	/// <summary>
	/// A null selection clears the info panel. Otherwise the tooltip type depends on the subtab,
	/// and in Reforge and Decompose the slot 30 pet always gets a plain View tooltip.
	/// </summary>
	void SelectCell_Management()
	{
		if (m_SelectPetItem == null)
		{
			ClearSelectPetInfo();
			return;
		}

		bool bShowToolTip = false;

		switch (m_SubTab)
		{
		case ESubTab.Info:
			SetSelectPetInfo(m_SelectPetItem);
			if (m_bInfo)
			{
				m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].SetPetInfo(m_SelectPetItem, CPetToolTip.EToolTipType.View, true);
				bShowToolTip = true;
			}
			break;
		case ESubTab.Reforge:
			if (m_SelectPetItem.m_SlotPos != 30)
			{
				// Cases in order: the pet already loaded as the reforge target, or a target at max
				// level, shows View. A pet of grade SR or above, or above level 1, shows the
				// Reforge tooltip. Any other pet shows View and is offered to the reforge panel as
				// material.
				if (m_Reforge.m_ReforgeItem == m_SelectPetItem)
				{
					m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].SetPetInfo(m_SelectPetItem, CPetToolTip.EToolTipType.View, true);
				}
				else if (m_Reforge.IsMaxLevel() == true)
				{
					m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].SetPetInfo(m_SelectPetItem, CPetToolTip.EToolTipType.View, true);
				}
				else if (m_SelectPetItem.GetItemGrade() >= EITEM_GRADE.SR || m_SelectPetItem.GetReforgeLev() > 1)
				{
					m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].SetPetInfo(m_SelectPetItem, CPetToolTip.EToolTipType.Reforge, true);
				}
				else
				{
					m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].SetPetInfo(m_SelectPetItem, CPetToolTip.EToolTipType.View, true);

					// Select Materia Item
					CPetWindow win = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PetWindow);
					if (win != null && win.IsActive() == true)
					{
						if (win.m_Reforge != null)
						{
							win.m_Reforge.SelectMaterialItem(m_SelectPetItem);
						}
					}
				}				
			}
			else
			{
				m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].SetPetInfo(m_SelectPetItem, CPetToolTip.EToolTipType.View, true);
			}
			bShowToolTip = true;
			break;
		case ESubTab.Decompose:
			if (m_SelectPetItem.m_SlotPos != 30)
			{
				m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].SetPetInfo(m_SelectPetItem, CPetToolTip.EToolTipType.Decompose, true);
			}
			else
			{
				m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].SetPetInfo(m_SelectPetItem, CPetToolTip.EToolTipType.View, true);
			}
			bShowToolTip = true;
			break;
		}

		// Every Reforge and Decompose path shows the tooltip; Info shows it only while m_bInfo is
		// set.
		if (bShowToolTip)
		{
			GlobalUtill.GameObjectActive(m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].gameObject, true);
			GlobalUtill.GameObjectActive(m_ToolTip, true);
		}
	}

	void SelectCell_Summon()
	{
		if (m_SelectPetItem == null) return;

		m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].SetPetInfo(m_SelectPetItem, CPetToolTip.EToolTipType.View, true);

		GlobalUtill.GameObjectActive(m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].gameObject, true);
		GlobalUtill.GameObjectActive(m_ToolTip, true);
	}

	/// <summary>
	/// Stopping the countdown here keeps it from writing revive text for a pet that is no longer
	/// shown.
	/// </summary>
	void ClearSelectPetInfo()
	{
		m_PetName.text = string.Empty;
		m_PetLevel.text = string.Empty;
		m_PetExp.text = string.Empty;
		m_PetExpSlider.value = 0f;
		m_StatusText.text = string.Empty;

		StopCoroutine("Coroutine_LifeTime");

		GlobalUtill.GameObjectActive(m_PetName.gameObject, false);
		GlobalUtill.GameObjectActive(m_PetLevel.gameObject, false);
		GlobalUtill.GameObjectActive(m_PetExp.gameObject, false);
		GlobalUtill.GameObjectActive(m_PetExpSlider.gameObject, false);
		GlobalUtill.GameObjectActive(m_StatusText.gameObject, false);

		GlobalUtill.GameObjectActive(m_Btns, false);
		GlobalUtill.GameObjectActive(m_PetInfo, false);
	}

	/// <summary>
	/// Always clears first. A null item, or one missing its item or reforge definition, leaves the
	/// panel hidden.
	/// </summary>
	void SetSelectPetInfo(CItem Item)
	{
		ClearSelectPetInfo();

		if (Item == null) return;

		if (!Item.ItemDef.HasValue)
		{
			return;
		}

		if (!Item.ItemReforgeDef.HasValue)
		{
			return;
		}

		m_PetName.text = IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId);
		m_PetLevel.text = string.Format("Lv.{0}", Item.GetReforgeLev());
		m_PetExp.text = string.Format("[FFFF00]EXP[-] {0:n0} / {1:n0}", Item.GetReforgeExp(), Item.ItemReforgeDef.Value.Exp);
		// Fill ratio of current exp to the exp of this reforge row; for example, 250 of 1000 gives
		// 0.25.
		m_PetExpSlider.value = Item.GetReforgeExp() / (float)Item.ItemReforgeDef.Value.Exp;
		m_StatusText.text = SetPetStatus(Item);

		// Only the slot 30 pet shows the equip area and message options, and the equip button text
		// switches between 1262 and 1261.
		if (Item.m_SlotPos == 30)
		{
			GlobalUtill.GameObjectActive(m_Equip, true);
			GlobalUtill.GameObjectActive(m_PetOption, true);

			SetOption();

			m_EquipBtn.SetText(1262u);
		}
		else
		{
			GlobalUtill.GameObjectActive(m_Equip, false);
			GlobalUtill.GameObjectActive(m_PetOption, false);

			m_EquipBtn.SetText(1261u);
		}

		// Model
		if (Item.ItemDef.Value.Value != 0)
		{
			ShowPetModel((ushort)Item.ItemDef.Value.Value, (Item.GetLifeTime() > 0) ? true : false);
		}
		else
		{
			HidePetModel();
		}

		SetBtns(Item);

		GlobalUtill.GameObjectActive(m_PetInfo, true);

		GlobalUtill.GameObjectActive(m_PetName.gameObject, true);
		GlobalUtill.GameObjectActive(m_PetLevel.gameObject, true);
		GlobalUtill.GameObjectActive(m_PetExp.gameObject, true);
		GlobalUtill.GameObjectActive(m_PetExpSlider.gameObject, true);
		GlobalUtill.GameObjectActive(m_StatusText.gameObject, true);
	}

	/// <summary>
	/// Copies the hero's two pet message flags into the toggles and the cache; with no hero both
	/// are off.
	/// </summary>
	public void SetOption()
	{
		if (Global.HERO == null)
		{
			m_Option1.value = m_bOption1 = false;
			m_Option2.value = m_bOption2 = false;
			return;
		}

		m_Option1.value = m_bOption1 = Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.PET_PET_MSG_OFF);
		m_Option2.value = m_bOption2 = Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.PET_ALL_PET_MSG_OFF);
	}

	/// <summary>
	/// For each ability index from 0 to COUNT-1 with a nonzero value, text 3500+i is parsed as a
	/// multiplier. With a bonus it writes the total (3300+i), the base (3700+i) and the bonus
	/// (3400+i). Example: value 10, bonus 2 and multiplier 0.1 give 1.2, 1 and 0.2. A null ability
	/// map returns null.
	/// </summary>
	string SetPetStatus(CItem Item)
	{
		Dictionary<EITEMABILITY_TYPE, float> ItemAbility = Item.GetItemPolishingAbility();
		if (ItemAbility == null) return null;

		StringBuilder SB = new StringBuilder();
		for (int i = 0; i < (int)EITEMABILITY_TYPE.COUNT; ++i)
		{
			// The indexer expects every ability type as a key.
			float value = ItemAbility[(EITEMABILITY_TYPE)i];
			float bonus = Item.GetReforgeAbility_Polishingability((EITEMABILITY_TYPE)i);

			if (value != 0f)
			{
				// Parsed with the invariant culture so a decimal point reads the same on every
				// device. A non-numeric entry makes Convert.ToSingle throw.
				float multipleValue = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText(3500 + (uint)i), System.Globalization.CultureInfo.InvariantCulture);
				if (bonus != 0f)
				{
					SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(3300 + (uint)i), (value + bonus) * multipleValue);
					SB.Append("[FFFFFF] ");
					SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(3700 + (uint)i), value * multipleValue);
					SB.Append("[5CD1E5]");
					SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(3400 + (uint)i), bonus * multipleValue);
				}
				else
				{
					SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(3300 + (uint)i), value * multipleValue);
				}

				SB.AppendLine();
			}
		}

		SB.AppendLine();
		SB.Append("[FFFFFF]");
		SB.Append(IGlobal.DataMgr.GetGameText(Item.ItemDef.Value.ToolTipId));

		return SB.ToString();
	}

	/// <summary>
	/// Reforge shows when a row exists for the next level. Failing that, a row must exist for the
	/// current level with exp still below its Exp. Example: level 5, no level 6 row, exp 1000
	/// against Exp 1000 hides it. Info and delete are hidden for slot 30, and decompose is always
	/// hidden here.
	/// </summary>
	void SetBtns(CItem Item)
	{
		bool bReforge = true;

		SItemReforge? ItemReforgeDef = IGlobal.DataMgr.GetItemReforge(Item.ItemDef.Value.ReforgeId, (byte)(Item.GetReforgeLev() + 1));
		if (!ItemReforgeDef.HasValue)
		{
			ItemReforgeDef = IGlobal.DataMgr.GetItemReforge(Item.ItemDef.Value.ReforgeId, Item.GetReforgeLev());
			if (!ItemReforgeDef.HasValue) bReforge = false;
			if (Item.GetReforgeExp() >= ItemReforgeDef.Value.Exp) bReforge = false;
		}

		GlobalUtill.GameObjectActive(m_ReforgeBtn.gameObject, bReforge);

		GlobalUtill.GameObjectActive(m_DecomposeBtn.gameObject, false);

		GlobalUtill.GameObjectActive(m_InfoBtn.gameObject, (Item.m_SlotPos == 30) ? false : true);
		GlobalUtill.GameObjectActive(m_DeleteBtn.gameObject, (Item.m_SlotPos == 30) ? false : true);

		GlobalUtill.GameObjectActive(m_ReviveBtn.gameObject, (Item.GetLifeTime() > 0) ? true : false);
		m_ReviveBtn.SetText(1265u);
		// Stopping before starting keeps only one countdown running. Starting by name lets
		// StopCoroutine by name find it.
		StopCoroutine("Coroutine_LifeTime");
		if (Item.GetLifeTime() > 0)
		{
			StartCoroutine("Coroutine_LifeTime");
		}

		GlobalUtill.GameObjectActive(m_Btns, true);
	}

	/// <summary>
	/// Rebuilds the revive button text every frame. When the lifetime reaches zero it hides the
	/// button and reselects the pet, which re-renders the panel with the Idle animation.
	/// </summary>
	IEnumerator Coroutine_LifeTime()
	{
		StringBuilder SB = new StringBuilder();

		while (true)
		{
			if (m_SelectPetItem.GetLifeTime() == 0)
			{
				GlobalUtill.GameObjectActive(m_ReviveBtn.gameObject, false);

				if (m_SelectPetItem != null)
				{
					SelectCell(m_SelectPetItem);
				}
				break;
			}

			TimeSpan TS = TimeSpan.FromSeconds(m_SelectPetItem.GetLifeTime());

			int day = TS.Days;
			int hour = TS.Hours;
			int min = TS.Minutes;
			int sec = TS.Seconds;

			SB.Clear();
			SB.Append(IGlobal.DataMgr.GetInterFaceText(1265u));
			SB.AppendLine();
			// Shows the two largest nonzero units. Example: 90061 seconds is 1 day, 1 hour, 1
			// minute, 1 second, so text 325 gets 1 and 1.
			if (day != 0)
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(325u), day, hour);
			}
			else if (hour != 0)
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(326u), hour, min);
			}
			else if (min != 0)
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(327u), min, sec);
			}
			else
			{
				SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323u), sec);
			}

			m_ReviveBtn.SetText(SB.ToString());

			yield return null;
		}
	}

	/// <summary>
	/// Puts the slot 30 pet in the OTHER tooltip beside the selected pet in the EQUIPED tooltip, so
	/// the two can be compared.
	/// </summary>
	void ShowInfo()
	{
		m_bInfo = true;

		CItem Item = Global.ItemMgr.FindItem(30);
		if (Item != null)
		{
			m_PetToolTip[(int)CPetToolTip.EPivotType.OTHER].SetPetInfo(Item, CPetToolTip.EToolTipType.View, false);
			GlobalUtill.GameObjectActive(m_PetToolTip[(int)CPetToolTip.EPivotType.OTHER].gameObject, true);
		}

		if (m_SelectPetItem != null)
		{
			m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].SetPetInfo(m_SelectPetItem, CPetToolTip.EToolTipType.View, true);
			GlobalUtill.GameObjectActive(m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].gameObject, true);
		}

		GlobalUtill.GameObjectActive(m_ToolTip, true);
	}

	/// <summary>
	/// Hides both tooltips but leaves the m_ToolTip container active.
	/// </summary>
	public void HideInfo()
	{
		m_bInfo = false;

		GlobalUtill.GameObjectActive(m_PetToolTip[(int)CPetToolTip.EPivotType.EQUIPED].gameObject, false);
		GlobalUtill.GameObjectActive(m_PetToolTip[(int)CPetToolTip.EPivotType.OTHER].gameObject, false);
	}

	/// <summary>
	/// Pressing the tab that is already active does nothing, so the tab is not rebuilt.
	/// </summary>
	public void OnTab0()
	{
		if (m_Type == ETab.SUMMON)
		{
			return;
		}

		m_Type = ETab.SUMMON;
		SetTab(m_Type);
	}

	public void OnTab1()
	{
		if (m_Type == ETab.MANAGEMENT)
		{
			return;
		}

		m_Type = ETab.MANAGEMENT;
		SetTab(m_Type);
	}

	/// <summary>
	/// Turns the model about its vertical axis by -0.5 times the horizontal drag; a drag of 20
	/// gives -10.
	/// </summary>
	public void OnDragChild(Vector2 Delta)
	{
		if (Global.ViewCharacter.PetModelUnit != null)
		{
			CBaseModelControl PetModel = Global.ViewCharacter.PetModelUnit;
			CViewModel.SetModelRotation(ref PetModel, 0, -0.5f * Delta.x, 0);
		}
	}

	public void OnCloseTipBackClick()
	{
		HideInfo();
	}

	/// <summary>
	/// Ignored while the item is locked or item requests are network-locked. Otherwise it shows the
	/// waiting window and asks the item manager to equip.
	/// </summary>
	public void OnEquipBtn()
	{
		if (m_SelectPetItem.IsLock()) return;
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true) return;

		Global.WindowMgr.WaitingWindow.PlayWaitTime(null, EMSG_BOX_STYLE.NONE);
		Global.ItemMgr.UseEquip(m_SelectPetItem);
	}

	public void OnInfoBtn()
	{
		ShowInfo();
	}

	public void OnReforgeBtn()
	{
		SetReforge();
	}

	public void OnDecomposeBtn()
	{
		SetDecompose();
	}

	/// <summary>
	/// Asks for confirmation with text 1283 when the pet is above reforge level 1 or is SSR. Both
	/// paths remove the item, clear the panel, drop the selection and hide the model.
	/// </summary>
	public void OnDeleteBtn()
	{
		if (m_SelectPetItem.IsLock()) return;
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true) return;

		bool bWarning = false;
		if (m_SelectPetItem.GetReforgeLev() > 1)
		{
			bWarning = true;
		}
		if(m_SelectPetItem.GetItemGrade() == EITEM_GRADE.SSR)
		{
			bWarning = true;
		}
		if (bWarning == true)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1283u), EMSG_BOX_STYLE.YESNO, this, delegate(bool bRtn)
				{
					if (bRtn)
					{
						Global.ItemMgr.ItemRemove(m_SelectPetItem);
						ClearSelectPetInfo();
						m_SelectPetItem = null;
						HidePetModel();
					}
				});
		}
		else
		{
			Global.ItemMgr.ItemRemove(m_SelectPetItem);
			ClearSelectPetInfo();
			m_SelectPetItem = null;
			HidePetModel();
		}
	}

	/// <summary>
	/// Requires remaining lifetime and a point-use definition for a lifetime reset. The dialog
	/// shows that cost, and confirming sends the pet's slot to the server.
	/// </summary>
	public void OnReviveBtn()
	{
		if (m_SelectPetItem.IsLock()) return;
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true) return;

		if (m_SelectPetItem.GetLifeTime() <= 0)
		{
			return;
		}

		SPointUse? PointUseDef = IGlobal.DataMgr.GetPointUse(EPOINTUSE_TYPE.ITEM_LIFETIME_RESET);
		if (PointUseDef.HasValue == false)
		{
			return;
		}

		Global.WindowMgr.CreateMsgBoxPoint(null, IGlobal.DataMgr.GetInterFaceText(1270u),
			(EPOINT_TYPE)PointUseDef.Value.PointType, PointUseDef.Value.PointBalance, null, delegate(bool bRtn)
			{
				if (bRtn)
				{
					Global.NetworkMgr.ReqUpdateItemLifeTime(m_SelectPetItem.m_SlotPos);
				}
			});
	}

	/// <summary>
	/// When the toggle already matches the cache, SetOption set it, so nothing is sent. Otherwise
	/// the flag is flipped by XOR on the hero's whole option set and sent, and the waiting window
	/// stays up. The cache is only updated by SetOption.
	/// </summary>
	public void OnOptionBtn1()
	{
		if (System.Object.ReferenceEquals(UIToggle.current, null))
		{
			return;
		}

		if (m_bOption1 == UIToggle.current.value)
		{
			return;
		}

		Global.WindowMgr.WaitingWindow.Play(true, true, false);
		ECHARACTER_OPTION curOption = Global.HERO.ObjectState.GetCharacterOption();
		curOption ^= ECHARACTER_OPTION.PET_PET_MSG_OFF;
		Global.NetworkMgr.ReqUpdateCharacterOption((ushort)curOption);
	}

	public void OnOptionBtn2()
	{
		if (System.Object.ReferenceEquals(UIToggle.current, null))
		{
			return;
		}

		if (m_bOption2 == UIToggle.current.value)
		{
			return;
		}

		Global.WindowMgr.WaitingWindow.Play(true, true, false);
		ECHARACTER_OPTION curOption = Global.HERO.ObjectState.GetCharacterOption();
		curOption ^= ECHARACTER_OPTION.PET_ALL_PET_MSG_OFF;
		Global.NetworkMgr.ReqUpdateCharacterOption((ushort)curOption);
	}

	/// <summary>
	/// Switches to the reforge subtab for the selected pet; with no selection nothing changes.
	/// </summary>
	void SetReforge()
	{
		if (m_SelectPetItem == null)
		{
			return;
		}

		m_SubTab = ESubTab.Reforge;
		GlobalUtill.GameObjectActive(m_Management, false);
		GlobalUtill.GameObjectActive(m_PetList, true);

		GlobalUtill.GameObjectActive(m_Reforge.gameObject, true);
		GlobalUtill.GameObjectActive(m_Decompose.gameObject, false);

		m_Reforge.SetReforgeInfo(m_SelectPetItem);
	}

	/// <summary>
	/// The reforge panel passes back the pet to select, then the management Info view is rebuilt.
	/// </summary>
	public void CloseReforge(CItem Item)
	{
		m_SelectPetItem = Item;

		SetTab_Management();
	}

	/// <summary>
	/// Hides the model because the decompose panel takes the info panel's place.
	/// </summary>
	void SetDecompose()
	{
		if (m_SelectPetItem == null)
		{
			return;
		}

		m_SubTab = ESubTab.Decompose;
		HidePetModel();
		GlobalUtill.GameObjectActive(m_Management, false);
		GlobalUtill.GameObjectActive(m_PetList, true);

		GlobalUtill.GameObjectActive(m_Reforge.gameObject, false);
		GlobalUtill.GameObjectActive(m_Decompose.gameObject, true);

		m_Decompose.SetItem(m_SelectPetItem);
	}

	/// <summary>
	/// Clearing the selection makes SetTab_Management fall back to Reset_SelectPetItem's default
	/// pet.
	/// </summary>
	public void CloseDecompose()
	{
		m_SelectPetItem = null;

		SetTab_Management();
	}

	/// <summary>
	/// Draws once from the gacha entry whose index the button carries.
	/// </summary>
	public void OnItemGachaBtn(CButtonControl Btn)
	{
		m_ItemGachaIdx = (int)Btn.m_TempData;
		m_ItemGachaCount = 1;

		SendItemGacha(m_ItemGachaCount);
	}

	public void OnItemGachaBtn10(CButtonControl Btn)
	{
		m_ItemGachaIdx = (int)Btn.m_TempData;
		m_ItemGachaCount = 10;

		SendItemGacha(m_ItemGachaCount);
	}

	/// <summary>
	/// Repeats the last draw with the same entry and count, unless the result was closed.
	/// </summary>
	public void OnOnceMoreBtn()
	{
		if (m_ItemGachaIdx < 0)
		{
			return;
		}

		HidePetModel();
		GlobalUtill.GameObjectActive(m_Result, false);
		SendItemGacha(m_ItemGachaCount);
	}

	public void OnResultCloseBtn()
	{
		m_ItemGachaIdx = -1;
		m_ItemGachaCount = 0;

		HidePetModel();
		GlobalUtill.GameObjectActive(m_Result, false);
	}

	/// <summary>
	/// Restarts the summon effect, then a coroutine waits for it to finish before showing the drawn
	/// items.
	/// </summary>
	public void SummonResult(PacketDataDef.ITEM_INFO[] ItemInfo)
	{
		StopCoroutine("SummonResultEffTimer");

		SummonResultEff();
		StartCoroutine(SummonResultEffTimer(ItemInfo));
	}

	/// <summary>
	/// Stopping first makes Play start the animation from the beginning.
	/// </summary>
	void SummonResultEff()
	{
		if (m_PetResultEffAni.isPlaying)
		{
			m_PetResultEffAni.Stop();
		}

		GlobalUtill.GameObjectActive(m_PetResultEff, true);
		m_PetResultEffAni.Play();

		IGlobal.SoundAction.PlaySFX(9028u, false);
	}

	/// <summary>
	/// Polls once per frame until the animation stops playing.
	/// </summary>
	IEnumerator SummonResultEffTimer(PacketDataDef.ITEM_INFO[] ItemInfo)
	{
		while (true)
		{
			if (m_PetResultEffAni.isPlaying)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}

		GlobalUtill.GameObjectActive(m_PetResultEff, false);
		ShowSummonResult(ItemInfo);
	}

	/// <summary>
	/// Fills result icons with pet-type items up to the icon count, skipping unknown ids and
	/// non-pets. uiPos keeps the slot of the last pet found. With no pets nothing is shown. One pet
	/// shows its name, stats and model; more show the icon row.
	/// </summary>
	void ShowSummonResult(PacketDataDef.ITEM_INFO[] ItemInfo)
	{
		if (ItemInfo == null)
		{
			return;
		}

		int cnt = 0;
		ushort uiPos = 0;
		for (int i = 0; i < ItemInfo.Length; ++i)
		{
			if (cnt >= m_ResultIcon.Length)
			{
				break;
			}

			SItemDEF? Def = IGlobal.DataMgr.GetItemDef(ItemInfo[i].ItemId);
			if (Def.HasValue == false)
			{
				continue;
			}
			if (Def.Value.Type != (byte)EITEM_TYPE.ITEM_TYPE_PET)
			{
				continue;
			}

			m_ResultIcon[cnt].SetItem(Def, 0, true);
			uiPos = ItemInfo[i].Pos;

			++cnt;
		}

		if (cnt == 0)
		{
			return;
		}

		GlobalUtill.GameObjectActive(m_Result, true);

		if (cnt == 1)
		{
			// If that slot is empty, the method returns before the labels are switched and the
			// sound plays.
			CItem Item = Global.ItemMgr.FindItem(uiPos);
			if (Item == null)
			{
				return;
			}

			m_ResultNameLabel.text = IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId);
			m_ResultInfoLabel.text = SetPetStatus(Item);
			if (Item.ItemDef.Value.Value != 0)
			{
				Global.WindowMgr.WaitingWindow.Play(true, true, false);
				Global.ViewCharacter.CreatePetModel((ushort)Item.ItemDef.Value.Value, new Vector3(-150f, 0f, -150f), delegate
					{
						Global.WindowMgr.WaitingWindow.Stop();

						// The result may have closed during the load, so the model is shown only
						// while it is still open.
						if (m_Result.gameObject.activeSelf == true)
						{
							Global.ViewCharacter.ShowPetModel(NGUITools.FindCameraForLayer(gameObject.layer), m_SummonLeftTop.transform, m_SummonRightBottom.transform);
							Global.ViewCharacter.PetAni(ECommonAnimationID.Idle, WrapMode.Loop);
						}
						else
						{
							HidePetModel();
						}
					});
			}
			GlobalUtill.GameObjectActive(m_ResultNameLabel, true);
			GlobalUtill.GameObjectActive(m_ResultInfoLabel, true);
			GlobalUtill.GameObjectActive(m_ResultIcons, false);
		}
		else
		{
			HidePetModel();
			GlobalUtill.GameObjectActive(m_ResultNameLabel, false);
			GlobalUtill.GameObjectActive(m_ResultInfoLabel, false);
			GlobalUtill.GameObjectActive(m_ResultIcons, true);
		}

		IGlobal.SoundAction.PlaySFX(9026u, true);
	}

	/// <summary>
	/// Entries are sorted by Id and entry i fills price slot i. The single icon shows the price and
	/// the ten icon shows ten times it. Item and booty costs show owned/required; owning 15 at
	/// price 2 gives "15/2" and "15/20". A slot is hidden when it has no entry, its lookup fails or
	/// its price type is unknown.
	/// </summary>
	void SetSummonPrice(List<SItemGacha> ItemGachaList)
	{
		if (ItemGachaList == null)
		{
			return;
		}

		ItemGachaList.Sort(ItemGachaSort);

		for (int i = 0; i < m_SummonPrice.Length; ++i)
		{
			bool bActive = false;

			m_ItemGachaPriceIcon[i].Data = null;
			m_ItemGachaPriceIcon_10[i].Data = null;

			if (ItemGachaList.Count > i)
			{
				m_ItemGachaPriceIcon[i].Data = ItemGachaList[i];
				m_ItemGachaPriceIcon_10[i].Data = ItemGachaList[i];

				switch ((EPROPERTY_TYPE)ItemGachaList[i].PriceType)
				{
					case EPROPERTY_TYPE.ITEM:
						{
							SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(ItemGachaList[i].PriceId);
							if (itemDef != null)
							{
								bActive = true;

								m_ItemGachaPriceIcon[i].SetItem(itemDef, 0, true);
								m_ItemGachaPriceIcon[i].SetCountText(string.Format("{0:n0}/{1:n0}", Global.ItemMgr.GetItemCount_Inven(ItemGachaList[i].PriceId), ItemGachaList[i].Price));
								
								m_ItemGachaPriceIcon_10[i].SetItem(itemDef, 0, true);
								m_ItemGachaPriceIcon_10[i].SetCountText(string.Format("{0:n0}/{1:n0}", Global.ItemMgr.GetItemCount_Inven(ItemGachaList[i].PriceId), ItemGachaList[i].Price * 10));
							}
						}
						break;
					case EPROPERTY_TYPE.POINT:
						{
							SPointDEF? pointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)ItemGachaList[i].PriceId);
							if (pointDef != null)
							{
								bActive = true;

								m_ItemGachaPriceIcon[i].SetPoint(pointDef, (uint)ItemGachaList[i].Price);
								
								m_ItemGachaPriceIcon_10[i].SetPoint(pointDef, (uint)ItemGachaList[i].Price * 10);
							}
						}
						break;
					case EPROPERTY_TYPE.BOOTY:
						{
							SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(ItemGachaList[i].PriceId);
							if (bootyDef != null)
							{
								bActive = true;

								m_ItemGachaPriceIcon[i].SetBooty(bootyDef, 0);
								m_ItemGachaPriceIcon[i].SetCountText(string.Format("{0:n0}/{1:n0}", Global.BootyMgr.GetBootyCount(ItemGachaList[i].PriceId), ItemGachaList[i].Price));

								m_ItemGachaPriceIcon_10[i].SetBooty(bootyDef, 0);
								m_ItemGachaPriceIcon_10[i].SetCountText(string.Format("{0:n0}/{1:n0}", Global.BootyMgr.GetBootyCount(ItemGachaList[i].PriceId), ItemGachaList[i].Price * 10));
							}
						}
						break;
				}
			}

			GlobalUtill.GameObjectActive(m_SummonPrice[i], bActive);
		}
	}

	/// <summary>
	/// Orders gacha entries by ascending Id.
	/// </summary>
	int ItemGachaSort(SItemGacha D1, SItemGacha D2)
	{
		if (D1.Id > D2.Id)
		{
			return 1;
		}
		else if (D1.Id < D2.Id)
		{
			return -1;
		}

		return 0;
	}

	/// <summary>
	/// Stops if item requests are network-locked, or shows notice 1276 when the draw count exceeds
	/// the free pet slots. The entry comes from the price icon's Data set by SetSummonPrice. A
	/// confirmation dialog shows price times count, and the request is sent only on yes.
	/// </summary>
	void SendItemGacha(ushort Count)
	{
		if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true) return;

		if (Count > Global.ItemMgr.EmptySlotCount_Pet())
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1276u));
			return;
		}

		// The nullable cast gives null when the icon holds no SItemGacha, which ends the request.
		SItemGacha? ItemGacha = m_ItemGachaPriceIcon[m_ItemGachaIdx].Data as SItemGacha?;
		if (ItemGacha == null)
		{
			return;
		}

		switch ((EPROPERTY_TYPE)ItemGacha.Value.PriceType)
		{
			case EPROPERTY_TYPE.ITEM:
				{
					SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(ItemGacha.Value.PriceId);
					if (itemDef != null)
					{
						Global.WindowMgr.CreateMsgBoxPointByItem(null, IGlobal.DataMgr.GetInterFaceText(1272u),
							ItemGacha.Value.PriceId, ItemGacha.Value.Price * Count, null, delegate(bool bRtn)
							{
								if (bRtn)
								{
									Global.NetworkMgr.ReqGachaItem(ItemGacha.Value.Id, Count);
								}
							});
					}
				}
				break;
			case EPROPERTY_TYPE.POINT:
				{
					SPointDEF? pointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)ItemGacha.Value.PriceId);
					if (pointDef != null)
					{
						Global.WindowMgr.CreateMsgBoxPoint(null, IGlobal.DataMgr.GetInterFaceText(1272u), 
							(EPOINT_TYPE)ItemGacha.Value.PriceId, ItemGacha.Value.Price * Count, null, delegate(bool bRtn)
						{
							if (bRtn)
							{
								Global.NetworkMgr.ReqGachaItem(ItemGacha.Value.Id, Count);
							}
						});
					}
				}
				break;
			case EPROPERTY_TYPE.BOOTY:
				{
					SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(ItemGacha.Value.PriceId);
					if (bootyDef != null)
					{
						Global.WindowMgr.CreateMsgBoxPointByBooty(null, IGlobal.DataMgr.GetInterFaceText(1272u),
							ItemGacha.Value.PriceId, ItemGacha.Value.Price * Count, null, delegate(bool bRtn)
							{
								if (bRtn)
								{
									Global.NetworkMgr.ReqGachaItem(ItemGacha.Value.Id, Count);
								}
							});
					}
				}
				break;
		}
	}
}
