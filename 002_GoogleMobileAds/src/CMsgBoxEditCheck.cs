/*
 * Asks the user to retype a given string and keeps OK disabled until the input matches it exactly.
 * It reports true on OK and false on close or the Android back key. CreateMsgBoxEdit stores the
 * expected string and disables OK, and OnChangeInputData re-evaluates the match on every change.
 */
using System;
using UnityEngine;

public class CMsgBoxEditCheck : CWindow
{
    public UIButton m_OkButton;
    public UILabel m_TextTitle;
    public UILabel m_TextDesc;
    public UIInput m_Input;

    private UIPanel m_WindowPanel;

    /// <summary>
    /// The string the input must equal before OK becomes usable.
    /// </summary>
    private string m_Compare;
    private System.Action<bool> m_BoxEvent;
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
            if (AndroidKeyboardManager.IsOpen())
                AndroidKeyboardManager.Close();

            Global.WindowMgr.DecPopupCount(this);

            //UI Window Display 스택에서 pop
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MsgBoxEditCheck);
        }
        else
        {
            m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);

            //UI Window Display 스택에 push
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgBoxEditCheck, this); ;
        }
    }

    public void CreateMsgBoxEdit(string titleText, string BoxText, string Compare, System.Action<bool> BoxEvent)
    {
        m_TextTitle.text = titleText;
        m_TextDesc.text = BoxText;
        m_Compare = Compare;
        m_BoxEvent = BoxEvent;

        // Starts disabled so OK cannot be pressed before any input has been checked.
        m_OkButton.isEnabled = false;
    }

    public void OnBtnClose()
    {
        SetActiveWindow(false);
        if (m_BoxEvent != null)
        {
            m_BoxEvent(false);
        }
        NGUITools.Destroy(gameObject);
    }

    public void OnBtnOk()
    {
        SetActiveWindow(false);
        if (m_BoxEvent != null)
        {
            // Only the outcome is reported; the typed text itself is not passed to the callback.
            m_BoxEvent(true);
        }
        NGUITools.Destroy(gameObject);
    }

    public void OnChangeInputData()
    {
        // Plain string equality, so case and spaces count: with an expected "DELETE", typing
        // "delete" or "DELETE " leaves OK disabled.
        if (m_Compare == m_Input.value)
        {
            m_OkButton.isEnabled = true;
        }
        else
        {
            m_OkButton.isEnabled = false;
        }
    }
}
