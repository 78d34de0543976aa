/*
 * Shows each team's skirmish score and slides a panel in and out. SetScore fills one label per
 * team. It keeps the last score in m_Scores so it can pop up the gain, and it reveals the label
 * the first time that team scores. MoveWindow opens, closes or toggles the panel through
 * m_WindowBack's tween, and moves the left party window aside when opening. OnTweenFinshed runs
 * when the tween ends and chooses the background by checking which end the tween stopped at.
 */
using UnityEngine;

public class CSkirmishStateWindow : CWindow
{
    /// <summary>
    /// Set true as soon as opening starts and false as soon as closing starts, not when the tween
    /// ends.
    /// </summary>
    bool m_bOnOff = false;

    public TweenPosition m_WindowBack;
    public UISprite Background1;
    public UISprite Background2;

    public UILabel[] m_Score;
    /// <summary>
    /// Last score reported per team, indexed by TeamId - 1, so the popup can show only the gain.
    /// </summary>
    ushort[] m_Scores = new ushort[3];

    public bool OnOff { get { return m_bOnOff; } }

    protected override void InitWindow()
    {
        Background1.gameObject.SetActive(true);
        Background2.gameObject.SetActive(false);
        for (int i = 0; i < m_Score.Length; ++i)
            m_Score[i].gameObject.SetActive(false);
    }

    public override void OnActive(bool bActive)
    {
    }

    public void SetScore(PacketDataDef.PVPINDUNSCORE_INFO Info)
    {
        if (Info.TeamId - 1 >= m_Score.Length) return;

        // The popup shows the gain since the last update: a previous 5 and a new 8 format the text
        // with 3. A zero score shows no popup, and a TeamId outside 1–3 leaves text null, so
        // nothing is shown.
        if (Info.Score != 0)
        {
            string text = null;
            if (Info.TeamId == 1)
                text = string.Format(IGlobal.DataMgr.GetInterFaceText(436), Info.Score - m_Scores[Info.TeamId - 1]);
            else if (Info.TeamId == 2)
                text = string.Format(IGlobal.DataMgr.GetInterFaceText(437), Info.Score - m_Scores[Info.TeamId - 1]);
            else if (Info.TeamId == 3)
                text = string.Format(IGlobal.DataMgr.GetInterFaceText(438), Info.Score - m_Scores[Info.TeamId - 1]);

            if (text != null)
                Global.NoticeMgr.AddPopUpNotice(text);
        }

        m_Score[Info.TeamId - 1].text = string.Format("{0} [sub]/ {1}", Info.Score, Info.MaxScore);
        m_Scores[Info.TeamId - 1] = Info.Score;
        if (!m_Score[Info.TeamId - 1].gameObject.activeSelf)
            m_Score[Info.TeamId - 1].gameObject.SetActive(true);
    }

    public void MoveWindow()
    {
        // The toggle is ignored while this window is hidden.
        if (!gameObject.activeSelf) return;

        if (m_bOnOff)
            CloseWIndow();
        else
        {
            CLeftPartyWindow LeftParty = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);
            if (LeftParty != null)
                LeftParty.MoveWindow(false);

            m_WindowBack.gameObject.SetActive(true);
            m_bOnOff = true;
            m_WindowBack.PlayForward();
        }
    }

    public void MoveWindow(bool bState)
    {
        // Unlike the toggle, this form runs even when the window is hidden and does not look at
        // m_bOnOff first, so true always plays the tween forward again.
        if (bState)
        {
            CLeftPartyWindow LeftParty = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);
            if (LeftParty != null)
                LeftParty.MoveWindow(false);

            m_bOnOff = true;
            if (!m_WindowBack.gameObject.activeSelf)
                m_WindowBack.gameObject.SetActive(true);
            m_WindowBack.PlayForward();
        }
        else
            CloseWIndow();
    }

    public void CloseWIndow()
    {
        m_bOnOff = false;
        m_WindowBack.PlayReverse();
    }

    public void OnTweenFinshed()
    {
        // The tween's value equals from only after a reverse play has finished, that is once the
        // panel is closed. In that case the back panel is hidden and Background1 is restored as in
        // InitWindow; otherwise the panel is fully open and Background2 shows.
        if (m_WindowBack.value == m_WindowBack.from)
        {
            m_WindowBack.gameObject.SetActive(false);
            Background1.gameObject.SetActive(true);
            Background2.gameObject.SetActive(false);
        }
        else
        {
            Background1.gameObject.SetActive(false);
            Background2.gameObject.SetActive(true);
        }
    }

    public void OnBtnOnOff()
    {
        MoveWindow();
    }
}
