/*
 * Death screen offering revival by item, by paid currency, in place, or by leaving the dungeon,
 * with a countdown that makes the choice automatically. IsOpen decides from the hero's state and
 * the current content whether the window applies at all. Each activation runs SetUI, which picks
 * the revival type, layout and countdown length, then starts the Co_ShowTime coroutine. The
 * coroutine rewrites the countdown texts every frame and, when time runs out, sends a normal
 * revive or leaves the dungeon. Deactivation stops the coroutine and restores m_ShowTime from the
 * value InitWindow saved, because SetUI may have shortened it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CRevivalWindow : CWindow 
{
    public GameObject m_Back0;
    public GameObject m_Back1;
    public GameObject m_Collider;

    // 즉시 부활 버튼
    public CButtonControl m_ItemButton;     // 부활 아이템 사용 버튼
    public CButtonControl m_CashButton;     // 캐시 소모 부활 버튼

    // 제자리에 부활 버튼
    public CButtonControl m_MoveBtn;        // 현 위치에 부활 버튼
    public CButtonControl m_MoveBtn2;       // 현 위치 부활 비활성

    public UI2DSprite   m_PointSprite;           // 부활에 필요한 포인트 스프라이트
    public UILabel      m_UsePointCount;         // 부활 포인트
    public UILabel      m_Sub0;
    public UILabel      m_Sub1;

    /// <summary>
    /// Countdown length in seconds; 0 skips the countdown entirely.
    /// </summary>
    public float  m_ShowTime = 60f;
    private bool  m_bMoveActive = true;   // 현위치 버튼 비활성여부.
    private float m_BaseShowTime;         // configured countdown length
    
    private bool  m_IsAutoHero;    // 자동재시작 중인지
    private float m_Time;           // 표시 흐른 시간
    private float m_RemainTime;		// 남은시간 표시

    /// <summary>
    /// Interface text id for the subtitle format, which takes the remaining seconds as its
    /// argument.
    /// </summary>
    uint m_SubStrIDX = 0;
    EREVIVAL_TYPE_UI m_TypeUI;
    /// <summary>
    /// Revival type; it decides what each button and the countdown end send.
    /// </summary>
    EREVIVAL_TYPE m_Type;

	/// <summary>
	/// 남은시간.
	/// </summary>
	public float RemainTime
	{
		get { return m_RemainTime; }
	}
	
    public bool IsAutoHero
    {
        get { return m_IsAutoHero; }
        set { m_IsAutoHero = value; }
    }

    /// <summary>
    /// Static check for whether this window applies. It returns false when there is no hero, the
    /// hero is alive, the hero is in an arena, the dungeon is a battleground or boss raid, or a
    /// battle has no revives left (ReviveCount below 1).
    /// </summary>
    public static bool IsOpen()
    {
        if (Global.HERO == null)
            return false;

        if (Global.HERO.ObjectState.IsDie == false)    //죽은 상태가 아니면
            return false;

        if (Global.InDungeonMgr.Arena.IsArena == true)  //pvp 라면
            return false;

        if (Global.InDungeonMgr.IsInDun == true)
        {
            // A missing dungeon definition skips these two checks instead of blocking the window.
            SIndunDEF? IndunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
            if (IndunDef != null)
            {
                if (IndunDef.Value.Type == (ushort)EINDUN_TYPE.BATTLEGROUND)
                    return false;

                if (IndunDef.Value.SubType == (ushort)EINDUN_TYPE_2.EINDUN_TYPE_2_BOSSRAID)
                    return false;
            }
        }

        if (Global.InDungeonMgr.Battle.IsBattle == true)
        {
            if (Global.InDungeonMgr.Battle.ReviveCount < 1)
                return false;
        }

        return true;
    }

	protected override void InitWindow()
	{
		// Saves the configured length so OnActive(false) can undo any shortening done in SetUI.
		m_BaseShowTime = m_ShowTime;
	}

	public override void OnActive(bool bActive)
	{
        base.OnActive(bActive);

        if (bActive == true)
        {
            // These system windows are hidden while the window is shown; deactivation destroys the
            // top info window.
            EWINDOW_ID[] WindowArray = { EWINDOW_ID.eWINDOW_TOP_INFO, EWINDOW_ID.eWINDOW_PARTYMATCH, EWINDOW_ID.eWINDOW_PARTYINFO };
            Global.WindowMgr.HideSystemWindowbyArray(WindowArray);

            // SetUI runs before m_ShowTime is tested, so the content-specific length decides
            // whether the countdown starts.
            SetUI();
         
            m_Time = 0;

            if (m_ShowTime != 0)
            {
                // Started by name so the StopCoroutine by name on deactivation can stop it;
                // Unity's string form stops only coroutines started with a string.
                StartCoroutine("Co_ShowTime");
            }
        }
        else
        {
            StopCoroutine("Co_ShowTime");
            m_ShowTime = m_BaseShowTime;

            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.eWINDOW_TOP_INFO);
        }
    }

    /// <summary>
    /// Picks the revive mode, subtitle text and countdown length from the current content. Guild
    /// war, siege and battle shorten m_ShowTime for this opening only: closing the window sets it
    /// back to the configured time.
    /// </summary>
    public void SetUI()
    {
        m_bMoveActive = true;
        // The cost label and currency icon come from the revival point-use entry. With no entry
        // they keep their previous contents.
        SPointUse? RevivalInfo = IGlobal.DataMgr.GetPointUse(EPOINTUSE_TYPE.REVIVAL);
        if(RevivalInfo != null)
        {
            m_UsePointCount.text = string.Format("{0}", RevivalInfo.Value.PointBalance);

            SPointDEF? PointInfo = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)RevivalInfo.Value.PointType);
            if(PointInfo != null)
                IGlobal.DataMgr.SetAtlasSprite2D(PointInfo.Value.IconId, m_PointSprite);
        }

        if (Global.InDungeonMgr.IsInDun == true)
        {
            Global.InDungeonMgr.SaveInfo(true);

            if (Global.InDungeonMgr.Pvp.IsPvp == true)
            {
                m_Type = EREVIVAL_TYPE.REVIVAL_REVIVAL;
                m_TypeUI = EREVIVAL_TYPE_UI.REVIVAL_DOUBLE;
                m_SubStrIDX = 140;
                // Records the time of this PvP input, as the button handlers below also do while
                // in PvP.
                Global.InDungeonMgr.Pvp.PvpInputTime = Time.time;
            }
            else if (Global.InDungeonMgr.GuildWar.IsGuildWar == true)
            {
                m_Type = EREVIVAL_TYPE.REVIVAL_REVIVAL;
                m_TypeUI = EREVIVAL_TYPE_UI.REVIVAL_SINGLE;
                m_SubStrIDX = 444;
                m_ShowTime = 5;
                m_MoveBtn2.SetText(137);
            }
            else if (Global.InDungeonMgr.SiegeWar.IsSiegeWar == true)
            {
                m_Type = EREVIVAL_TYPE.REVIVAL_REVIVAL;
                m_TypeUI = EREVIVAL_TYPE_UI.REVIVAL_DOUBLE;
                m_ShowTime = 15;    // 공성전은 60초 -> 15초로.
                m_SubStrIDX = 140;
                // Siege war disables the revive-in-place button. The flag is set back to true
                // at the start of each opening of this window.
                m_bMoveActive = false;
            }
            else if (Global.InDungeonMgr.Battle.IsBattle == true)
            {
                m_Type = EREVIVAL_TYPE.REVIVAL_REVIVAL;
                m_TypeUI = EREVIVAL_TYPE_UI.REVIVAL_SINGLE;
                m_ShowTime = 10f;    // 배틀그라운드도 60초 -> 10초로.
                m_SubStrIDX = 444;
                m_MoveBtn2.SetText(105);
            }
            else
            {
                // Ordinary dungeons replace revive-in-place with leaving the dungeon. OnMove asks
                // for confirmation, while the countdown end logs out directly.
                m_Type = EREVIVAL_TYPE.REVIVAL_LEAVE_DUNGEON;
                m_TypeUI = EREVIVAL_TYPE_UI.REVIVAL_DOUBLE;
                m_SubStrIDX = 140;
            }
        }
        else if (Global.SceneMgr.CurrentDef.Value.PvpType == (ushort)EPVPMODE_TYPE.EPVPMODE_TYPE_ARENA || Global.SceneMgr.CurrentDef.Value.PvpType == (ushort)EPVPMODE_TYPE.EPVPMODE_TYPE_FREE_FOR_ALL)
        {
            m_Type = EREVIVAL_TYPE.REVIVAL_REVIVAL;
            m_TypeUI = EREVIVAL_TYPE_UI.REVIVAL_DOUBLE;
            m_SubStrIDX = 140;
        }
        else
        {
            m_Type = EREVIVAL_TYPE.REVIVAL_REVIVAL;
            m_TypeUI = EREVIVAL_TYPE_UI.REVIVAL_DOUBLE;
            m_SubStrIDX = 140;
        }
        
        // DOUBLE shows m_Back0 with the collider and enables m_MoveBtn according to m_bMoveActive.
        // SINGLE shows m_Back1 and greys m_MoveBtn2 until Co_ShowTime finishes.
        if (m_TypeUI == EREVIVAL_TYPE_UI.REVIVAL_DOUBLE)
        {
            m_Back0.gameObject.SetActive(true);
            m_Back1.gameObject.SetActive(false);
            m_Collider.gameObject.SetActive(true);

            if (m_bMoveActive == true)
            {
                m_MoveBtn.SetEnabled(true, true);
            }
            else
            {
                m_MoveBtn.SetEnabled(false, true);
            }
        }
        else
        {
            m_Back0.gameObject.SetActive(false);
            m_Back1.gameObject.SetActive(true);
            m_Collider.gameObject.SetActive(false);

            // Farm revival hides the button altogether instead of greying it.
            if (m_Type == EREVIVAL_TYPE.REVIVAL_FARM_REVIVAL)
            {
                m_MoveBtn2.gameObject.SetActive(false);
		    }
		    else
		    {
			    m_MoveBtn2.SetDisabledColor(true);
            }
        }
    }
    
    public void OnBtnCash()
    {
        if (m_Type == EREVIVAL_TYPE.REVIVAL_FARM_REVIVAL)
        {
            return;
        }
		
		SPointUse? RevivalInfo = IGlobal.DataMgr.GetPointUse(EPOINTUSE_TYPE.REVIVAL);

		// Without a point-use entry the cost is 0 in point type 0, so the currency check below
		// passes.
		long usePoint = RevivalInfo != null ? RevivalInfo.Value.PointBalance : 0;
		EPOINT_TYPE pointType = RevivalInfo != null ? (EPOINT_TYPE)RevivalInfo.Value.PointType : 0;

        // Too little currency shows a notice. Otherwise a confirmation box sends the paid (CURSE)
        // revive only if the player accepts.
        if (Global.HERO.Money.GetCurrency(pointType) < usePoint)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(409));
        }
        else
        {
            Global.WindowMgr.CreateMsgBox(string.Format(IGlobal.DataMgr.GetInterFaceText(2601), usePoint), EMSG_BOX_STYLE.NORMAL_2BUTTON, this, delegate (bool bResult) 
            {
                if (bResult == true)
                {
                    Global.NetworkMgr.ReqRevive((int)EREVIVALSTATE.CURSE);
                }
            });
        }

        // The PvP input time is refreshed on every press, even when the currency check failed or
        // the box is still open.
        if (Global.InDungeonMgr.Pvp.IsPvp == true)
        {
            Global.InDungeonMgr.Pvp.PvpInputTime = Time.time;
        }
    }

    public void OnBtnItem()
    {
        if(m_Type == EREVIVAL_TYPE.REVIVAL_FARM_REVIVAL)
        {
            return;
        }

        if (Global.InDungeonMgr.Pvp.IsPvp == true)
        {
            Global.InDungeonMgr.Pvp.PvpInputTime = Time.time;
        }

        // Sends the item revive with no check other than the farm-type guard.
        Global.NetworkMgr.ReqRevive((int)EREVIVALSTATE.ITEM);
    }

    public void OnMove()
    {
        if (m_Type == EREVIVAL_TYPE.REVIVAL_FARM_REVIVAL)
        {
            return;
        }

        // Leaving the dungeon needs confirmation; on yes it logs out of the dungeon and closes
        // this window.
        if(m_Type == EREVIVAL_TYPE.REVIVAL_LEAVE_DUNGEON)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(165), EMSG_BOX_STYLE.NORMAL_2BUTTON, this, delegate (bool bResult)
            {
                if (bResult)
                {
                    Global.InDungeonMgr.IndunLogout();
                    SetActiveWindow(false);

                }
            });
        }
        else
        {
            if (Global.InDungeonMgr.Pvp.IsPvp == true)
            {
                Global.InDungeonMgr.Pvp.PvpInputTime = Time.time;
            }

            // Every other type sends a normal revive at once.
            Global.NetworkMgr.ReqRevive((int)EREVIVALSTATE.NORMAL);
        }
    }

    public void OnMove2()
    {
        if (m_Type == EREVIVAL_TYPE.REVIVAL_FARM_REVIVAL)
        {
            return;
        }

        // Acts only once the countdown has run past m_ShowTime, the same point at which
        // Co_ShowTime undims this button. Before that, a press does nothing.
        if (m_Time > m_ShowTime)
        {
            OnMove();
        }
    }

    private IEnumerator Co_ShowTime()
    {
		// Runs once per frame while elapsed time is at most m_ShowTime, so it exits on the first
		// frame past it.
		while ( m_Time <= m_ShowTime )
		{
			// Time.smoothDeltaTime is a smoothed frame time, so elapsed time only approximates
			// real seconds.
			m_Time += Time.smoothDeltaTime;

			// Example: m_ShowTime 10 and m_Time 5.3 give 4.7, shown as 4 by the int casts. On the
			// last frame the value can go slightly negative, e.g. -0.01, which also shows as 0.
			m_RemainTime = m_ShowTime - m_Time;

            string Str = null;
            string SubStr = null;

            // The main button text is a label plus the seconds left; the subtitle format also
            // takes the seconds.
            switch (m_Type)
            {
                case EREVIVAL_TYPE.REVIVAL_VILLAGE_REVIVAL:
                    Str = string.Format("{0}({1})", IGlobal.DataMgr.GetInterFaceText(141), (int)m_RemainTime);
                    SubStr = string.Format(IGlobal.DataMgr.GetInterFaceText(m_SubStrIDX), (int)m_RemainTime);
                    break;

                case EREVIVAL_TYPE.REVIVAL_REVIVAL:
                    Str = string.Format("{0}({1})", IGlobal.DataMgr.GetInterFaceText(137), (int)m_RemainTime);
                    if (m_TypeUI == EREVIVAL_TYPE_UI.REVIVAL_DOUBLE)
                    {
                        SubStr = string.Format(IGlobal.DataMgr.GetInterFaceText(m_SubStrIDX), (int)m_RemainTime);
                    }
                    else
                    {
                        SubStr = string.Format(IGlobal.DataMgr.GetInterFaceText(m_SubStrIDX), (int)m_RemainTime);
                    }
                    break;

                case EREVIVAL_TYPE.REVIVAL_LEAVE_DUNGEON:
                    Str = string.Format("{0}({1})", IGlobal.DataMgr.GetInterFaceText(141), (int)m_RemainTime);
                    SubStr = string.Format(IGlobal.DataMgr.GetInterFaceText(m_SubStrIDX), (int)m_RemainTime);
                    break;
            }

            // Both subtitle labels get the same text, so whichever background layout is active
            // shows it.
            m_Sub0.text = SubStr;
            m_Sub1.text = SubStr;
            m_MoveBtn.SetText(Str);

            yield return null;
		}

		// Countdown over: the greyed in-place button is undimmed, at the same point OnMove2 starts
		// to act.
		m_MoveBtn2.SetDisabledColor(false);

        // On timeout the window makes the choice itself: a normal revive, or for LEAVE_DUNGEON a
        // logout and close without confirmation.
        switch (m_Type)
        {
            case EREVIVAL_TYPE.REVIVAL_VILLAGE_REVIVAL:
                Global.NetworkMgr.ReqRevive((int)EREVIVALSTATE.NORMAL);
                break;

            case EREVIVAL_TYPE.REVIVAL_REVIVAL:
                Global.NetworkMgr.ReqRevive((int)EREVIVALSTATE.NORMAL);
                break;

            case EREVIVAL_TYPE.REVIVAL_LEAVE_DUNGEON:
                Global.InDungeonMgr.IndunLogout();
                SetActiveWindow(false);
                break;
        }
    }
}
