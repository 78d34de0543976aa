/*
 * Shows a guild war scoreboard in a side panel that slides in and out. Score, kill counts and
 * guild names go to slot 0 when the guild index matches the hero's guild, and to slot 1 otherwise.
 * OnBtnOnOff flips the panel: MoveWindow plays the TweenPosition forward, and CloseWIndow plays it
 * in reverse. When a tween ends, OnTweenFinshed swaps the two backgrounds according to which end
 * it stopped at, and sets m_bOnOff to match.
 */
using UnityEngine;
using System;

public class CGuildWarStateWindow : CWindow
{
    /// <summary>
    /// True while the panel is open or opening. Set when a tween starts and set again in
    /// OnTweenFinshed once it ends.
    /// </summary>
    private bool m_bOnOff;
    public TweenPosition m_WindowBack;
    public UISprite m_Background1;
    public UISprite m_Background2;
    public UILabel[] m_Score;
    public UILabel[] m_BossMonster;
    public UILabel[] m_EliteMonster;
    public UILabel[] m_GuildName;

    public bool OnOff { get { return m_bOnOff; } }

    protected override void InitWindow()
    {
        m_Background1.gameObject.SetActive(true);
        m_Background2.gameObject.SetActive(false);
        // The loop runs over m_Score's length but also indexes m_BossMonster and m_EliteMonster,
        // so those two arrays need at least as many elements.
        for (int i = 0; i < m_Score.Length; ++i)
        {
            m_Score[i].text = string.Empty;
            m_BossMonster[i].text = string.Empty;
            m_EliteMonster[i].text = string.Empty;
        }
    }

    public override void OnActive(bool bActive)
    {

    }

    public void SetScore(PacketDataDef.GUILDWARINDUNSCORE_INFO Info)
    {
        if (Info.GuildIdx == Global.HERO.ObjectIdentity.m_GuildId)
        {
            // For Score 120 and MaxScore 300 the label reads "120/[sub]300", where [sub] is NGUI
            // label markup for subscript text.
            m_Score[0].text = string.Format("{0}/[sub]{1}", Info.Score, Info.MaxScore);
            m_BossMonster[0].text = string.Format("X{0}", Info.BossMonsterKill);
            m_EliteMonster[0].text = string.Format("X{0}", Info.EliteMonsterKill);
            
        }
        else
        {
            m_Score[1].text = string.Format("{0}/[sub]{1}", Info.Score, Info.MaxScore);
            m_BossMonster[1].text = string.Format("X{0}", Info.BossMonsterKill);
            m_EliteMonster[1].text = string.Format("X{0}", Info.EliteMonsterKill);
        }
    }

    public void SetGuildName(UInt64 GuildIdx, string GuildName)
    {
        // A null name leaves both name labels unchanged.
        if (GuildName == null)
            return;

        if (GuildIdx == Global.HERO.ObjectIdentity.m_GuildId)
        {
            m_GuildName[0].text = GuildName;
        }
        else
        {
            m_GuildName[1].text = GuildName;
        }
    }

    private void MoveWindow(bool bState)
    {
        if (bState)
        {
            m_bOnOff = true;
            // Reactivates the tween object, because OnTweenFinshed deactivates it after a close
            // finishes.
            if (!m_WindowBack.gameObject.activeSelf)
            {
                m_WindowBack.gameObject.SetActive(true);
            }
            m_WindowBack.PlayForward();
        }
        else
        {
            CloseWIndow();
        }
    }

    public void CloseWIndow()
    {
        m_bOnOff = false;
        m_WindowBack.PlayReverse();
    }

    public void OnTweenFinshed()
    {
        // Stopping at the from value means the reverse (close) tween just finished, so the panel
        // is hidden and the first background restored. Otherwise the tween stopped at the open
        // end.
        if (m_WindowBack.value == m_WindowBack.from)
        {
            m_WindowBack.gameObject.SetActive(false);
            m_Background1.gameObject.SetActive(true);
            m_Background2.gameObject.SetActive(false);
            m_bOnOff = false;
        }
        else
        {
            m_Background1.gameObject.SetActive(false);
            m_Background2.gameObject.SetActive(true);
            m_bOnOff = true;
        }
    }

    public void OnBtnOnOff()
    {
        MoveWindow(!m_bOnOff);
    }
}
