/*
 * Shows a popup with a text field and reports to the callback either (true, typed text) from OK or
 * (false, null) from the close button or the Android back key. Hiding the window also closes the
 * Android keyboard if it is open, before the display-stack entry is popped.
 */
using System;
using UnityEngine;

public class CMsgBoxEdit : CWindow
{
    public UIButton m_OkButton;
    public UILabel  m_TextLable;
    public UIInput  m_Input;

    private UIPanel m_WindowPanel;

    private System.Action<bool, string> m_BoxEvent;

    protected override void InitWindow()
    {
        m_WindowPanel = GetComponent<UIPanel>();
    }

    public override bool AndroidBackBtn()
    {
        if (m_BoxEvent != null)
        {
            // The text argument is null on every cancel path, so callers must check the bool
            // before reading it.
            m_BoxEvent(false, null);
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

            if (AndroidKeyboardManager.IsOpen())
                AndroidKeyboardManager.Close();

            //UI Window Display 스택에서 pop
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MsgBoxEditor);
        }
        else
        {
            m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);

            //UI Window Display 스택에 push
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgBoxEditor, this); ;
        }
    }

    public void CreateMsgBoxEdit(string BoxText, System.Action<bool, string> BoxEvent)
    {
        m_TextLable.text = BoxText;
        m_BoxEvent = BoxEvent;
    }
    
    public void OnBtnClose()
    {
        SetActiveWindow(false);
        if (m_BoxEvent != null)
        {
            m_BoxEvent(false, null);
        }
        NGUITools.Destroy(gameObject);
    }

    public void OnBtnOk()
    {
        SetActiveWindow(false);
        if (m_BoxEvent != null)
        {
            // The input's value is read at the moment OK is pressed; no trimming or validation is
            // done here.
            m_BoxEvent(true, m_Input.value);
        }
        NGUITools.Destroy(gameObject);
    }
}
