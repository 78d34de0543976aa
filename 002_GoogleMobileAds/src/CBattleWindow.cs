/*
 * Drives the battle dungeon overlay: the start banner, a countdown panel that can slide in and
 * out, revive and member-count labels, and the victory or defeat result. ShowState starts a
 * per-frame coroutine that writes the remaining time until the end time passes. HideState stops
 * it. OnExitDungeon hides the overlay and then tears down the dungeon state and logs out of the
 * instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class CBattleWindow : CWindow 
{
	public UIPlayTween m_StartTween;
	public GameObject m_StartEff;

	public GameObject m_Result;
	public UILabel m_Info;
	public UILabel m_TopRank;
	public UILabel m_MyRank;
	public UISprite m_Victory;
	public UISprite m_Defeat;

	public TweenPosition m_BattleState;

	public GameObject m_OnOffBtn;
	public UILabel m_TimeLabel;
	public UILabel m_StateLabel;
	public UILabel m_ReviveLabel;

	/// <summary>
	/// Set by ShowState from Time.time. m_RemainTime is then recomputed every frame by
	/// Coroutine_Time.
	/// </summary>
	private float m_StratTime;
	private float m_EndTime;
	private float m_RemainTime;

	public bool bShowResult { get { return m_Result.gameObject.activeSelf; } }

////////////////////////////////////////////////////////////////////////////////////////////////////
	protected override	void	InitWindow()
	{	
		GlobalUtill.GameObjectActive(m_StartTween.gameObject, false);
		GlobalUtill.GameObjectActive(m_Result.gameObject, false);

		GlobalUtill.GameObjectActive(m_BattleState.gameObject, false);
		m_BattleState.PlayReverse();

		m_TimeLabel.text = string.Empty;
		m_StateLabel.text = string.Empty;
		m_ReviveLabel.text = string.Empty;
	}

	public void OnStartTweenFin()
	{
		GlobalUtill.GameObjectActive(m_StartTween.gameObject, false);
	}
////////////////////////////////////////////////////////////////////////////////////////////////////
	public void ShowStart()
	{
		GlobalUtill.GameObjectActive(m_StartTween.gameObject, true);
	}

	public void HideStart()
	{
		m_StartEff.SetActive(false);
		m_StartTween.Play(true);
		IGlobal.SoundAction.PlaySFX(9023, false);
	}

////////////////////////////////////////////////////////////////////////////////////////////////////
	public void ShowResult(bool bResult,  PacketDataDef.BATTLEINDUNMEMBER_INFO[] BattleInfo)
	{
		GlobalUtill.GameObjectActive(m_Result.gameObject, true);
		GlobalUtill.GameObjectActive(m_Victory.gameObject, (bResult)?true:false);
		GlobalUtill.GameObjectActive(m_Defeat.gameObject, (bResult) ? false : true);

		if(bResult)
		{
			GlobalUtill.GameObjectActive(m_Defeat.gameObject, false);
			GlobalUtill.GameObjectActive(m_Victory.gameObject, true);
		}
		else
		{
			GlobalUtill.GameObjectActive(m_Defeat.gameObject, true);
			GlobalUtill.GameObjectActive(m_Victory.gameObject, false);
		}

		m_Info.text = IGlobal.DataMgr.GetInterFaceText((uint)(bResult ? 1350 : 1351));

		if(null != BattleInfo)
		{
			// The hero's own row fills m_MyRank. Every other row overwrites m_TopRank, so the last
			// non-hero entry in the array is the one displayed.
			for (int i = 0; i < BattleInfo.Length; ++i)
			{
				if (null != Global.HERO && Global.HERO.ObjectIdentity.m_Idx == BattleInfo[i].Idx)
				{
					m_MyRank.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1353), BattleInfo[i].Kill, BattleInfo[i].Death);
				}
				else
				{
					m_TopRank.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1352), BattleInfo[i].szName, BattleInfo[i].Kill, BattleInfo[i].Death);
				}
			}
		}
	}

	public void HideResult()
	{
		GlobalUtill.GameObjectActive(m_Result.gameObject, false);
	}

/////////////////////////////////////////////////////////////////////////////////////////////////////
	public void OnExitDungeon()
	{
		HideResult();
		SetActiveWindow(false);
		Global.InDungeonMgr.Battle.DestroyState();
		Global.InDungeonMgr.IndunLogout();
	}
///////////////////////////////////////////////////////////////////////////////////////////////////
	public void ShowState(float Timer)
	{
		// m_RemainTime is set to 0 so that the coroutine's loop condition holds on its first
		// check.
		m_StratTime = Time.time;
		m_EndTime = m_StratTime + Timer;
		m_RemainTime = 0;

		GlobalUtill.GameObjectActive(m_BattleState.gameObject, true);
		// Stopping before starting keeps a single countdown running when ShowState is called
		// again.
		StopCoroutine("Coroutine_Time");
		StartCoroutine("Coroutine_Time");
	}
	public void HideState()
	{
		StopCoroutine("Coroutine_Time");
		GlobalUtill.GameObjectActive(m_BattleState.gameObject, false);
	}

	public void SetState(PacketDataDef.BATTLEINDUNSCORE_INFO Info)
	{
		m_StateLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1355), Info.MemberCnt);
	}

	public void SetRevive(PacketDataDef.BATTLEINDUNMEMBERSCORE_INFO Info)
	{
		if(0 == Info.Revive)
		{
			m_ReviveLabel.text = string.Empty;
		}
		else
		{
			// The value shown is one less than Revive, and a Revive of 0 clears the label.
			m_ReviveLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1356), Info.Revive-1);
		}
	}

	IEnumerator Coroutine_Time()
	{
		// The loop ends on the first frame after the end time, leaving the label at the last
		// non-negative value. For example, 75.4 seconds remaining is shown as "01 : 15".
		while(0 <= m_RemainTime)
		{
			m_RemainTime = m_EndTime - Time.time;
			if (0 <= m_RemainTime)
			{
				m_TimeLabel.text = string.Format(
				"{0:00} : {1:00}"
				, TimeSpan.FromSeconds(m_RemainTime).Minutes
				, TimeSpan.FromSeconds(m_RemainTime).Seconds);
			}

			yield return null;
		}
	}

	public void OnOffButton()
	{
		// A non-positive amountPerDelta means the tween last ran in reverse, so this click plays
		// it forward, and the reverse applies the other way.
		if (0 >= m_BattleState.amountPerDelta)
		{
			m_BattleState.PlayForward();
		}
		else
		{
			m_BattleState.PlayReverse();
		}
	}

	public void OnBattleStateTweenFin()
	{
		// Flips the toggle button 180 degrees while the panel is in its reversed position, so the
		// arrow points the other way.
		if (0 >= m_BattleState.amountPerDelta)
		{
			m_OnOffBtn.transform.localRotation = Quaternion.Euler(0, 0, 180);
		}
		else
		{
			m_OnOffBtn.transform.localRotation = Quaternion.Euler(0, 0, 0);
		}
	}
////////////////////////////////////////////////////////////////////////////////////////////////////
}
