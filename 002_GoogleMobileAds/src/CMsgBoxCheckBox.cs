/*
 * Shows a confirmation popup with a checkbox and either an OK button or Yes and No buttons, and
 * reports through one callback whether the user accepted and whether the box was ticked.
 * CreateMsgBox fills the texts and picks which buttons appear. OnActive registers the popup with
 * the window manager and resets the checkbox each time it is shown. Each button hides the window,
 * calls the callback, then destroys the object.
 */
using System.Text;
using UnityEngine;

public class CMsgBoxCheckBox : CWindow
{
    public UIButton m_YesButton;
    public UIButton m_NoButton;
    public UIButton m_OkButton;
    public UIToggle m_CheckBoxToggle;
    public UILabel m_ExplainTextLabel;
    public UILabel m_CheckBoxTextLabel;

    private UIPanel m_WindowPanel;
    private MsgBoxCheckBoxEvent m_BoxEvent;
    private bool m_bCheckBox = false;
    /// <summary>
    /// Set once the display stack has been popped, so later deactivations of the same instance do
    /// not pop a second entry.
    /// </summary>
    private bool m_bPopDisplayStack = false;

    protected StringBuilder SB = new StringBuilder();

    protected override void InitWindow()
    {
        m_WindowPanel = GetComponent<UIPanel>();
    }
    
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == false)
        {
            Global.WindowMgr.DecPopupCount(this);

            //UI Window Display 스택에서 pop
            PopDisplayStack();
        }
        else
        {
            m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);

            //UI Window Display 스택에 push
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgBoxCheckBox, this); ;
            // Every activation starts unchecked, so a ticked state never carries over from an
            // earlier showing.
            m_bCheckBox = false;
            m_CheckBoxToggle.value = false;
        }
    }

    private void PopDisplayStack()
    {
        if (m_bPopDisplayStack == false)
        {
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MsgBoxCheckBox);
            m_bPopDisplayStack = true;
        }
    }

    public override bool AndroidBackBtn()
    {
        if (m_BoxEvent != null)
        {
            // The back key is reported like No: not accepted, along with the current checkbox
            // state.
            m_BoxEvent(false, m_bCheckBox);
        }

        Global.WindowMgr.DecPopupCount(this);
        NGUITools.Destroy(gameObject);
        return true;
    }

    public int GetDepth()
    {
        return m_WindowPanel.depth;
    }

    /// <summary>
    /// Activation overwrites the depth with the value from IncPopupCount, so a depth set here only
    /// lasts until the next time the window is shown.
    /// </summary>
    public void SetDepth(int Depth)
    {
        m_WindowPanel.depth = Depth;
    }

    public void OnBtnYes()
    {
        SetActiveWindow(false);

        if (m_BoxEvent != null)
        {
            m_BoxEvent(true, m_bCheckBox);
        }

        NGUITools.Destroy(gameObject);
    }

    public void OnBtnNo()
    {
        SetActiveWindow(false);

        if (m_BoxEvent != null)
        {
            m_BoxEvent(false, m_bCheckBox);
        }

        NGUITools.Destroy(gameObject);
    }

    public void OnBtnOK()
    {
        SetActiveWindow(false);

        if (m_BoxEvent != null)
        {
            // OK reports the same result as Yes; the two differ only in which box style shows
            // them.
            m_BoxEvent(true, m_bCheckBox);
        }

        NGUITools.Destroy(gameObject);
    }

    /// <summary>
    /// The stored flag follows the toggle's current value. The unchecked event clears it and returns early, and
    /// writing the toggle value back keeps the widget in step with the flag.
    /// </summary>
    public void OnChangeValueCheckBox()
    {
        if (UIToggle.current.value == false)
        {
            m_bCheckBox = false;
            return;
        }

        m_bCheckBox = true;
        m_CheckBoxToggle.value = m_bCheckBox;
    }

    public void CreateMsgBox(string BoxText, string CheckBoxText, EMSG_BOX_STYLE BoxStyle, MsgBoxCheckBoxEvent BoxEvent)
    {
        m_ExplainTextLabel.text = BoxText;
        m_CheckBoxTextLabel.text = CheckBoxText;
        m_BoxEvent = BoxEvent;

        m_YesButton.gameObject.SetActive(false);
        m_NoButton.gameObject.SetActive(false);
        m_OkButton.gameObject.SetActive(false);

        // BOX_OK shows the single OK button; every other style falls through to Yes and No.
        switch (BoxStyle)
        {
            case EMSG_BOX_STYLE.BOX_OK:
                m_OkButton.gameObject.SetActive(true);
                break;
            default:
                m_YesButton.gameObject.SetActive(true);
                m_NoButton.gameObject.SetActive(true);
                break;
        }
    }
}
