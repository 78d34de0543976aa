/*
 * Lets the player assign owned astra items to quick slots grouped three to a tab, and keeps the
 * assignments in m_InfoList until the window closes. On activation it rebuilds the item grid,
 * copies the current slot contents from the slot manager into m_InfoList, and restores the tab
 * stored in the ASTRA_TEMP slot. Equipping takes two steps: TryEquipAstra records the chosen id
 * and shows the equip buttons, then EquipSlot writes that id into the clicked slot. Removal asks
 * for confirmation first. On deactivation every entry, including ASTRA_TEMP, is handed to the slot
 * manager and sent to the server in one request.
 */
using System.Collections.Generic;
using UnityEngine;

public class CAstraWindow : CWindow
{
	public UIReuseGrid m_Grid;

	public CButtonControl[] m_EquipBtns;
	public TweenAlpha[] m_EquipBtnBack;
	public TweenScale[] m_EquipArrow;
	
	public CButtonControl[] m_RemovalBtns;
	public UI2DSprite[] m_EquipSprite;

	public TweenColor m_HelpBtn;
	public GameObject m_HelpPanel;	

	public CAstraToolTip m_AstraToolTip;

	public TweenPosition[] m_AstraTween;

	/// <summary>
	/// Id picked in TryEquipAstra and used by EquipSlot. It is reset to 0 after every equip
	/// attempt, removal and Clear.
	/// </summary>
	private ushort m_SelectAtraId = 0;
	/// <summary>
	/// Local copy of every slot from ASTRA1 to ASTRA_TEMP inclusive, keyed by slot. The ASTRA_TEMP
	/// entry holds the current tab's first slot id rather than an item id.
	/// </summary>
	private Dictionary<EQUICK_SLOT, PacketDataDef.QUICKSLOT_INFO> m_InfoList;

	public CButtonControl[] m_TabBtn;

	private EAstraWindowTab m_Tab;
	
	private bool isPopupOpen = false;

	protected override void InitWindow()
	{
		m_Grid.InitData(null);
		m_HelpPanel.gameObject.SetActive(false);
	}

	public override void OnActive(bool bActive)
	{
		if(bActive)
		{			
			// After the advice has been seen, the help tween's end is pinned to its start so the
			// button stays still; on first use the tween plays to draw attention.
			if (false == Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_ASTRA))
			{
				m_HelpBtn.to = m_HelpBtn.from;
				m_HelpBtn.value = m_HelpBtn.from;
			}
			else
			{
				m_HelpBtn.ResetToBeginning();
				m_HelpBtn.PlayForward();
			}

			// LoadAstraQuick must run before SetTab, because SetTab and LoadSetSlot index
			// m_InfoList by slot.
			Clear();
			LoadAstraList();
			LoadAstraQuick();

			ushort tempId = Global.SlotMgr.GetAstra(EQUICK_SLOT.EQUICK_SLOT_ASTRA_TEMP);
			if (0 < tempId)
			{
				// Reverses the value SetTab stores: tab 2 stored ASTRA1 + 6, and (6) / 3 gives tab
				// 2. A stored 0 falls back to the first tab.
				m_Tab = (EAstraWindowTab)((tempId - (ushort)EQUICK_SLOT.EQUICK_SLOT_ASTRA1)/3);
			}
			else
			{
				m_Tab = EAstraWindowTab.EASTRA_WINDOWTAB_0;
			}

			SetTab(m_Tab);

			Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.eNOTICE_ALARM_MENU, ENoticeAlarmSubType.eNOTICE_ALARM_MENU_ASTRA1, true);
			Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.eNOTICE_ALARM_MENU, ENoticeAlarmSubType.eNOTICE_ALARM_MENU_ASTRA2, true);
		}
		else
		{
			// Closing the window is the only point where the local edits are committed.
			ReqRegisterAstraSlot();
		}
	}

	void ReqRegisterAstraSlot()
    {
		// Hands each slot to the slot manager, then sends the same entries as an array in one
		// network request.
		var dicEnum = m_InfoList.GetEnumerator();
		while(dicEnum.MoveNext())
        {
			Global.SlotMgr.AddQuitSlot(dicEnum.Current.Value);
		}

		PacketDataDef.QUICKSLOT_INFO[] infos = new PacketDataDef.QUICKSLOT_INFO[m_InfoList.Count];
		m_InfoList.Values.CopyTo(infos, 0);

		Global.NetworkMgr.ReqRegisterQuickSlotList(infos);
	}

	void Clear()
	{
		m_Grid.ClearItem();
		EquipSlotMove(false);

		m_SelectAtraId = 0;
	}

	/// <summary>
	/// Adds one grid entry per astra group. While walking each group's list from the end, the first
	/// entry backed by a booty with a positive amount is added and the walk stops. If index 0 has
	/// no booty object, the group's first definition is queued and added after every owned entry.
	/// </summary>
	void LoadAstraList()
	{
		Dictionary<ushort, List<SBootyDEF>> astraDefDic = null;
		IGlobal.DataMgr.GetBootyAstraDic(out astraDefDic);

		List<SBootyDEF?> unequipList = new List<SBootyDEF?>();
		if (null != astraDefDic)
		{
			var astraDefEnum = astraDefDic.GetEnumerator();
			while(astraDefEnum.MoveNext())
			{
				//그룹의 제일 높은 레벨 아스트라 1개만 넣어둔다.
				//제일 높은거 없으면 가장 낮은거 넣어두기.
				for(int i = astraDefEnum.Current.Value.Count - 1; 0 <= i; --i)
				{
					CBooty booty = Global.BootyMgr.GetBooty(astraDefEnum.Current.Value[i].Id);

					if (null == booty)
					{
						// Only index 0 is queued, so a group with no owned item adds one entry,
						// not one per definition.
						if (0 == i)
						{
							unequipList.Add(astraDefEnum.Current.Value[i]);
						}
						continue;
					}
						

					if (0 >= booty.GetAmount())
					{
						continue;
					}

					CAstradata astraData = new CAstradata();
					astraData.m_Win = this;
					astraData.m_BootyDef = astraDefEnum.Current.Value[i];
					m_Grid.AddItem(astraData);
					break;
				}		
			}

			for(int i = 0; i < unequipList.Count; ++i)
            {
				CAstradata astraData = new CAstradata();
				astraData.m_Win = this;
				astraData.m_BootyDef = unequipList[i];
				m_Grid.AddItem(astraData);
			}
		}

		m_Grid.UpdateAllCellData();			
	}

	void LoadAstraQuick()
	{
		// The dictionary is created once and then overwritten slot by slot on each activation, so
		// stale values from earlier sessions are replaced.
		if (null == m_InfoList)
		{
			m_InfoList = new Dictionary<EQUICK_SLOT, PacketDataDef.QUICKSLOT_INFO>();
		}

		for(ushort i = (ushort)EQUICK_SLOT.EQUICK_SLOT_ASTRA1; i <= (ushort)EQUICK_SLOT.EQUICK_SLOT_ASTRA_TEMP; ++i)
		{
			ushort objectId = Global.SlotMgr.GetAstra((EQUICK_SLOT)i);			

			PacketDataDef.QUICKSLOT_INFO info = new PacketDataDef.QUICKSLOT_INFO();
			info.SlotId = i;
			info.ObjectId = objectId;

			m_InfoList[(EQUICK_SLOT)i] = info;
		}
	}

	/// <summary>
	/// Binds the equip and removal buttons to consecutive slot ids starting at AstraStartId and
	/// hides them all. It then shows the removal button and icon only for slots whose stored object
	/// id resolves to a booty definition. A start id of 0 falls back to ASTRA1.
	/// </summary>
	void LoadSetSlot(ushort AstraStartId)
	{
		ushort maxcount = 3;

		if(AstraStartId <= 0)
        {
			AstraStartId = (ushort)EQUICK_SLOT.EQUICK_SLOT_ASTRA1;
        }

		for(int i = 0; i < m_EquipBtns.Length; ++i)
		{
			m_EquipBtns[i].m_TempData = (ushort)(AstraStartId + i);
			m_EquipBtns[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < m_RemovalBtns.Length; ++i)
		{
			m_RemovalBtns[i].m_TempData = (ushort)(AstraStartId + i);
			m_RemovalBtns[i].gameObject.SetActive(false);
		}

		for (int i = 0; i <= maxcount; ++i)
		{			
			// The post-increment moves to the next slot for the following pass, so pass i reads
			// slot AstraStartId + i.
			ushort objectid = m_InfoList[(EQUICK_SLOT)AstraStartId++].ObjectId;
			SBootyDEF? def = IGlobal.DataMgr.GetBootyDef(objectid);
			if (null == def)
            {
				continue;
            }

			if(m_RemovalBtns.Length > i)
			{
				m_RemovalBtns[i].gameObject.SetActive(true);
				m_RemovalBtns[i].m_Button.isEnabled = true;
			}

			if (m_EquipSprite.Length > i)
			{
				IGlobal.DataMgr.SetAtlasSprite2D((uint)def.Value.ModelId, m_EquipSprite[i]);
			}
		}

		EquipSlotMove(true);
	}

	public void OnHelpButtonClick()
	{
		// Any click stops the attention tween, and the first click also records that the advice
		// has been seen.
		m_HelpBtn.to = m_HelpBtn.from;
		m_HelpBtn.value = m_HelpBtn.from;

		if (Global.GameMgr.m_AdviceData.IsFirst(CAdviceData.EADVICE_NAME.EADVICE_NAME_ASTRA))
		{
			Global.GameMgr.m_AdviceData.FirstLock(CAdviceData.EADVICE_NAME.EADVICE_NAME_ASTRA);
		}

		if(m_HelpPanel.gameObject.activeSelf)
		{
			m_HelpPanel.gameObject.SetActive(false);
		}
		else
		{
			m_HelpPanel.gameObject.SetActive(true);
			Global.ItemMgr.HideToolTip();
		}
	}

	/// <summary>
	/// The slot id comes from m_TempData, which LoadSetSlot assigned. The array index comes from
	/// m_InspectorTempData. A selection that does not resolve to a definition is dropped silently,
	/// because m_SelectAtraId is cleared before the check.
	/// </summary>
	public void EquipSlot(CButtonControl BtnCtrl)
	{
		ushort SlotId = (ushort)BtnCtrl.m_TempData;
		int Idx = (int)BtnCtrl.m_InspectorTempData;
		if(null == BtnCtrl)
		{
			return;
		}
		if (m_EquipBtns.Length <= Idx)
		{
			return;
		}
		if(m_EquipSprite.Length <= Idx)
		{
			return;
		}

		SBootyDEF? def = IGlobal.DataMgr.GetBootyDef(m_SelectAtraId);
		m_SelectAtraId = 0;

		if(null == def)
		{
			return;
		}
		
		// Only the local entry changes; the server is told when the window deactivates.
		PacketDataDef.QUICKSLOT_INFO info = m_InfoList[(EQUICK_SLOT)SlotId];
		info.ObjectId = def.Value.Id;
		m_InfoList[(EQUICK_SLOT)SlotId] = info;

		m_RemovalBtns[Idx].gameObject.SetActive(true);
		m_RemovalBtns[Idx].m_Button.normalSprite2D = null;
		IGlobal.DataMgr.SetAtlasSprite2D((uint)def.Value.ModelId, m_EquipSprite[Idx]);

		RemovalBtnEnable(true);
		SetActiveEquipBtn(false);
		EquipSlotMove(true);
	}

	public void RemovalSlot(CButtonControl BtnCtrl)
	{
		ushort SlotId = (ushort)BtnCtrl.m_TempData;
		int Idx = (int)BtnCtrl.m_InspectorTempData;
		if (null == BtnCtrl)
		{
			return;
		}
		if (m_EquipBtns.Length <= Idx)
		{
			return;
		}
		if (m_EquipSprite.Length <= Idx)
		{
			return;
		}

		SBootyDEF? def =  IGlobal.DataMgr.GetBootyDef(m_InfoList[(EQUICK_SLOT)SlotId].ObjectId);

		if (null == def)
			return;

		string szRemovalText = string.Format(IGlobal.DataMgr.GetInterFaceText(936), IGlobal.DataMgr.GetNameText(def.Value.NameId));

		// The callback captures SlotId and Idx, so it clears the slot that was clicked even if the
		// tab changes before the dialog is answered.
		Global.WindowMgr.CreateMsgBox(szRemovalText, EMSG_BOX_STYLE.EMSG_STYLE_OK_CANCEL, this, (bool bResult) =>
		{
			if (bResult)
			{
				PacketDataDef.QUICKSLOT_INFO info = m_InfoList[(EQUICK_SLOT)SlotId];
				info.ObjectId = 0;
				m_InfoList[(EQUICK_SLOT)SlotId] = info;
				if (null != m_RemovalBtns[Idx] && null != m_RemovalBtns[Idx].gameObject)
				{
					m_RemovalBtns[Idx].gameObject.SetActive(false);
				}

				m_SelectAtraId = 0;

				RemovalBtnEnable(true);
				SetActiveEquipBtn(false);
				EquipSlotMove(true);
			}
		});
	}

	/// <summary>
	/// Cancels any pending equip selection state, shows the tooltip, and registers the tooltip
	/// popup once. isPopupOpen prevents a duplicate push, and ClosePopup pops it.
	/// </summary>
	public void SetAstraToolTip(SBootyDEF? BootyDef)
	{
		if (null != BootyDef && null != m_AstraToolTip)
		{
			SetActiveEquipBtn(false);
			RemovalBtnEnable(true);
			EquipSlotMove(true);
			m_AstraToolTip.show(BootyDef,this);

			if (!isPopupOpen)
			{
				isPopupOpen = true;
				Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.EWINDOW_ID_TOOLTIP_BOOTY, this);
			}
		}
	}
	public void ClosePopup()
	{
		if (isPopupOpen)
		{
			isPopupOpen = false;
			Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.EWINDOW_ID_TOOLTIP_BOOTY);
		}
	}

	/// <summary>
	/// Hides the tooltip and clears the popup flag without popping the display stack.
	/// </summary>
	public override bool AndroidBackBtn()
	{
		if (isPopupOpen)
		{
			isPopupOpen = false;
		}

		if(null != m_AstraToolTip)
			m_AstraToolTip.gameObject.SetActive(false);

		return true;
	}

	/// <summary>
	/// Starts the equip step: removal buttons are disabled, equip buttons appear with their
	/// highlight and arrow tweens restarted from the beginning, and the slot tweens stop.
	/// </summary>
	public void TryEquipAstra(ushort Id)
	{
		m_SelectAtraId = Id;
		
		RemovalBtnEnable(false);
		SetActiveEquipBtn(true);

		for(int i = 0; i < m_EquipBtnBack.Length; ++i)
        {
			m_EquipBtnBack[i].ResetToBeginning();
			m_EquipBtnBack[i].PlayForward();
		}

		for(int i = 0; i < m_EquipArrow.Length; ++i)
        {
			m_EquipArrow[i].ResetToBeginning();
			m_EquipArrow[i].PlayForward();
		}

		EquipSlotMove(false);
	}

	void SetActiveEquipBtn(bool bActive)
	{
		for(int i = 0; i < m_EquipBtns.Length; ++i)
		{
			m_EquipBtns[i].gameObject.SetActive(bActive);
		}
	}

	void RemovalBtnEnable(bool bEnable)
	{
		for(int i = 0; i < m_RemovalBtns.Length; ++i)
		{
			// Buttons for empty slots are inactive and are left untouched.
			if (m_RemovalBtns[i].gameObject.activeSelf)
			{
				m_RemovalBtns[i].m_Button.isEnabled = bEnable;
			}			
		}
	}

	/// <summary>
	/// With bMove true, a slot's tween runs only when its removal button is active, which means the
	/// slot holds an item; its delay is zeroed so it starts at once. Indexing m_RemovalBtns by the
	/// tween index requires that array to be at least as long as m_AstraTween.
	/// </summary>
	void EquipSlotMove(bool bMove)
	{
		if (bMove)
		{
			for (int i = 0; i < m_AstraTween.Length; ++i)
			{
				if (m_RemovalBtns[i].gameObject.activeSelf)
				{
					m_AstraTween[i].enabled = true;
					if (0 != m_AstraTween[i].delay)
					{
						m_AstraTween[i].delay = 0;
					}
				}
				else
				{
					m_AstraTween[i].enabled = false;
				}
			}
		}
		else
		{
			for (int i = 0; i < m_AstraTween.Length; ++i)
			{
				m_AstraTween[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// Returns false when Id already occupies one of the three slots of the current tab. Tab 1, for
	/// example, checks ASTRA1 + 3 through ASTRA1 + 5.
	/// </summary>
	public bool IsTryEquip(ushort Id)
	{
		ushort start = (ushort)((ushort)EQUICK_SLOT.EQUICK_SLOT_ASTRA1 + (int)m_Tab * 3);
		ushort end = (ushort)(start + 3); //그룹당 3개

		for(ushort i = start; i < end; ++i)
        {
			if(Id == m_InfoList[(EQUICK_SLOT)i].ObjectId)
			{
				return false;
			}
				
        }		

		return true;
	}

	public void SetTab(EAstraWindowTab Tab)
	{
		m_Tab = Tab;

		for(int i = 0;i < m_TabBtn.Length; ++i)
		{
			if(i == (int)m_Tab)
			{
				m_TabBtn[i].SetHighlight(true);
			}
			else
			{
				m_TabBtn[i].SetHighlight(false);
			}
		}

		ushort StartSlotId = (ushort)((ushort)EQUICK_SLOT.EQUICK_SLOT_ASTRA1 + (int)m_Tab * 3);
		LoadSetSlot(StartSlotId);

		// Stores the tab's first slot id in ASTRA_TEMP so that the next OnActive can restore the
		// tab.
		PacketDataDef.QUICKSLOT_INFO info = m_InfoList[EQUICK_SLOT.EQUICK_SLOT_ASTRA_TEMP];
		info.ObjectId = StartSlotId;
		m_InfoList[EQUICK_SLOT.EQUICK_SLOT_ASTRA_TEMP] = info;
	}

	public void OnTab0()
	{
		SetTab(EAstraWindowTab.EASTRA_WINDOWTAB_0);
	}

	public void OnTab1()
	{
		SetTab(EAstraWindowTab.EASTRA_WINDOWTAB_1);
	}

	public void OnTab2()
	{
		SetTab(EAstraWindowTab.EASTRA_WINDOWTAB_2);
	}

    /// <summary>
    /// Appends a click delegate for the guide to the help button and returns that button and its
    /// Background widget. Unknown steps are logged and both outputs are left null.
    /// </summary>
    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out GameObject go, out UIWidget widget)
    {
        widget = null;
        go = null;
        switch (step)
        {
            // 가이드 도움 말 버튼
            case EGUIDE_STEP.STEP_ASTRA_GUIDE_HELP:
                {
                    UIButton button = FindButton("WindowBack/Help/HelpBtn", out widget);
                    if (button != null)
                    {
                        EventDelegate e = new EventDelegate(target, FunctionName);
                        button.onClick.Add(e);
                        go = button.gameObject;
                    }
                }
                break;
            default:
                Debug.LogError("Astra Guide Out of Range..." + step.ToString());
                return;
        }
    }

    public void DisableGuide(EGUIDE_STEP curStep)
    {
        switch (curStep)
        {
            // 가이드 도움 말 버튼
            case EGUIDE_STEP.STEP_ASTRA_GUIDE_CLOSE:
                {
                    UIWidget widget;
                    UIButton button = FindButton("WindowBack/Help/HelpBtn", out widget);
                    if (button != null)
                    {
                        // Removes index 1 only, which relies on the guide delegate having been
                        // added after a single existing handler.
                        if (button.onClick.Count >= 2)
                        {
                            button.onClick.RemoveAt(1);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Resolves childName under this window to its UIButton and returns the UIWidget on that
    /// button's Background child. If either transform is missing, the method logs an error and
    /// returns null.
    /// </summary>
    private UIButton FindButton(string childName, out UIWidget widget)
    {
        widget = null;
        // UIBtton
        Transform tran = transform.Find(childName);
        if (tran == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }
        UIButton ret = tran.GetComponent<UIButton>();

        Transform back = ret.transform.Find("Background");
        if (back == null)
        {
            Debug.LogError("FindChild() == null");
            return null;
        }

        widget = back.GetComponent<UIWidget>();
        return ret;
    }
}
