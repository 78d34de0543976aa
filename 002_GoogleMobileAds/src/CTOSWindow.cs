/*
 * Shows a terms window that closes itself once both toggles are on and the agreement tween has
 * played forward and then back. InitWindow fills the dated header, the agree labels and the two
 * terms texts, which arrive through loader callbacks. OnToggle shows the tween when the left
 * toggle turns on and hides it when it turns off. OnAlramEnd alternates on m_bSTartTweenScale: the
 * first call reverses the tween after half a second, and the second call hides it. After that
 * second call, either OnAlramEnd or OnToggle sets the night push and destroys the window.
 */
using System.Collections;
using UnityEngine;

public class CTOSWindow : CWindow
{
    public UIToggle m_LeftToggle = null;
    public UIToggle m_RightToggle = null;

    public UILabel m_TosUse = null;
    public UILabel m_TosInfo = null;

    public TweenScale m_TweenScale = null;
    private bool m_bSTartTweenScale = false;

    public UILabel m_Label = null;
    public UILabel[] m_UILabel_Agree;

    protected override void InitWindow()
    {
        // Cleared so the next OnAlramEnd call counts as the first of a cycle and starts the
        // delayed reverse instead of closing.
        m_bSTartTweenScale = false;
        // The patch text is a format string whose {0} receives today's local date as
        // year-month-day.
        m_Label.text = string.Format(IGlobal.DataMgr.GetPatchText(201), System.DateTime.Now.ToString("yyyy-MM-dd"));

        // Both texts load through callbacks, so the labels keep their old text until the loader
        // calls back.
        IGlobal.DataMgr.LoadAssetDynamicTOS_Text("tos_use", GlobalLocal.SelectLanguage, (str) => {
            m_TosUse.text = str;
        });
        IGlobal.DataMgr.LoadAssetDynamicTOS_Text("tos_info", GlobalLocal.SelectLanguage, (str) => {
            m_TosInfo.text = str;
        });
        for (int i = 0; i < m_UILabel_Agree.Length; ++i)
        {
            m_UILabel_Agree[i].text = IGlobal.DataMgr.GetPatchText(300);
        }
    }

    public void OnToggle()
    {
        // 애니 처리
        if (m_LeftToggle.value == true)
        {
            // The tween starts only while its object is hidden, so toggling again while it shows
            // does not restart it.
            if (m_TweenScale.gameObject.activeSelf == false)
            {
                m_bSTartTweenScale = false;
                m_TweenScale.gameObject.SetActive(true);
                m_TweenScale.ResetToBeginning();
                m_TweenScale.PlayForward();
            }
        }
        else
        {
            if (m_TweenScale.gameObject.activeSelf == true)
            {
                // Stops a pending Co_WaitAlramEnd so a reverse cannot play on the hidden object.
                StopAllCoroutines();
                m_bSTartTweenScale = false;
                m_TweenScale.gameObject.SetActive(false);
            }
        }

        // Privacy
        if (m_LeftToggle.value == true && m_RightToggle.value == true && m_bSTartTweenScale == true && m_TweenScale.gameObject.activeSelf == false)
        {
            // Reached when a full forward-and-reverse cycle has already hidden the tween and both
            // toggles are on, so the window closes at once.
            StopAllCoroutines();
            Global.GameMgr.SetNightPush();
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TOSWindow);
        }
    }

    public void OnAlramEnd()
    {
        // This is the second call of a cycle, so the tween has already reversed.
        if (m_bSTartTweenScale == true)
        {
            m_TweenScale.gameObject.SetActive(false);

            // Privacy
            if (m_LeftToggle.value == true && m_RightToggle.value == true)
            {
                Global.GameMgr.SetNightPush();
                Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.TOSWindow);
            }
        }
        else
        {
            // On the first call the cycle is marked, and the tween plays in reverse half a second
            // later.
            m_bSTartTweenScale = true;
            StartCoroutine("Co_WaitAlramEnd");
        }
    }

    IEnumerator Co_WaitAlramEnd()
    {
        yield return new WaitForSeconds(0.5f);
        m_TweenScale.PlayReverse();
    }

}
