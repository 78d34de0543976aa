/*
 * Drives a tabbed guild window. On activation it chooses between a no-guild layout (create,
 * ranking, search) and a member layout, giving each of up to seven toggle tabs a function in
 * m_BtnFunc and a label from interface text. Tab handlers pass the selected index to
 * SetChildWindow, which hides every child panel and then shows the one mapped to that tab; the
 * shop tab instead locks the guild network channel and requests the shop list. If guild info is
 * not loaded yet, activation only sends a request and builds no layout, so SetGuildWin must be
 * called afterwards.
 */
using System.Collections.Generic;

using UnityEngine;

public class CGuildWindow : CWindow
{
	public UIToggle[]					m_Toggle			= null;
	public UILabel[]					m_ToggleLabel		= null;

	public CButtonControl				m_LeaveBtns			= null;

	public CCreateGuildWindow			CreateWin			= null;
	public CGuildRankWindow				RankWin				= null;
	public CGuildFindWindow				FindWin				= null;
	public CMyGuildInfoWindow			MyInfoWin			= null;
	public CGuildManagementWindow		MangeWin			= null;
	public CGuildEventWindow			EventWin			= null;
	public CGuildHistoryWindow			HistoryWin			= null;
	public CGuildSkillWindow			GuildSKilllWin		= null;

	public GameObject					m_WaitListNewSprite	= null;

	/// <summary>
	/// Maps each tab index to the function it opens; its seven entries match the seven toggles the
	/// layout code indexes, and SetChildWindow bounds-checks against this length rather than
	/// m_Toggle.
	/// </summary>
	EGUILDBTN_FUNC[] m_BtnFunc = new EGUILDBTN_FUNC[7];

	protected override void InitWindow()
	{
    }

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		if (bActive == true)
		{
			// A guild id of 0 is treated as having no guild, which needs no server data to lay
			// out.
			if (0 == Global.GuildMgr.GuildId)
			{
				SetNoneGuildUI();
			}
			else
			{
				// Only a request is sent here, with the tabs left cleared; the member layout is
				// built by a later SetGuildWin call.
				if (false == Global.GuildMgr.GuildInfo.HasValue)
					Global.NetworkMgr.ReqGuildInfo(0, 0);
				else
					SetGuildWin();
			}
		}
		else
			Clear();
	}

	private void Clear()
	{
		ClearToggle();
		ClearChild();

		// Resetting every entry to NONE means a tab clicked before the next layout opens nothing,
		// because NONE has no case in SetChildWindow's switch.
		for (int i = 0; i < m_BtnFunc.Length; ++i)
			m_BtnFunc[i] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_NONE;
	}

	private void ClearChild()
	{
		CreateWin.Clear();
		RankWin.Clear();
		FindWin.Clear();
		MyInfoWin.Clear();
		MangeWin.Clear();
		EventWin.Clear();
		HistoryWin.Clear();
		GuildSKilllWin.Clear();

		// Each child is cleared first and then hidden, so no panel stays visible with old data.
		CreateWin.SetActiveWindow(false);
		RankWin.SetActiveWindow(false);
		FindWin.SetActiveWindow(false);
		MyInfoWin.SetActiveWindow(false);
		MangeWin.SetActiveWindow(false);
		EventWin.SetActiveWindow(false);
		HistoryWin.SetActiveWindow(false);
		GuildSKilllWin.SetActiveWindow(false);
	}

	private void ClearToggle()
	{
		for (int i = 0; i < m_Toggle.Length; ++i)
			m_Toggle[i].Set(false, true);
	}

	public void SetToggle(int idx)
	{
		for (int i = 0; i < m_Toggle.Length; ++i)
			m_Toggle[i].Set(false, true);

		// idx is not range-checked, so it must be a valid index into m_Toggle.
		m_Toggle[idx].Set(true, true);
	}

	public void SetGuildWin()
	{
		// Re-enables all seven toggles first, because the no-guild layout hides tabs 3 to 6 and
		// the position-5 layout hides tab 6; SetGuildUI relies on this and does not re-enable
		// them.
		for (int i = 0; i < m_Toggle.Length; ++i)
			m_Toggle[i].gameObject.SetActive(true);

		ClearToggle();
		ClearChild();

		// Refreshes the hero menu's guild point display, but only if that window exists and is
		// active.
		CHeroMenuWindow heroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		if(null!=heroMenu && heroMenu.IsActive())
		{
			heroMenu.UpdatePoint(EPOINT_TYPE.GUILD);
		}

		if (0 == Global.GuildMgr.GuildId)
		{
			SetNoneGuildUI();
		}
		else
		{
			SetGuildUI();
		}
	}

	private void SetNoneGuildUI()
	{
		m_BtnFunc[0] = EGUILDBTN_FUNC.CREATE_GUILD;
		m_BtnFunc[1] = EGUILDBTN_FUNC.RANKING;
		m_BtnFunc[2] = EGUILDBTN_FUNC.GUILD_SERACH;
		m_BtnFunc[3] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_NONE;
		m_BtnFunc[4] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_NONE;
		m_BtnFunc[5] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_NONE;
		m_BtnFunc[6] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_NONE;

		//길드 생성
		m_ToggleLabel[0].text = IGlobal.DataMgr.GetInterFaceText((uint)4007);
		//길드 순위
		m_ToggleLabel[1].text = IGlobal.DataMgr.GetInterFaceText((uint)4013);
		//길드 찾기
		m_ToggleLabel[2].text = IGlobal.DataMgr.GetInterFaceText((uint)4047);

		// Tabs 3 to 6 are hidden; SetChildWindow also ignores inactive toggles, so they cannot
		// open a panel.
		m_Toggle[3].gameObject.SetActive(false);
		m_Toggle[4].gameObject.SetActive(false);
		m_Toggle[5].gameObject.SetActive(false);
		m_Toggle[6].gameObject.SetActive(false);

		m_LeaveBtns.gameObject.SetActive(false);

		// Tab 0 is selected and CreateWin shown directly, matching m_BtnFunc[0] = CREATE_GUILD.
		m_Toggle[0].value = true;
		CreateWin.SetActiveWindow(true);
	}

	private void SetGuildUI()
	{
		ClearToggle();

		// Tab 0 maps to INFORMATION in both branches below, so MyInfoWin is shown to match it.
		m_Toggle[0].value = true;
		MyInfoWin.SetActiveWindow(true);

		// Position 5 gets six tabs with no management entry, so tab 6 is hidden; every other
		// position also gets the management tab.
		if(Global.GuildMgr.MyPosition==5)
		{
			//내 연합 
			m_BtnFunc[0] = EGUILDBTN_FUNC.INFORMATION;
			//연합 이벤트 
			m_BtnFunc[1] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_EVENT;
			//길드 스킬
			m_BtnFunc[2] = EGUILDBTN_FUNC.GUILD_SKILL;

			//상점
			m_BtnFunc[3] = EGUILDBTN_FUNC.GUILD_SHOP_REAL;
			//연합 기록
			m_BtnFunc[4] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_HISTORY;
			//연합 순위
			m_BtnFunc[5] = EGUILDBTN_FUNC.RANKING;
			m_BtnFunc[6] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_NONE;

			//내 연합 
			m_ToggleLabel[0].text = IGlobal.DataMgr.GetInterFaceText((uint)4000);
			//연합 이벤트 
			m_ToggleLabel[1].text = IGlobal.DataMgr.GetInterFaceText((uint)920);
			//연합 스킬 
			m_ToggleLabel[2].text = IGlobal.DataMgr.GetInterFaceText((uint)4056);

			//연합 상점 
			m_ToggleLabel[3].text = IGlobal.DataMgr.GetInterFaceText((uint)941);
			//연합 기록 
			m_ToggleLabel[4].text = IGlobal.DataMgr.GetInterFaceText((uint)4002);
			//연합 순위 
			m_ToggleLabel[5].text = IGlobal.DataMgr.GetInterFaceText((uint)4055);

			m_Toggle[6].gameObject.SetActive(false);
		}
		else
		{
			//내 연합 
			m_BtnFunc[0] = EGUILDBTN_FUNC.INFORMATION;
			//연합 이벤트 
			m_BtnFunc[1] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_EVENT;
			//길드 스킬
			m_BtnFunc[2] = EGUILDBTN_FUNC.GUILD_SKILL;

			//상점
			m_BtnFunc[3] = EGUILDBTN_FUNC.GUILD_SHOP_REAL;
			//연합 기록
			m_BtnFunc[4] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_HISTORY;
			//연합 순위
			m_BtnFunc[5] = EGUILDBTN_FUNC.RANKING;
			//연합 관리
			m_BtnFunc[6] = EGUILDBTN_FUNC.EGUILDBTN_FUNC_MANAGEMENT;

			//내 연합 
			m_ToggleLabel[0].text = IGlobal.DataMgr.GetInterFaceText((uint)4000);
			//연합 이벤트 
			m_ToggleLabel[1].text = IGlobal.DataMgr.GetInterFaceText((uint)920);
			//연합 스킬 
			m_ToggleLabel[2].text = IGlobal.DataMgr.GetInterFaceText((uint)4056);

			//연합 상점 
			m_ToggleLabel[3].text = IGlobal.DataMgr.GetInterFaceText((uint)941);
			//연합 기록 
			m_ToggleLabel[4].text = IGlobal.DataMgr.GetInterFaceText((uint)4002);
			//연합 순위 
			m_ToggleLabel[5].text = IGlobal.DataMgr.GetInterFaceText((uint)4055);
			//연합 관리 
			m_ToggleLabel[6].text = IGlobal.DataMgr.GetInterFaceText((uint)4050);
		}

		// Position 1 gets text 4019 and all others 4020, matching BtnClickLeave, where position 1
		// deletes the guild and others quit it.
		if(1==Global.GuildMgr.MyPosition)
			m_LeaveBtns.SetText((uint)4019);
		else
			m_LeaveBtns.SetText((uint)4020);

		m_LeaveBtns.gameObject.SetActive(true);
	}

	public void Tab00()
	{
		// UIToggle.current is the toggle raising this callback; with none there is nothing to act
		// on.
		if (null == UIToggle.current)
			return;

		// Returning on a false value skips the notice for a tab being turned off, so only the
		// newly selected tab switches panels.
		if (false == UIToggle.current.value)
			return;

		// While the waiting window is active, such as during a pending shop request, tab changes
		// open no panel.
		if (false == Global.WindowMgr.WaitingWindow.IsActive())
			SetChildWindow(0);
	}

	public void Tab01()
	{
		if (null == UIToggle.current)
			return;

		if (false == UIToggle.current.value)
			return;

		if (false == Global.WindowMgr.WaitingWindow.IsActive())
			SetChildWindow(1);
	}

	public void Tab02()
	{
		if (null == UIToggle.current)
			return;

		if (false == UIToggle.current.value)
			return;

		if (false == Global.WindowMgr.WaitingWindow.IsActive())
			SetChildWindow(2);
	}

	public void Tab03()
	{
		if (null == UIToggle.current)
			return;

		if (false == UIToggle.current.value)
			return;

		if (false == Global.WindowMgr.WaitingWindow.IsActive())
			SetChildWindow(3);
	}

	public void Tab04()
	{
		if (null == UIToggle.current)
			return;
		
		if (false == UIToggle.current.value)
			return;

		if (false == Global.WindowMgr.WaitingWindow.IsActive())
			SetChildWindow(4);
	}

	public void Tab05()
	{
		if (null == UIToggle.current)
			return;

		if (false == UIToggle.current.value)
			return;

		// The new-entry marker is cleared as soon as tab 5 is selected, even if the waiting window
		// then blocks the panel switch.
		m_WaitListNewSprite.SetActive(false);

		if (false == Global.WindowMgr.WaitingWindow.IsActive())
			SetChildWindow(5);
	}

	public void Tab06()
	{
		if (null == UIToggle.current)
			return;

		if (false == UIToggle.current.value)
			return;

		if (false == Global.WindowMgr.WaitingWindow.IsActive())
			SetChildWindow(6);
	}

	public void SetWaitNewSprite(bool bCheck)
	{
		m_WaitListNewSprite.SetActive(bCheck);
	}

	public void BtnClickLeave()
	{
        // Deleting or quitting the guild does nothing while a guild war is running.
        if (Global.InDungeonMgr.GuildWar.IsGuildWar)
            return;

		if (1 == Global.GuildMgr.MyPosition)
		{
			// Position 1 deletes the guild instead of quitting. After confirmation it cancels
			// matching for every guild-war dungeon definition before sending the delete request.
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((uint)4102), EMSG_BOX_STYLE.OK_CANCEL, this,
				(bool bResult) =>
				{
                    if (bResult)
                    {
                        Dictionary<ushort, SIndunDEF> indunList = IGlobal.DataMgr.GetIndunDef();
                        Dictionary<ushort, SIndunDEF>.Enumerator iter = indunList.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            SIndunDEF? cur = iter.Current.Value;
                            if (cur != null)
                            {                                 
                                if (cur.Value.Type == (byte)EINDUN_TYPE.EINDUN_TYPE_GUILDWAR)
                                {
                                    Global.NetworkMgr.ReqCancelGuildWarEventMatching(cur.Value.Id);                                    
                                }
                            }
                        }
						Global.NetworkMgr.ReqDeleteGuild();
                    }
				}
			);
		}
		else
		{
			//GUILD_LEAVE
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText((uint)4101), EMSG_BOX_STYLE.OK_CANCEL, this,
				(bool bResult) =>
				{
					// The quit request is sent only when the player confirms the message box.
					if (true == bResult)
						Global.NetworkMgr.ReqQuitGuild();
				}
			);
		}

        
	}

	private void SetChildWindow(int BtnNum)
	{
		if (BtnNum >= m_BtnFunc.Length)
			return;

		// Hidden tabs, such as 3 to 6 in the no-guild layout, are ignored even if their callback
		// fires.
		if (false == m_Toggle[BtnNum].gameObject.activeSelf)
			return;

		// Every active child panel is hidden first, so at most one panel from the switch below is
		// visible.
		if (true == CreateWin.IsActive())
			CreateWin.SetActiveWindow(false);

		if (true == RankWin.IsActive())
			RankWin.SetActiveWindow(false);

		if (true == FindWin.IsActive())
			FindWin.SetActiveWindow(false);

		if (true == MyInfoWin.IsActive())
			MyInfoWin.SetActiveWindow(false);

		if (true == MangeWin.IsActive())
			MangeWin.SetActiveWindow(false);

		if (true == EventWin.IsActive())
			EventWin.SetActiveWindow(false);

		if (true == HistoryWin.IsActive())
			HistoryWin.SetActiveWindow(false);

		if (true == GuildSKilllWin.IsActive())
			GuildSKilllWin.SetActiveWindow(false);

		// NONE, EGUILDBTN_FUNC_GUILDSHOP and REQUEST_LIST leave all panels hidden.
		switch (m_BtnFunc[BtnNum])
		{
		case EGUILDBTN_FUNC.CREATE_GUILD:	CreateWin.SetActiveWindow(true);		break;
		case EGUILDBTN_FUNC.RANKING:		RankWin.SetActiveWindow(true);			break;
		case EGUILDBTN_FUNC.GUILD_SERACH:	FindWin.SetActiveWindow(true);			break;
		case EGUILDBTN_FUNC.EGUILDBTN_FUNC_GUILDSHOP:		break;
		case EGUILDBTN_FUNC.INFORMATION:	MyInfoWin.SetActiveWindow(true);		break;
		case EGUILDBTN_FUNC.EGUILDBTN_FUNC_MANAGEMENT:		MangeWin.SetActiveWindow(true);			break;
		case EGUILDBTN_FUNC.EGUILDBTN_FUNC_EVENT:			EventWin.SetActiveWindow(true);			break;
		case EGUILDBTN_FUNC.EGUILDBTN_FUNC_HISTORY:		HistoryWin.SetActiveWindow(true);		break;
		case EGUILDBTN_FUNC.GUILD_SKILL:	GuildSKilllWin.SetActiveWindow(true);	break;
		case EGUILDBTN_FUNC.REQUEST_LIST:	break;
		case EGUILDBTN_FUNC.GUILD_SHOP_REAL:
			// The shop list is requested only when the guild net lock is not already held. The
			// waiting window is shown and the lock taken before the request, which keeps repeat
			// clicks from sending more requests and blocks tab changes while it is pending.
			if (Global.NetworkMgr.IsNetLock(ENET_LOCK.GUILD) == false)
			{
				Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
				Global.NetworkMgr.NetLock(ENET_LOCK.GUILD);
				Global.NetworkMgr.ReqGuildShopItemList();
			}
			break;
		}
	}
}
