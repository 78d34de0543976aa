/*
 * Queues system notice popups by UI type and shows them one at a time, and only while the current
 * field ID is between 1000 and 1998. A popup is held back while any of several event, ad or NPC
 * windows is open, or while a notice box is already active. AddSystemNoticePopup ignores an entry
 * whose type and id are already queued, appends new ones, then always tries to show one.
 * ShowFirstPopup gives precedence to a pending event achievement, then rest experience, then a
 * cash-shop event, and only then falls back to the queue. CheckChallangeDungoenNotice builds a
 * level-keyed dungeon table once and queues notices for the hero's current level.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSystemNoticePopupManager
{
	public CSystemNoticePopupManager()
	{
	}

	public bool IsEventAchieveOpen
	{
		get { return m_bEventAchieveOpen; }
		set { m_bEventAchieveOpen = value; }
	}

	public void Init()
	{
		// Dropping the challenge table here makes the next CheckChallangeDungoenNotice rebuild it
		// from the current hero level.
		if (m_ChallengeIndunDic != null)
		{
			foreach (KeyValuePair<ushort, List<SIndunDEF>> key in m_ChallengeIndunDic)
			{
				key.Value.Clear();
			}
			m_ChallengeIndunDic.Clear();
		}

		m_ChallengeIndunDic = null;

		if (m_SystemNoticePopupDic == null)
			m_SystemNoticePopupDic = new Dictionary<ESYSTEMNOTICE_UI_TYPE, List<SSystemNoticePopup>>();

		foreach (KeyValuePair<ESYSTEMNOTICE_UI_TYPE, List<SSystemNoticePopup>> key in m_SystemNoticePopupDic)
		{
			key.Value.Clear();
		}

		m_SystemNoticePopupDic.Clear();
		m_bEventAchieveOpen = true;
    }

	/// <summary>
	/// Lists that exist but are empty do not count, so this is true only when at least one popup is
	/// actually queued.
	/// </summary>
	public bool IsShowSystemNoticePopup()
	{
		foreach (KeyValuePair<ESYSTEMNOTICE_UI_TYPE, List<SSystemNoticePopup>> key in m_SystemNoticePopupDic)
		{
			if (key.Value != null)
			{
				if (0 < key.Value.Count)
					return true;
			}
		}

		return false;
	}

	public void ShowFirstPopup()
	{
		// Only fields 1000 through 1998 qualify; for example, 999 and 1999 both return before
		// anything is shown.
		if (1999 <= Global.SceneMgr.CurrentFieldID)
			return;
		if (Global.SceneMgr.CurrentFieldID < 1000)
			return;

		// At most one branch runs per call, so a pending category-10 achievement (with
		// m_bEventAchieveOpen still true) hides rest experience, cash events and the notice queue
		// until a later call.
		if (Global.AchieveMgr.IsRecvStanbyProcessbyCategory(10,0) == true && m_bEventAchieveOpen == true)
		{
			PacketDataDef.SYN_ACHIEVE_INFO? AchieveInfo = Global.AchieveMgr.RecvStanbyProcessbyCategory(10,0);
			if(AchieveInfo.HasValue == true)
			{
				CEventAchieveWindow kAchieveWindow = Global.WindowMgr.GetDynamicWindow<CEventAchieveWindow>(EWINDOW_ID.EventAchieveWindow);

				if (null != kAchieveWindow)
				{
					if (kAchieveWindow.IsActive() == false)
						kAchieveWindow.SetActiveWindow(true);

					kAchieveWindow.SetAchieveData(AchieveInfo);
				}
			}
		}
		else if (Global.RestExpMgr.IsWillRecv() == true)
		{
			Global.RestExpMgr.ShowRestExpUI(ERESTEXP_UI_STATE.ERESTEXP_UI_TYPE_NORMAL, Global.RestExpMgr.GetRestExp(), Global.RestExpMgr.GetRestExpRate());
		}
		else if (Global.CashShopMgr.IsEvent() == true || Global.CashShopMgr.bPurchaseGuiding == true)
		{
			Global.CashShopMgr.CashEventOpen();
		}
		else
		{
			ShowSystemNoticePopup();
		}
	}

	private void ShowEventAchievePopup()
	{
		if (Global.AchieveMgr.IsRecvStanbyProcessbyCategory(10,0) == true && m_bEventAchieveOpen == true)
		{
			PacketDataDef.SYN_ACHIEVE_INFO? AchieveInfo = Global.AchieveMgr.RecvStanbyProcessbyCategory(10,0);
			if(AchieveInfo.HasValue == true)
			{
				CEventAchieveWindow kAchieveWindow = Global.WindowMgr.GetDynamicWindow<CEventAchieveWindow>(EWINDOW_ID.EventAchieveWindow);

				if (null != kAchieveWindow)
				{
					if (kAchieveWindow.IsActive() == false)
						kAchieveWindow.SetActiveWindow(true);

					kAchieveWindow.SetAchieveData(AchieveInfo);
				}
			}
		}
	}

	/// <summary>
	/// Unlike ShowFirstPopup, this opens the cash event whenever no rest experience is pending,
	/// without checking IsEvent or bPurchaseGuiding.
	/// </summary>
	private void ShowRestPopup()
	{
		if (Global.RestExpMgr.IsWillRecv() == true)
		{
			Global.RestExpMgr.ShowRestExpUI(ERESTEXP_UI_STATE.ERESTEXP_UI_TYPE_NORMAL, Global.RestExpMgr.GetRestExp(), Global.RestExpMgr.GetRestExpRate());
		}
		else
		{
			Global.CashShopMgr.CashEventOpen();
		}
	}

	public void ShowSystemNoticePopup()
	{
		if (1999 <= Global.SceneMgr.CurrentFieldID)
			return;
		if (Global.SceneMgr.CurrentFieldID < 1000)
			return;

		// Returning here leaves the queue untouched, so the popups appear on a later call once
		// these windows close.
		if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.EventAchieveWindow) == true ||
			Global.WindowMgr.IsActiveWindow(EWINDOW_ID.DYNAMIC_EVENT_OFFERWALL) == true ||
			Global.WindowMgr.IsActiveWindow(EWINDOW_ID.DYNAMIC_AD_POSTBOX) == true ||
			Global.WindowMgr.IsActiveWindow(EWINDOW_ID.NpcWindow) == true)
			return;

		CMsgSystemNoticeBox kMsgSystemNoticeBox = Global.WindowMgr.PopUp_Root.m_PopUpUI.GetComponentInChildren<CMsgSystemNoticeBox>();

		if (null != kMsgSystemNoticeBox && kMsgSystemNoticeBox.IsActive() == true)
			return;

		// The first non-empty list in dictionary order wins, and the break limits each call to one
		// popup. A QUEST head that the character options reject is discarded, and continue moves
		// on to the next type, so the rest of that list waits for a later call.
		foreach (KeyValuePair<ESYSTEMNOTICE_UI_TYPE, List<SSystemNoticePopup>> kPair in m_SystemNoticePopupDic)
		{
			if (kPair.Value != null)
			{
				if (0 < kPair.Value.Count)
				{
					if (kPair.Key == ESYSTEMNOTICE_UI_TYPE.QUEST)
					{
						if (Global.GameMgr.m_GameConfig.m_CharacterOption.IsQuestSystemPopupOpen((ushort)(kPair.Value[0].iTempValue), kPair.Value[0].iId) == false)
						{
							kPair.Value.Remove(kPair.Value[0]);
							continue;
						}
					}

					Global.WindowMgr.CreateMsgSystemNoticeBox(null, kPair.Value[0].szExpain, kPair.Value[0].eType, kPair.Value[0].iId, kPair.Value[0].iTempValue, kPair.Value[0].iAtlasId, kPair.Value[0].fCoolTime);
			
					if (kPair.Key == ESYSTEMNOTICE_UI_TYPE.QUEST)
					{
						// The shown quest popup is recorded in the character options, which are
						// saved straight away.
						Global.GameMgr.m_GameConfig.m_CharacterOption.SaveQuestSystemNoticePopup((ushort)kPair.Value[0].iTempValue, kPair.Value[0].iId);
						Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
					}

					kPair.Value.Remove(kPair.Value[0]);
					break;
				}
				else
				{
					kPair.Value.Clear();
				}
			}
		}
	}

	/// <summary>
	/// A duplicate is not queued again, but the show attempt still runs.
	/// </summary>
	public void AddSystemNoticePopup(string szExpain, ESYSTEMNOTICE_UI_TYPE eType, ushort iId, uint iAtlasId, uint iTempValue, float fCoolTime = 0.0f)
	{
		if (CheckSamePopup(eType, iId) == false)
		{
			if (m_SystemNoticePopupDic.ContainsKey(eType) == false)
				m_SystemNoticePopupDic.Add(eType, new List<SSystemNoticePopup>());

			SSystemNoticePopup kSystemNoticePopup = new SSystemNoticePopup();
			kSystemNoticePopup.szExpain = szExpain;
			kSystemNoticePopup.eType = eType;
			kSystemNoticePopup.iId = iId;
			kSystemNoticePopup.iAtlasId = iAtlasId;
			kSystemNoticePopup.iTempValue = iTempValue;
			kSystemNoticePopup.fCoolTime = fCoolTime;

			m_SystemNoticePopupDic[eType].Add(kSystemNoticePopup);
		}

		ShowSystemNoticePopup();
    }

	/// <summary>
	/// Duplicates are matched on iId within one type only, so the same id under two types is queued
	/// twice.
	/// </summary>
	private bool CheckSamePopup(ESYSTEMNOTICE_UI_TYPE eType, ushort iId)
	{
		if (m_SystemNoticePopupDic.ContainsKey(eType) == false)
			return false;

		for (int i = 0; i < m_SystemNoticePopupDic[eType].Count; i++)
		{
			if (m_SystemNoticePopupDic[eType][i].iId == iId)
				return true;
		}

		return false;
    }

	/// <summary>
	/// The table is built once per Init and keeps only dungeons whose LevMin is at or above the
	/// hero's level at that moment, keyed by LevMin. For example, at level 10 a dungeon with LevMin
	/// 12 goes under key 12, and it is announced when this runs with the hero at exactly 12.
	/// Dungeons below the build-time level are never announced.
	/// </summary>
	public void CheckChallangeDungoenNotice()
	{
		if (null == m_ChallengeIndunDic)
		{
			m_ChallengeIndunDic = new Dictionary<ushort, List<SIndunDEF>>();
			List<SIndunDEF> kIndunDEFList = new List<SIndunDEF>();
			kIndunDEFList.Clear();

			// Each call appends to the same list through ref, gathering all six dungeon kinds into
			// a single pool.
			IGlobal.DataMgr.GetIndunDef((ushort)IndunKind.NORMALDUNGEON, ref kIndunDEFList);
			IGlobal.DataMgr.GetIndunDef((ushort)IndunKind.EXP, ref kIndunDEFList);
			IGlobal.DataMgr.GetIndunDef((ushort)IndunKind.GOLD, ref kIndunDEFList);
			IGlobal.DataMgr.GetIndunDef((ushort)IndunKind.CHALLENGE, ref kIndunDEFList);
			IGlobal.DataMgr.GetIndunDef((ushort)IndunKind.SHADOWGARDEN, ref kIndunDEFList);
			IGlobal.DataMgr.GetIndunDef((ushort)IndunKind.DEVILSQUARE, ref kIndunDEFList);

			for (int i = 0; i < kIndunDEFList.Count; i++)
			{
				if (Global.HERO.ObjectInfo.m_Lev <= kIndunDEFList[i].LevMin)
				{
					if (m_ChallengeIndunDic.ContainsKey(kIndunDEFList[i].LevMin) == false)
						m_ChallengeIndunDic.Add(kIndunDEFList[i].LevMin, new List<SIndunDEF>());

					m_ChallengeIndunDic[kIndunDEFList[i].LevMin].Add(kIndunDEFList[i]);
				}
			}
		}

		if (m_ChallengeIndunDic.ContainsKey(Global.HERO.ObjectInfo.m_Lev) == true && null != m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev])
		{
			for (int i = 0; i < m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev].Count; i++)
			{
				SFieldDEF? kFieldDef = IGlobal.DataMgr.GetFieldDef(m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev][i].Id);

				// A dungeon with no field definition is skipped silently. Its notice text is the
				// field's name, and iTempValue is 0.
				if (kFieldDef != null)
					AddSystemNoticePopup(IGlobal.DataMgr.GetNameText(kFieldDef.Value.NameId), ESYSTEMNOTICE_UI_TYPE.CHALLENGEDUNGEON, m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev][i].Id, m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev][i].TextAtlasId, 0);	
			}

			// Removing the key makes each level announce its dungeons only once per Init.
			m_ChallengeIndunDic[Global.HERO.ObjectInfo.m_Lev].Clear();
			m_ChallengeIndunDic.Remove(Global.HERO.ObjectInfo.m_Lev);
		}
	}

	// Member Variable Declare
	Dictionary<ushort, List<SIndunDEF>> m_ChallengeIndunDic = null;
	/// <summary>
	/// Each list is used as a queue: entries are appended at the end and shown and removed from
	/// index 0.
	/// </summary>
	Dictionary<ESYSTEMNOTICE_UI_TYPE, List<SSystemNoticePopup>> m_SystemNoticePopupDic = new Dictionary<ESYSTEMNOTICE_UI_TYPE, List<SSystemNoticePopup>>();

	bool m_bEventAchieveOpen = true;
}
