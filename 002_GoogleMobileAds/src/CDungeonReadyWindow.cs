/*
 * Runs the ready check shown before a matched dungeon starts. It shows the dungeon name, a party
 * or solo title, a ready count and a countdown, and sends ready or cancel requests to the network
 * manager. Callers fill it through SetShowInfo, SetReadyMaxCount, SetReadyUpdateCount and
 * SetCloseTime. The countdown coroutine and OnActive share m_CloseTime. When it runs out, the
 * window resets and destroys itself, as cancel and the back button also do.
 */
using System.Collections;
using UnityEngine;

public class CDungeonReadyWindow : CWindow
{
	public UILabel			m_TitleLabel;
	public UILabel			m_IndunNameLabel;
	public UILabel			m_InfoLabel;
	public UILabel			m_TimeLabel;

	public CButtonControl	m_ReadyButton;
	public CButtonControl	m_CancelButton;

	[HideInInspector]	public float				m_CloseTime = 0f;

	/// <summary>
	/// Set by SetReadyMaxCount and reused by every SetReadyUpdateCount, so it stays 0 until that
	/// call.
	/// </summary>
	private ushort		m_MaxCount;

	public CDungeonReadyWindow()
	{
	}

	//------------------------------------------------------------------------------------
	override protected void		InitWindow()
	{
	}

	public override bool AndroidBackBtn()
	{
		Global.NetworkMgr.ReqCancelMatchingIndun();
		Reset();
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonReadyWindow);

		return true;
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		if (bActive == false)
			Reset();
		else
		{
			if (m_CloseTime > 0)
			{
				// Stopping first keeps two countdowns from both subtracting from m_CloseTime.
				StopCoroutine("Coroutine_Time");
				StartCoroutine("Coroutine_Time");
			}

			Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.DungeonReadyWindow, this);
		}
	}

	void Reset()
	{
		// If CRevivalWindow reports itself open but no active instance exists, it is fetched again
		// through GetDynamicWindow.
		if (CRevivalWindow.IsOpen() == true)
		{
			var revivalWindow = Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
			if (revivalWindow == null || !revivalWindow.IsActive())
			{
				Global.WindowMgr.GetDynamicWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);
			}
		}		
	}

	public void	SetShowInfo(byte bParty, uint iNameId)
	{
		m_IndunNameLabel.text = IGlobal.DataMgr.GetNameText(iNameId);

		// The ready-count label is shown only for a party.
		if (bParty > 0)
		{
			m_TitleLabel.text	= IGlobal.DataMgr.GetInterFaceText(161u);
			m_InfoLabel.gameObject.SetActive(true);
		}
		else
		{
			m_TitleLabel.text	= IGlobal.DataMgr.GetInterFaceText(270u);
			m_InfoLabel.gameObject.SetActive(false);
		}
		
		m_ReadyButton.SetEnabled(true, true);
		m_CancelButton.SetEnabled(true, true);
	}

	public void		SetReadyMaxCount(ushort MaxCount)
	{
		m_MaxCount = MaxCount;

		m_InfoLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(162u), 0, m_MaxCount);
	}

	public void		SetReadyUpdateCount(ushort ReadyUserNum)
	{
		m_InfoLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(162u), ReadyUserNum, m_MaxCount);
	}

	public void		SetCloseTime(float CloseTime)
	{
		m_CloseTime = CloseTime;

		StopCoroutine("Coroutine_Time");
		StartCoroutine("Coroutine_Time");
	}

	// Coroutine__Time
	// =============================================================================================
	IEnumerator	Coroutine_Time()
	{
		var Wait = new WaitForSeconds(0.5f);

		while (m_CloseTime > 0)
		{
			// Each half-second step subtracts 0.5, so 3 shows 2.5, 2, 1.5 and 1, then hides 0.5
			// and stops after 3 seconds.
			m_CloseTime -= 0.5f;

			if (m_CloseTime >= 1.0f)
				m_TimeLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(163u), m_CloseTime);

			yield return Wait;
		}

		Reset();
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonReadyWindow);
	}

	public void		OnBtnReady()
	{
		Global.NetworkMgr.ReqReadyMatchingIndun();
		// Both buttons are disabled so ready is sent only once, and cancel can't follow it.
		m_ReadyButton.SetEnabled(false, true);
		m_CancelButton.SetEnabled(false, true);

		Global.WindowMgr.PopDisplayStack(false);
	}

	public void		OnCancel()
	{
		Global.NetworkMgr.ReqCancelMatchingIndun();
		Reset();
		Global.WindowMgr.PopDisplayStack(false);
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonReadyWindow);
	}
}
