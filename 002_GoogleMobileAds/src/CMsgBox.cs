/*
 * Modal message box with an OK button or Yes/No buttons; it reports the answer through a single
 * MsgBoxEvent callback and then destroys itself. Activation takes a panel depth from the window
 * manager's popup counter and pushes a display-stack entry, and deactivation gives both back, with
 * m_bPopDisplayStack keeping the pop to a single call. When a cooldown is set, a coroutine appends
 * the remaining seconds to the text once per second and answers "no" when time runs out.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class CMsgBox : CWindow
{
    public UIButton m_YesButton;
    public UIButton m_NoButton;
    public UIButton m_OkButton;
    public UILabel m_TextLable;

    private UIPanel m_WindowPanel;

    private MsgBoxEvent m_BoxEvent;
    private bool m_bPopDisplayStack = false;
    private float m_CoolTime = 0f;
    private float m_CoolStartTime = 0f;
    /// <summary>
    /// Text without the countdown suffix, set only by the cooldown overload; each tick rebuilds the
    /// label from it.
    /// </summary>
    private string m_BoxText;

    /// <summary>
    /// Label height limit used by ResizeHeight before the background grows.
    /// </summary>
    private int m_iMaxTextLabelSize = 182;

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
            PopDisplayStack();
        }
        else
        {
            m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);

            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgBox, this);

            // Only boxes with a cooldown start the timer; a box created before activation starts
            // it here.
            if (m_CoolTime != 0)
            {
                StartCoroutine("Coroutine_Time");
            }
        }
    }

    // 안드로이드에서 뒤로가기 버튼을 사용할 때 호출된다.
    public override bool AndroidBackBtn()
    {
        if( m_BoxEvent != null )
        {
            // No 에 대한 콜백을 호출한다.
            m_BoxEvent(false);
        }

        Global.WindowMgr.DecPopupCount(this);
        NGUITools.Destroy(gameObject);
        return true;
    }

    public int GetDepth()
    {
        return m_WindowPanel.depth;
    }

    public void SetDepth(int Depth)
    {
        m_WindowPanel.depth = Depth;
    }

    void PopDisplayStack()
    {
        if (m_bPopDisplayStack == false)
        {
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MsgBox);
            m_bPopDisplayStack = true;
        }
    }

    public void CreateMsgBox( string BoxText, EMSG_BOX_STYLE BoxStyle, MsgBoxEvent BoxEvent )
    {
        m_TextLable.text = BoxText;
        m_BoxEvent = BoxEvent;

        m_YesButton.gameObject.SetActive(false);
        m_NoButton.gameObject.SetActive(false);
        m_OkButton.gameObject.SetActive(false);

        if (BoxStyle == EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK)
        {
            m_OkButton.gameObject.SetActive(true);
        }
        else
        {
            m_YesButton.gameObject.SetActive(true);
            m_NoButton.gameObject.SetActive(true);
        }
    }

    public void CreateMsgBox(string BoxText, float CoolTime, EMSG_BOX_STYLE BoxStyle, MsgBoxEvent BoxEvent)
    {
        m_BoxText = BoxText;
        m_TextLable.text = BoxText;
        m_BoxEvent = BoxEvent;

        m_YesButton.gameObject.SetActive(false);
        m_NoButton.gameObject.SetActive(false);
        m_OkButton.gameObject.SetActive(false);

        m_CoolTime = CoolTime;
        // The start time is taken at creation, so the countdown runs from here even if the box is
        // activated later.
        m_CoolStartTime = Time.time;

        if (BoxStyle == EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK)
        {
            m_OkButton.gameObject.SetActive(true);
        }
        else
        {
            m_YesButton.gameObject.SetActive(true);
            m_NoButton.gameObject.SetActive(true);
        }

        // An already visible box restarts its timer, so only one coroutine runs and it uses the
        // new text and time.
        if (IsActive())
        {
            StopCoroutine("Coroutine_Time");
            StartCoroutine("Coroutine_Time");
        }
    }

    public void OnBtnYes()
    {
        // The window is deactivated before the callback runs and destroyed after it.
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

    public void OnBtnOK()
    {
        SetActiveWindow(false);

        if (m_BoxEvent != null)
        {
            m_BoxEvent(true);
        }

        NGUITools.Destroy(gameObject);
    }

    IEnumerator Coroutine_Time()
    {
        WaitForSeconds Wait = new WaitForSeconds(1f);

        while (true)
        {
            // E.g. CoolTime 10 with 3.4 s elapsed leaves 6.6, shown as "(6)"; once it reaches 0 or
            // less the box answers false and destroys itself.
            float CoolTime = m_CoolTime - (Time.time - m_CoolStartTime);
            SB.Clear();
            SB.Append(m_BoxText);
            SB.AppendFormat(" ({0})", Mathf.FloorToInt(CoolTime));
            m_TextLable.text = SB.ToString();

            if (CoolTime <= 0f)
            {
                SetActiveWindow(false);
                if (m_BoxEvent != null)
                {
                    m_BoxEvent(false);
                }

                NGUITools.Destroy(this.gameObject);
                yield break;
            }

            yield return Wait;
        }
    }

    public void ResizeHeight()
    {
        // If the label is taller than 182 minus the font size, the first child sprite grows by the
        // overflow plus one font size; e.g. font 20 gives a limit of 162, and a label height of
        // 200 adds 38 + 20 = 58.
        int MaxSize = m_iMaxTextLabelSize - m_TextLable.fontSize;

        if (m_TextLable.height > MaxSize)
        {
            float Resize = m_TextLable.localSize.y - MaxSize;

            UISprite sprite = gameObject.GetComponentInChildren<UISprite>();

            if (null != sprite)
            {
                sprite.height = (int)(sprite.height + Resize + m_TextLable.fontSize);
            }
        }
    }

    public void EnableGuide(EGUIDE_STEP step, MonoBehaviour target, string FunctionName, out UIWidget widget)
    {
        widget = null;

        switch (step)
        {
            // Step 43 disables the No button component, adds the guide target's method to Yes, and
            // returns a widget found in the Yes button's children; other steps log an error.
            case EGUIDE_STEP.STEP_43:
                {
                    m_NoButton.enabled = false;

                    widget = m_YesButton.GetComponentInChildren<UIWidget>();

                    EventDelegate ptr = new EventDelegate(target, FunctionName);
                    m_YesButton.onClick.Add(ptr);
                }
                break;

            default:
                Debug.LogError("Out of Range... " + step);
                return;
        }
    }
}
