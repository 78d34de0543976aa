/*
 * A tabbed event window that switches between three sub-windows: attendance, weekly attendance and
 * coupon. On activation it resets: it hides the sub-windows and builds one tab button per event
 * type below EVENT_BIND_START, storing each type in the button's m_TempData. SetActiveEventWindow
 * shows the chosen sub-window and title, updates the button highlights and shows new-marks on tabs
 * that aren't open. On deactivation it asks the bottom window to refresh its attendance button.
 */
using UnityEngine;
public class CEventWindow : CWindow
{
    public UILabel m_TitleLabel;
    
    public CAttendanceWindow m_AttendanceWin;
    public CWeekAttendanceWindow m_WeekAttendWin;
    public CCouponWindow m_CouponWin;

    public CButtonControl[] m_Btns;
    public TweenAlpha[] m_BtnNewSprite;
    
    /// <summary>
    /// The tab now shown; Clear resets it to NONE so the next SetActiveEventWindow call is never
    /// skipped as a repeat.
    /// </summary>
    EEVENT_WIN_TYPE m_eUIType = EEVENT_WIN_TYPE.NONE;

    protected override void InitWindow()
    {
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        if (bActive)
        {
            Clear();

            // 가이드 중이면 창을 숨겨준다
            if (Global.GameMgr.m_GuideData != null)
                Global.WindowMgr.HideWindow(EWINDOW_ID.EventWindow);     
        }
        else
        {
            CBottomWindow BottomWin = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);

            if (BottomWin != null)
                BottomWin.UpdateAttendBtnState();
        }
    }

    private void Clear()
    {
        m_eUIType = EEVENT_WIN_TYPE.NONE;
        ClearWindow();
        ClearBtn();
        ClearNewMark();
    }

    private void ClearWindow()
    {
        m_AttendanceWin.SetActiveWindow(false);
        m_WeekAttendWin.SetActiveWindow(false);
        m_CouponWin.SetActiveWindow(false);
    }

    private void ClearBtn()
    {
        // Hides every button first so that buttons beyond the number of event types stay hidden.
        for (int i = 0; i < m_Btns.Length; i++)
        {
            m_Btns[i].SetHighlight(false);

            if (m_Btns[i].gameObject.activeSelf)
                m_Btns[i].gameObject.SetActive(false);
        }

        int BtnIdx = 0;

        // Event type values 0 up to EVENT_BIND_START minus 1 map one-to-one onto button indices.
        // For example, with four buttons and a boundary of 3, buttons 0 to 2 get types 0 to 2 and
        // button 3 stays hidden.
        for (int i = 0; i < (int)EEVENT_WIN_TYPE.EVENT_BIND_START; i++)
        {
            if (BtnIdx >= m_Btns.Length)
                break;

            if (!m_Btns[BtnIdx].gameObject.activeSelf)
                m_Btns[BtnIdx].gameObject.SetActive(true);
            
            m_Btns[BtnIdx].m_TempData = (EEVENT_WIN_TYPE)i;
            m_Btns[BtnIdx].SetText(GetEventName((EEVENT_WIN_TYPE)i));
            BtnIdx++;
        }
    }
    
    private ushort GetEventName(EEVENT_WIN_TYPE eType)
    {
        // Types with no case keep text id 0.
        ushort TextIdx = 0;
        
        switch (eType)
        {
            case EEVENT_WIN_TYPE.ATTENDANCE:
                TextIdx = 3903;
                break;
            case EEVENT_WIN_TYPE.WEEK_ATTEND:
                TextIdx = 3904;
                break;
            case EEVENT_WIN_TYPE.EEVENT_TYPE_COUPON:
                TextIdx = 3906;
                break;
        }
        
        return TextIdx;
    }

    private void ClearNewMark()
    {
        for (int i = 0; i < m_BtnNewSprite.Length; i++)
        {
            m_BtnNewSprite[i].gameObject.SetActive(false);
        }
    }
    
    public void LoadEventData(EEVENT_WIN_TYPE eEventType = EEVENT_WIN_TYPE.ATTENDANCE)
    {
        SetActiveEventWindow(eEventType);
    }

    public void SetActiveEventWindow(EEVENT_WIN_TYPE eType)
    {
        // Choosing the tab already shown does nothing, which also skips the highlight and new-mark
        // refresh.
        if (m_eUIType == eType)
            return;

        m_eUIType = eType;

        ClearWindow();

        switch (eType)
        {
            case EEVENT_WIN_TYPE.ATTENDANCE:
                m_TitleLabel.gameObject.SetActive(true);
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(3903);
                m_AttendanceWin.SetActiveWindow(true);
                break;
            case EEVENT_WIN_TYPE.WEEK_ATTEND:
                m_TitleLabel.gameObject.SetActive(true);
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(3904);
                m_WeekAttendWin.SetActiveWindow(true);
                break;
            case EEVENT_WIN_TYPE.EEVENT_TYPE_COUPON:
                m_TitleLabel.gameObject.SetActive(true);
                m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(3906);
                m_CouponWin.SetActiveWindow(true);
                break;
        }
        // Runs even for a type with no case, leaving every sub-window hidden while the buttons
        // still update.
        SetBtnState((int)eType);
        SetNewSprite();
    }

    /// <summary>
    /// The highlight is inverted: the selected button gets SetHighlight(false) and the other
    /// visible buttons get true. Buttons with no type or hidden buttons are skipped.
    /// </summary>
    private void SetBtnState(int iEventType)
    {
        for (int i = 0; i < m_Btns.Length; i++)
        {
            if (m_Btns[i].m_TempData == null)
                continue;

            if (!m_Btns[i].gameObject.activeSelf)
                continue;

            EEVENT_WIN_TYPE eType = (EEVENT_WIN_TYPE)m_Btns[i].m_TempData;

            if ((int)eType == iEventType)
            {
                m_Btns[i].SetHighlight(false);
            }
            else
            {
                m_Btns[i].SetHighlight(true);
            }
        }
    }

    /// <summary>
    /// Shows a mark on the attendance and weekly tabs when that sub-window isn't open and any of
    /// the three attendance-manager checks holds. Each mark's tween is restarted from the
    /// beginning.
    /// </summary>
    private void SetNewSprite()
    {
        ClearNewMark();

        if (!m_AttendanceWin.IsActive())
        {
            if (!Global.AttendanceMgr.IsAttendInfo((ushort)EATTEND_TYPE.EVENT_ATTEND) ||
                Global.AttendanceMgr.IsRecv((ushort)EATTEND_TYPE.EVENT_ATTEND) ||
                Global.AttendanceMgr.IsNewAttendRecvforDirect((ushort)EATTEND_TYPE.EVENT_ATTEND))
            {
                int BtnIdx = GetEventBtnIdx(EEVENT_WIN_TYPE.ATTENDANCE);

                // GetEventBtnIdx returns -1 when no button holds the type, and the mark array can
                // be shorter than the button array, so both bounds are checked.
                if (BtnIdx > -1 && BtnIdx < m_BtnNewSprite.Length)
                {
                    m_BtnNewSprite[BtnIdx].gameObject.SetActive(true);
                    m_BtnNewSprite[BtnIdx].ResetToBeginning();
                    m_BtnNewSprite[BtnIdx].PlayForward();            
                }
            }
        }

        if (!m_WeekAttendWin.IsActive())
        {
            if (!Global.AttendanceMgr.IsAttendInfo((ushort)EATTEND_TYPE.WEEK_ATTEND) ||
                Global.AttendanceMgr.IsRecv((ushort)EATTEND_TYPE.WEEK_ATTEND) ||
                Global.AttendanceMgr.IsNewAttendRecvforDirect((ushort)EATTEND_TYPE.WEEK_ATTEND))
            {
                int BtnIdx = GetEventBtnIdx(EEVENT_WIN_TYPE.WEEK_ATTEND);

                if (BtnIdx > -1 && BtnIdx < m_BtnNewSprite.Length)
                {
                    m_BtnNewSprite[BtnIdx].gameObject.SetActive(true);
                    m_BtnNewSprite[BtnIdx].ResetToBeginning();
                    m_BtnNewSprite[BtnIdx].PlayForward();        
                }
            }
        }
    }

    /// <summary>
    /// Returns the index of the first button whose stored type matches, or -1 when none does.
    /// </summary>
    private int GetEventBtnIdx(EEVENT_WIN_TYPE eType)
    {
        for (int i = 0; i < m_Btns.Length; i++)
        {
            if (m_Btns[i].m_TempData != null && (EEVENT_WIN_TYPE)m_Btns[i].m_TempData == eType)
                return i;
        }
        return -1;
    }
    
    public void OnEventBtnClick(CButtonControl BtnCtrl)
    {
        if (BtnCtrl == null)
            return;
        
        // Unboxes the type stored by ClearBtn; clicking the tab already shown is a no-op through
        // the repeat check in SetActiveEventWindow.
        SetActiveEventWindow((EEVENT_WIN_TYPE)BtnCtrl.m_TempData);
    }
}
