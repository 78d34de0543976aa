/*
 * Shows an arena result: ShowResult picks the win or lose banner, fills slot 0 with the first
 * reward and slot 1 with the score, stores the timeout and, when the window is active, starts a
 * coroutine. After one second that coroutine plays the tween and starts a countdown that rewrites
 * the remaining-time label each frame. PlayTweenFin, called back when the tween finishes, reveals
 * the reward panel only if a reward was given.
 */
using UnityEngine;
using System.Collections;
using PacketDataDef;
using System.Collections.Generic;
using System.Text;


public class CArenaResultWindow : CWindow
{
    public UIPlayTween m_PlayTween;

    public UISprite m_ResultWin;
    public UISprite m_ResultLose;
    public UILabel m_RemainTimeLabel;

    public GameObject m_Result;

    public GameObject[] m_IconPos;                          // 보상 아이템

    CIcon2D[] m_Icon;

    /// <summary>
    /// True when ShowResult received at least one reward entry; read by PlayTweenFin.
    /// </summary>
    bool m_bItem = false;

    /// <summary>
    /// Seconds left, set from the timeout and reduced by each frame's time.
    /// </summary>
    float m_RemainTime;
    protected StringBuilder SB = new StringBuilder();

    protected override void InitWindow()
    {
        // Icons are created once per position at 100 by 100, with no click callbacks.
        m_Icon = new CIcon2D[m_IconPos.Length];

        for (int i = 0; i < m_IconPos.Length; i++)
        {
            if (m_Icon[i] == null)
            {
                m_Icon[i] = Global.WindowMgr.CreateIcon2D(m_IconPos[i], null, null).GetComponent<CIcon2D>();
            }

            m_Icon[i].SetSize(100, 100);
        }

        m_PlayTween.gameObject.SetActive(false);
        m_Result.gameObject.SetActive(false);
    }

    public void ShowResult(bool Result, float TimeOut, INDUNREWARD_INFO[] Info, uint Score)
    {
        if (Result == true)   // 승리
        {
            m_ResultWin.gameObject.SetActive(true);
            m_ResultLose.gameObject.SetActive(false);
        }
        else
        {
            m_ResultWin.gameObject.SetActive(false);
            m_ResultLose.gameObject.SetActive(true);
        }

        m_RemainTime = TimeOut;


        m_bItem = false;
        // The loop sets m_bItem and then stops after the first entry, so only the first reward is
        // shown.
        for (int i = 0; i < Info.Length; i++)
        {
            m_bItem = true;

            // 아이템은 하나만 있다, 하나만 주는 것이 아니다.(버그)
            if (i > 0)
                break;

            m_IconPos[i].gameObject.SetActive(true);

            switch ((EINDUN_REWARDTYPE)Info[i].Type)
            {
                case EINDUN_REWARDTYPE.EREWARDTYPE_EXP:              // 경험치
                    {
                        m_Icon[i].SetBackSprite(EICON_SPRITE_ID.SPRITE_ARENA_BONUS_EXP);
                        m_Icon[i].SetCount(Info[i].Amount);
                    }
                    break;
                case EINDUN_REWARDTYPE.EREWARDTYPE_ITEM:             // 아이템
                    {
                        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Info[i].ItemId);
                        if (Def.HasValue)
                            m_Icon[i].SetItem(Def, Info[i].Amount);
                    }
                    break;
                case EINDUN_REWARDTYPE.EREWARDTYPE_POINT:            // 포인트
                    {
                        m_Icon[i].SetPointSprite((EPOINT_TYPE)Info[i].ItemId);
                        m_Icon[i].SetCount(Info[i].Amount);
                    }
                    break;
                case EINDUN_REWARDTYPE.EREWARDTYPE_BOOTY:            // 보물
                    {
                        SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(Info[i].ItemId);
                        if (Def.HasValue)
                            m_Icon[i].SetBooty(Def, Info[i].Amount);
                    }
                    break;
            }
        }
        // Slot 1 gets the score whatever the rewards are.
        m_Icon[1].SetBackSprite(EICON_SPRITE_ID.SPRITE_SKIN_SCORE);
        m_Icon[1].SetCountText(Score.ToString());

        // Coroutines are restarted by name so a repeated call does not run two at once; an
        // inactive window starts nothing.
        if (true == IsActive())
        {
            StopCoroutine("Coroutine_ShowResult");
            StartCoroutine("Coroutine_ShowResult");
        }
    }
    IEnumerator Coroutine_ShowResult()
    {
        yield return new WaitForSeconds(1f);

        m_PlayTween.gameObject.SetActive(true);
        m_PlayTween.Play(true);

        StopCoroutine("Coroutine_RemainTime");
        StartCoroutine("Coroutine_RemainTime");
    }

    // 여기 콜백으로 옴
    public void PlayTweenFin()
    {
        if (m_bItem == true)
            m_Result.SetActive(true);
    }

    //--------------------------------------------------
    // 나가기
    //--------------------------------------------------
    public void OnExitDungeon()
    {
        // Logs out of the dungeon, hides this window, then destroys the arena state.
        Global.InDungeonMgr.IndunLogout();
        SetActiveWindow(false);
        Global.InDungeonMgr.Arena.DestroyState();
    }

    IEnumerator Coroutine_RemainTime()                      // 결과창이 떠있는 동안 경과 시간
    {
        // The label is written only while the time is non-negative, so the final tick that goes
        // below zero leaves the last positive value on screen and ends the loop. Example: 0.01
        // left and a 0.02 frame gives -0.01, and the label is not updated.
        while (0 <= m_RemainTime)
        {
            m_RemainTime -= Time.deltaTime;

            if (0 <= m_RemainTime)
            {
                SB.Clear();
                SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(740), m_RemainTime);
                m_RemainTimeLabel.text = SB.ToString();
            }
            yield return null;
        }
    }
}
