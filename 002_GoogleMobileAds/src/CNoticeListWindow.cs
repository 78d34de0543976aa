/*
 * Shows a notice panel anchored beside the chat window, with one alarm button per category and a
 * scrolling list of alarm messages. SetAlarm shows or hides the buttons. A category handler stores
 * the category and calls SetList, which fetches that category's alarms from Global.NoticeMgr,
 * wraps each message into width-limited lines with CutChatText, and fills the grid through
 * AddList. While the window is active, a coroutine calls Global.NoticeMgr.UpdateAlarmDelete once
 * per second. isOpenPopup keeps each AddDisplayPopup call paired with a single PopDisplayStack
 * call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using UnityEngine;

public class CNoticeListWindow : CWindow
{
	public UIWidget m_Notice;
	// 쪽지,파티,길드,커뮤니티,초대,시스템,귓말
	public UIButton[] m_AlarmBtn;

	public UIReuseGrid m_Grid;
	public GameObject m_List;
	public UnityEngine.Font m_CutFont;

	private ENoticeAlarmType m_Type = ENoticeAlarmType.ALL;
	/// <summary>
	/// Set when SetList registers this window through AddDisplayPopup, and cleared when that entry
	/// is popped, so the window is never pushed twice.
	/// </summary>
	private bool isOpenPopup = false;

	protected override void InitWindow()
	{
		SetNoticePos();

		// All buttons start hidden; SetAlarm reveals each one while its category has a nonzero
		// count.
		for (int i = 0; i < m_AlarmBtn.Length; i++)
		{
			m_AlarmBtn[i].gameObject.SetActive(false);
		}

		m_Grid.InitData(null);
		m_List.SetActive(false);
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		if(bActive)
		{
			m_List.SetActive(false);
			SetNoticePos();
			// Started by name so that the name-based StopCoroutine call on deactivation can stop
			// it.
			StartCoroutine("Co_Update");
		}
		else
		{
			// Pop the display-stack entry only if SetList pushed one.
			if (isOpenPopup)
			{
				isOpenPopup = false;
				Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.NoticeListWindow);
			}

			StopCoroutine("Co_Update");
		}
	}

	IEnumerator Co_Update()
	{
		// The wait object is created once and reused on every pass of the loop.
		WaitForSeconds Wait = new WaitForSeconds(1f);

		while (true)
		{
			Global.NoticeMgr.UpdateAlarmDelete();

			yield return Wait;
		}
	}

	public void SetNoticePos()
	{
		CChatWindow Win = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);

		// With no active chat window, the anchors keep whatever they were last set to.
		if (Win != null)
		{
			if (Win.WinType == ECAHTWIN_SIZE_TYPE.SMALL || Win.WinType == ECAHTWIN_SIZE_TYPE.AUTO_MIDDLE)
			{
				m_Notice.bottomAnchor.target = Win.m_SmallBackTween.transform;
				m_Notice.bottomAnchor.relative = m_Notice.topAnchor.relative;
				m_Notice.bottomAnchor.absolute = 2;

				// Small and auto-middle layouts hang the panel above the small chat background.
				// Relative 0 and 1 take the target's left and top edges, and the absolute offsets
				// keep the panel's own size. For a height of 40, bottom is 5 below the target's
				// top and top is 35 above it.
				m_Notice.leftAnchor.target = Win.m_SmallBackTween.transform;
				m_Notice.rightAnchor.target = Win.m_SmallBackTween.transform;
				m_Notice.topAnchor.target = Win.m_SmallBackTween.transform;
				m_Notice.bottomAnchor.target = Win.m_SmallBackTween.transform;
				m_Notice.leftAnchor.relative = 0;
				m_Notice.rightAnchor.relative = 0;
				m_Notice.bottomAnchor.relative = 1f;
				m_Notice.topAnchor.relative = 1f;
				m_Notice.leftAnchor.absolute = 0;
				m_Notice.rightAnchor.absolute = m_Notice.width;
				m_Notice.bottomAnchor.absolute = -5;
				m_Notice.topAnchor.absolute = -5 + m_Notice.height;
			}

			if (Win.WinType == ECAHTWIN_SIZE_TYPE.BIG)
			{
				// Big layout pins the panel near the big frame's bottom-right corner, 110 in from
				// the right edge and 55 up from the bottom.
				m_Notice.leftAnchor.target = Win.m_Big.transform;
				m_Notice.rightAnchor.target = Win.m_Big.transform;
				m_Notice.topAnchor.target = Win.m_Big.transform;
				m_Notice.bottomAnchor.target = Win.m_Big.transform;
				m_Notice.leftAnchor.relative = 1f;
				m_Notice.rightAnchor.relative = 1f;
				m_Notice.bottomAnchor.relative = 0;
				m_Notice.topAnchor.relative = 0;
				m_Notice.leftAnchor.absolute = (110 + m_Notice.width) * -1;
				m_Notice.rightAnchor.absolute = -110;
				m_Notice.bottomAnchor.absolute = 55;
				m_Notice.topAnchor.absolute = 55 + m_Notice.height;
			}

			// Reset and update the anchors so the new targets and offsets are applied right away.
			m_Notice.ResetAnchors();
			m_Notice.UpdateAnchors();
		}
	}

	public void SetAlarm(int IDX, int Count)
	{
		// Only whether Count is zero matters: zero hides the button and any other value shows it.
		if (m_AlarmBtn.Length <= IDX)
			return;

		if (Count == 0)
		{
			if (m_AlarmBtn[IDX].gameObject.activeSelf)
			{
				m_AlarmBtn[IDX].gameObject.SetActive(false);
			}

			return;
		}

		if (!m_AlarmBtn[IDX].gameObject.activeSelf)
		{
			m_AlarmBtn[IDX].gameObject.SetActive(true);
		}
	}
	
	private List<string> CutChatText(string str)
	{
		// 개행(\n) 문자 공백으로 변경
		str = str.Replace("\\n", " ");

		string repString = null;
		int iCount = 0;
		List<string> strList = new List<string>();

		while (!string.IsNullOrEmpty(str))
		{
			StringBuilder strdt = new StringBuilder();

			if (!string.IsNullOrEmpty(repString))
			{
				strdt.Append(repString);
				repString = null;
			}

			// The returned count is how many leading characters go on this line at width 280. Any
			// text returned in repString is prepended to the next line. The loop moves forward
			// only while this count is above zero.
			iCount = GlobalUtill.CutStringRevisebyWidth(str, 280, out repString, m_CutFont, 22);

			strdt.Append(str.Substring(0, iCount));

			strList.Add(strdt.ToString());

			str = str.Substring(iCount, str.Length - iCount);
		}

		return strList;
	}

	public void AddList(List<SNoticeAlarm> NoticeList)
	{
		m_Grid.ClearItem(false);

		if (NoticeList == null)
			return;

		// Messages are added in reverse of the manager's list order.
		for (int i = NoticeList.Count - 1; i >= 0; i--)
		{
			List<string> CutStr = CutChatText(NoticeList[i].m_NoticeMsg);

			for (int j = 0; j < CutStr.Count; j++)
			{
				CNoticeListData Data = new CNoticeListData();
				Data.m_NoticeAlarm = NoticeList[i];
				Data.m_NoticeMsg = CutStr[j];

				// Three chunks give Top, Center, Bottom. A single chunk is marked Top, and an
				// empty Bottom row is added after it, so each message ends with a Bottom row.
				if (j == 0)
					Data.m_MsgType = CNoticeListData.EType.Top;
				else if (CutStr.Count - 1 == j && CutStr.Count > 1)
					Data.m_MsgType = CNoticeListData.EType.Bottom;
				else
					Data.m_MsgType = CNoticeListData.EType.Center;

				m_Grid.AddItem(Data, false);

				if (CutStr.Count == 1 && CutStr.Count - 1 == j)
				{
					CNoticeListData EndData = new CNoticeListData();
					EndData.m_NoticeAlarm = NoticeList[i];
					EndData.m_NoticeMsg = string.Empty;
					EndData.m_MsgType = CNoticeListData.EType.Bottom;
					m_Grid.AddItem(EndData, false);
				}
			}
		}

		// Cell data is refreshed once, after all rows have been added.
		m_Grid.UpdateAllCellData();
	}

	private void SetList(ENoticeAlarmType Type)
	{
		List<SNoticeAlarm> NoticeList = Global.NoticeMgr.GetNoticeAlarm(Type);

		if (NoticeList != null)
		{
			// AddList still runs on an empty list, so the grid is cleared even while it is hidden.
			if (NoticeList.Count == 0)
				GlobalUtill.GameObjectActive(m_List, false);
			else
				GlobalUtill.GameObjectActive(m_List, true);

			AddList(NoticeList);

			if (!isOpenPopup)
			{
				isOpenPopup = true;
				Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.NoticeListWindow, this);
			}
		}
		else
		{
			GlobalUtill.GameObjectActive(m_List, false);
		}
	}

	public void UIReset()
	{
		// The list is reloaded only while it is visible.
		if (m_List.activeSelf)
			SetList(m_Type);
	}

	public void OnMail()
	{
		CGuideWindow Win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

		// Category switches are ignored while the guide is running; the same check opens each
		// handler below.
		if (Win != null && Win.IsGuide)
			return;

		m_Type = ENoticeAlarmType.MAIL;
		SetList(m_Type);
	}
	public void OnParty()
	{
		CGuideWindow Win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

		if (Win != null && Win.IsGuide)
			return;

		m_Type = ENoticeAlarmType.PARTY;
		SetList(m_Type);
	}
	public void OnGuild()
	{
		CGuideWindow Win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

		if (Win != null && Win.IsGuide)
			return;

		m_Type = ENoticeAlarmType.GUILD;
		SetList(m_Type);
	}
	public void OnCommunity()
	{
		CGuideWindow Win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

		if (Win != null && Win.IsGuide)
			return;

		m_Type = ENoticeAlarmType.COMMU;
		SetList(m_Type);
	}
	public void OnInvite()
	{
		CGuideWindow Win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

		if (Win != null && Win.IsGuide)
			return;

		m_Type = ENoticeAlarmType.INVITE;
		SetList(m_Type);
	}
	public void OnSystem()
	{
		CGuideWindow Win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

		if (Win != null && Win.IsGuide)
			return;

		m_Type = ENoticeAlarmType.SYSTEM;
		SetList(m_Type);
	}
	public void OnWhisper()
	{
		CGuideWindow Win = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

		if (Win != null && Win.IsGuide)
			return;

		m_Type = ENoticeAlarmType.WHISPER;
		SetList(m_Type);
	}

	public void OnListClose()
	{
		// The filter goes back to ALL and the list is reloaded before the display-stack entry is
		// popped.
		m_Type = ENoticeAlarmType.ALL;
		SetList(m_Type);

		if (isOpenPopup)
		{
			isOpenPopup = false;
			Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.NoticeListWindow);
		}
	}

	// Android BackKey Callback
	public override bool AndroidBackBtn()
	{
		// The flag is cleared without calling PopDisplayStack. The SetList call that follows then
		// registers the window again whenever the manager returns a list.
		if (isOpenPopup)
		{
			isOpenPopup = false;
		}

		m_Type = ENoticeAlarmType.ALL;
		SetList(m_Type);

		return true;
	}
}
