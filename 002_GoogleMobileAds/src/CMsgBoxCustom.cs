/*
 * Shows a two-button yes/no popup with texts from the caller and reports the choice as a single
 * bool to the callback stored by CreateMsgBox. Activation takes a popup depth and a display-stack
 * entry from the window manager, and deactivation gives them back.
 */
using UnityEngine;

public class CMsgBoxCustom : CWindow
{
    public UILabel m_YesLabel;
    public UILabel m_NoLabel;
    public UILabel m_TextLabel;

    private UIPanel m_WindowPanel;
    private MsgBoxEvent m_BoxEvent;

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
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MsgBox);
        }
        else
        {
            m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);

            //UI Window Display 스택에 push
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgBox, this);
        }
    }

    /// <summary>
    /// The Android back key counts as No and is reported as false before the object is destroyed.
    /// </summary>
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
    

    public void CreateMsgBox(string BoxText, string YesText, string NoText, MsgBoxEvent BoxEvent)
    {
        m_TextLabel.text = BoxText;
        m_YesLabel.text = YesText;
        m_NoLabel.text = NoText;
        m_BoxEvent = BoxEvent;
    }
    
    public void OnBtnYes()
    {
        // The window is hidden before the callback runs, and the object is destroyed only after
        // the callback returns.
        SetActiveWindow(false);

        if (m_BoxEvent != null)
        {
            m_BoxEvent(true);
        }

        NGUITools.Destroy(gameObject);
    }

    public void OnBtnNo()
    {
        SetActiveWindow(false);

        if (m_BoxEvent != null)
        {
            m_BoxEvent(false);
        }

        NGUITools.Destroy(gameObject);
    }
}
