/*
 * Shows a message with a live countdown under it and closes itself when the countdown ends,
 * calling back with true; the OK button or Android back key closes it earlier with false.
 * CreateMsgBoxTime fixes the start time. The coroutine starts on activation, or is restarted by
 * CreateMsgBoxTime if the window is already active, as long as the cool time is not zero.
 * Remaining time is computed on each tick from the start time rather than counted down, so slow
 * frames do not make it drift.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class CMsgBoxTime : CWindow
{
    public UIButton m_OkButton;
    public UILabel m_TextLable;

    private UIPanel m_WindowPanel;

    private string  m_BoxText;
    private System.Action<bool> m_BoxEvent;
    private float   m_CoolTime;
    /// <summary>
    /// Unity Time.time at CreateMsgBoxTime, so the countdown runs from creation, not from when the
    /// window is first shown.
    /// </summary>
    private float   m_CoolStartTime;
    /// <summary>
    /// Last shown units; the label is rebuilt only when the units being displayed change.
    /// </summary>
    private int     m_Days = 0;
    private int     m_Hours = 0;
    private int     m_Minutes = 0;
    private int     m_Seconds = 0;

    protected StringBuilder SB = new StringBuilder();

    protected override void InitWindow()
    {
        m_WindowPanel = GetComponent<UIPanel>();
    }

    public override bool AndroidBackBtn()
    {
        if (m_BoxEvent != null)
        {
            m_BoxEvent(false);
        }

        Global.WindowMgr.DecPopupCount(this);
        NGUITools.Destroy(gameObject);
        return true;
    }
    
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == false)
        {
            Global.WindowMgr.DecPopupCount(this);

            //UI Window Display 스택에서 pop
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MsgBoxTime);
        }
        else
        {
            m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);

            // A zero cool time shows only the text, and the box never closes on its own.
            if (m_CoolTime != 0.0f)
            {
                StartCoroutine("Coroutine_Time");
            }

            //UI Window Display 스택에 push
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgBoxTime, this);
        }
    }

    public void CreateMsgBoxTime(string BoxText, float CoolTime, System.Action<bool> BoxEvent)
    {
        m_TextLable.text = BoxText;
        m_BoxText = BoxText;
        m_BoxEvent = BoxEvent;
        m_CoolTime = CoolTime;
        m_CoolStartTime = UnityEngine.Time.time;
        if (IsActive() == true)
        { 
            // Stops any running countdown so a second call does not leave two coroutines updating
            // the label.
            StopCoroutine("Coroutine_Time");
            if (m_CoolTime != 0.0f)
            {
                StartCoroutine("Coroutine_Time");
            }
        }
    }

    public void OnBtnOK()
    {
        SetActiveWindow(false);

        if (m_BoxEvent != null)
        {
            // Closing early reports false; true is only reported when the countdown runs out.
            m_BoxEvent(false);
        }

        NGUITools.Destroy(gameObject);
    }

    IEnumerator Coroutine_Time()
    {
        WaitForSeconds Wait = new WaitForSeconds(1.0f);
        while (true)
        {
            float   CoolTime = m_CoolTime - (Time.time - m_CoolStartTime);  
            SB.Clear();
            SB.Append(m_BoxText);
            // Example: 3725 seconds left gives 1 hour, 2 minutes and 5 seconds, which takes the
            // hours branch and shows hours and minutes; seconds only appear once less than an hour
            // remains.
            TimeSpan TS = TimeSpan.FromSeconds(CoolTime);
            int Days = TS.Days;
            int Hours = TS.Hours;
            int Minutes = TS.Minutes;
            int Seconds = TS.Seconds;
            if (Days != 0)
            {//~일 ~시간
                if(m_Days!= Days || m_Hours != Hours)
                {
                    m_Days = Days;
                    m_Hours = Hours;

                    //"{0}일과 {1}시간"
                    SB.AppendLine();
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(325), Days, Hours);

                    // The first line of the label is always the original text, with the formatted
                    // time on the line below.
                    m_TextLable.text = SB.ToString();
                }
            }
            else if (Hours != 0)
            {//~시간 ~분
                if (m_Hours != Hours || m_Minutes != Minutes)
                {
                    m_Hours = Hours;
                    m_Minutes = Minutes;

                    //"{0}시간과 {1}분"
                    SB.AppendLine();
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(326), Hours, Minutes);
                    m_TextLable.text = SB.ToString();
                }
            }
            else if (Minutes != 0)
            {//~분 ~초
                if (m_Minutes != Minutes || m_Seconds != Seconds)
                {
                    m_Minutes = Minutes;
                    m_Seconds = Seconds;

                    //"{0}분과 {1}초"
                    SB.AppendLine();
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(327), Minutes, Seconds);
                    m_TextLable.text = SB.ToString();
                }
            }
            else if(Seconds != 0)
            {//~초
                if(m_Seconds != Seconds)
                {
                    m_Seconds = Seconds;

                    //"{0}초"
                    SB.AppendLine();
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323), Seconds);
                    m_TextLable.text = SB.ToString();
                }
            }

            // Checked after the label update, so the box closes on the first one-second tick where
            // the remaining time has reached zero or below.
            if (CoolTime <= 0)
            {
                SetActiveWindow(false);

                if (m_BoxEvent != null)
                {
                    m_BoxEvent(true);
                }

                NGUITools.Destroy(gameObject);
                yield break;
            }

            yield return Wait;
        }
    }
}
