/*
 * Shows a system notice popup whose title, text, icon and button depend on ESYSTEMNOTICE_UI_TYPE,
 * and can close itself after a countdown. CreateMsgSystemNoticeBox activates the window if needed,
 * stores the id, extra value and cool time, then calls SetImage, SetBtn and SetUITimer. Both OK
 * and the timer go through OnCloseMsgBox, which deactivates or destroys the window based on the
 * notice manager and then calls the manager's ShowSystemNoticePopup. For the achievement type, OK
 * also requests the reward.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CMsgSystemNoticeBox : CWindow
{
	// inspector
	public UIPanel				m_WindowPanel = null;

	public UISprite				m_SystemSkillIcon = null;
	public UI2DSprite			m_ChallangeDungeonIcon = null;

	public UILabel				m_TitleLabel = null;
	public UILabel				m_ExplainLabel = null;
	public UILabel				m_ButtonLabel = null;

	public GameObject			m_OKBtn = null;
	public GameObject			m_FullSizeOKBtn = null;

	ushort						m_iId;
	/// <summary>
	/// An extra value passed in by the creator; for POPUP_ACHIEVE it is sent, cast to ushort, as
	/// the first argument of the reward request.
	/// </summary>
	uint						m_iTempValue;

	float						m_fCoolTime;
	float						m_fCoolStartTime;

	ESYSTEMNOTICE_UI_TYPE		m_eUIType;

	/// <summary>
	/// Set once PopDisplayStack has run and never reset, so the display stack is popped at most
	/// once per instance.
	/// </summary>
	bool						m_bPopDisplayStack = false;

	// =======================================================
	// =======================================================
	protected override void InitWindow()
	{
	}

	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );

		if( true == bActive )
		{
			m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);
			Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgSystemNoticeBox, this);
		}
		else
		{
			Global.WindowMgr.DecPopupCount(this);
			PopDisplayStack();
		}
	}

	void PopDisplayStack()
	{
		if (!m_bPopDisplayStack)
		{
			Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MsgSystemNoticeBox);
			m_bPopDisplayStack = true;
		}
	}

	public override bool AndroidBackBtn()
	{
		Global.WindowMgr.DecPopupCount(this);
		NGUITools.Destroy(gameObject);
		return true;
	}

	// =======================================================
	// Action
	// =======================================================
	public void OnOKBtnClick()
	{
		// Only the listed types react; any other type leaves the box open.
		switch( m_eUIType )
		{
			case ESYSTEMNOTICE_UI_TYPE.POPUP_ACHIEVE:
				{
					// 업적 달성 보상 수령 요구
					if (Global.AchieveMgr.IsRecvStanbyProcess((int)EACHIEVE_RECV_STANBY_PROCESS.GIVEUP_TOGETHER) &&
						Global.NetworkMgr.IsNetLock(ENET_LOCK.ACHIEVE) == false)
					{
						// The reward is requested only when the achievement manager's standby
						// check passes and no ACHIEVE network lock is held, and the box closes
						// either way. Values of m_iTempValue above 65535 wrap; for example, 65537
						// becomes 1.
						Global.NetworkMgr.ReqRewardAchieve((ushort)m_iTempValue, m_iId);
					}

					OnCloseMsgBox();
				}
				break;
			case ESYSTEMNOTICE_UI_TYPE.POPUP_ARENA_RESULT:
			case ESYSTEMNOTICE_UI_TYPE.POPUP_CHALLENGE_RESULT:
			case ESYSTEMNOTICE_UI_TYPE.POPUP_SKILL_LOCK:
			case ESYSTEMNOTICE_UI_TYPE.POPUP_EVENT:
				OnCloseMsgBox();
				break;
		}
	}

	void OnCloseMsgBox()
	{
		// When the manager's IsShowSystemNoticePopup returns true, the object is only deactivated,
		// and CreateMsgSystemNoticeBox reactivates an inactive window; otherwise the object is
		// destroyed.
		if( Global.NoticePopupMgr.IsShowSystemNoticePopup() )
		{
			SetActiveWindow(false);
		}
		else
		{
			NGUITools.Destroy(gameObject);
		}

		Global.NoticePopupMgr.ShowSystemNoticePopup();
	}
	
	// =======================================================
	// Make
	// =======================================================
	public void CreateMsgSystemNoticeBox( string szExplain, ESYSTEMNOTICE_UI_TYPE eType, ushort iId, uint iTempValue, uint iAtlasId, float fCoolTime = 0f )
	{
		if( false == IsActive() )
			SetActiveWindow(true);

		m_eUIType = eType;
		m_iId = iId;
		m_iTempValue = iTempValue;
		m_fCoolTime = fCoolTime;

		// The title and text ids are offsets from 520 and 540 by the type's value; for example, a
		// type value of 3 reads texts 523 and 543, and szExplain fills the {0} slot of the text.
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)(520+(int)eType));
		m_ExplainLabel.text = string.Format( IGlobal.DataMgr.GetInterFaceText((uint)(540+(int)eType)), szExplain );

		SetImage(iAtlasId);
		SetBtn();
		SetUITimer();
	}

	void SetImage( uint iId )
	{
		switch( m_eUIType )
		{
			case ESYSTEMNOTICE_UI_TYPE.POPUP_ACHIEVE:
				if (m_ChallangeDungeonIcon.gameObject.activeSelf)
				{
					m_ChallangeDungeonIcon.gameObject.SetActive(false);
				}

				if (!m_SystemSkillIcon.gameObject.activeSelf)
				{
					m_SystemSkillIcon.gameObject.SetActive(true);
				}

				IGlobal.DataMgr.SetAtlasSprite(iId, m_SystemSkillIcon);

				break;
			case ESYSTEMNOTICE_UI_TYPE.POPUP_ARENA_RESULT:
			case ESYSTEMNOTICE_UI_TYPE.POPUP_SKILL_LOCK:
			case ESYSTEMNOTICE_UI_TYPE.POPUP_EVENT:
				if (m_ChallangeDungeonIcon.gameObject.activeSelf)
				{
					m_ChallangeDungeonIcon.gameObject.SetActive(false);
				}

				if (!m_SystemSkillIcon.gameObject.activeSelf)
				{
					m_SystemSkillIcon.gameObject.SetActive(true);
				}

				IGlobal.DataMgr.SetAtlasSprite(iId, m_SystemSkillIcon);
				break;
			case ESYSTEMNOTICE_UI_TYPE.POPUP_CHALLENGE_RESULT:
				if (m_SystemSkillIcon.gameObject.activeSelf)
				{
					m_SystemSkillIcon.gameObject.SetActive(false);
				}

				if (!m_ChallangeDungeonIcon.gameObject.activeSelf)
				{
					m_ChallangeDungeonIcon.gameObject.SetActive(true);
				}

				// The 2D sprite arrives through a callback, and the widget is resized to the
				// texture's width and height only when the sprite is not null.
				IGlobal.DataMgr.SetAtlasSprite2D(iId, (Id, Obj) =>
				{
					if (Obj != null)
					{
						m_ChallangeDungeonIcon.sprite2D = Obj;
						m_ChallangeDungeonIcon.height = (int)Obj.texture.height;
						m_ChallangeDungeonIcon.width = (int)Obj.texture.width;
					}
				});
				break;
		}
	}
	

	void SetBtn()
	{
		switch( m_eUIType )
		{
			case ESYSTEMNOTICE_UI_TYPE.POPUP_ACHIEVE:
				if( false == m_OKBtn.activeSelf )
					m_OKBtn.SetActive(true);
				if( true == m_FullSizeOKBtn.activeSelf )
					m_FullSizeOKBtn.SetActive(false);

				m_ButtonLabel.text = IGlobal.DataMgr.GetInterFaceText(8002);
				break;
			case ESYSTEMNOTICE_UI_TYPE.POPUP_ARENA_RESULT:
			case ESYSTEMNOTICE_UI_TYPE.POPUP_CHALLENGE_RESULT:
			case ESYSTEMNOTICE_UI_TYPE.POPUP_SKILL_LOCK:
				if( false == m_OKBtn.activeSelf )
					m_OKBtn.SetActive(true);
				if( true == m_FullSizeOKBtn.activeSelf )
					m_FullSizeOKBtn.SetActive(false);

				m_ButtonLabel.text = IGlobal.DataMgr.GetInterFaceText(105);
				break;
			// POPUP_EVENT swaps in the full-size button and leaves m_ButtonLabel as it was.
			case ESYSTEMNOTICE_UI_TYPE.POPUP_EVENT:
				{
					if( true == m_OKBtn.activeSelf )
						m_OKBtn.SetActive(false);
					if( false == m_FullSizeOKBtn.activeSelf )
						m_FullSizeOKBtn.SetActive(true);
				}

				break;
		}
	}

	void SetUITimer()
	{
		// A countdown from an earlier call is stopped before a new one starts; a cool time of 0 or
		// less leaves no countdown running.
		StopCoroutine("Coroutine_Time");

		if( 0.0f < m_fCoolTime )
		{
			StartCoroutine("Coroutine_Time");
		}
	}

	IEnumerator Coroutine_Time()
	{
		m_fCoolStartTime = Time.time;
		WaitForSeconds Wait = new WaitForSeconds(1.0f);
		while( true ) 
		{
			// Remaining time is checked about once a second, so closing can come up to a second
			// after the cool time ends; for example, 2.5 seconds gives checks at 2.5, 1.5 and 0.5
			// remaining, and the box closes at the fourth check, near 3 seconds.
			float fCoolTime = m_fCoolTime - ( Time.time - m_fCoolStartTime );

			if( fCoolTime <= 0.0f )
			{
				OnCloseMsgBox();

				yield break;
			}

			yield return Wait;
		}
	}
}
