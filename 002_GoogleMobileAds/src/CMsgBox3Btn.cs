using System;
using UnityEngine;

/// <summary>
/// Three-button popup. Each button reports its result to the callback first, then closes the box
/// only if that button's close flag is set.
/// </summary>
public class CMsgBox3Btn : CWindow
{
    // Left 버튼 Text
    public UILabel m_LabelLeft;
    // Center 버튼 Text
    public UILabel m_LabelCenter;
    // Right 버튼 Text
    public UILabel m_LabelRight;
    // MsgBox 내용 Text
    public UILabel m_TextLable;
    // Left 버튼 재화 count Text
    public UILabel m_PointCountLabel;
    // Left 버튼 재화 타입 Sprite
    public UI2DSprite m_PointSprite;
    // Left 버튼 오브젝트
    public GameObject m_ButtonLeft;
    // Center 버튼 오브젝트
    public GameObject m_ButtonCenter;
    // Right 버튼 오브젝트
    public GameObject m_ButtonRight;

    private UIPanel m_WindowPanel;
    // 넘겨줄 델리게이트 이벤트 ( 1:Left, 2:Center, 3:Right )
    private System.Action<EMsgBox3Btn_Result> m_BoxEvent;
    // MsgBox close 유무
    private bool m_bLeftClose = true;
    private bool m_bCenterClose = true;
    private bool m_bRightClose = true;

    protected override void InitWindow()
    {
        m_WindowPanel = GetComponent<UIPanel>();
    }

    /// <summary>
    /// Back key path: reports Close, then releases the popup count and destroys the object
    /// directly, without going through SetActiveWindow(false).
    /// </summary>
    public override bool AndroidBackBtn()
    {
        if (m_BoxEvent != null)
        {
            m_BoxEvent(EMsgBox3Btn_Result.Close);
        }

        Global.WindowMgr.DecPopupCount(this);
        NGUITools.Destroy(gameObject);
        return true;
    }

    // 창 활성화
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // 창 비활성화
        if (!bActive)
        {
            Global.WindowMgr.DecPopupCount(this);
            //UI Window Display 스택에서 pop
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.MsgBox3);
        }
        // 창 활성화
        else
        {
            // The panel depth comes from the manager's popup count, so each newly opened popup
            // draws above the ones before it.
            m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);
            //UI Window Display 스택에 push
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.MsgBox3, this); ;
        }
    }

    // MsgBox 내용 출력
    public void CreateMsgBox(string BoxText, string LeftText, string CneterText, string RightText, System.Action<EMsgBox3Btn_Result> BoxEvent)
    {
        m_TextLable.text = BoxText;
        m_LabelLeft.text = LeftText;
        m_LabelCenter.text = CneterText;
        m_LabelRight.text = RightText;
        m_BoxEvent = BoxEvent;
    }

    // 클로즈 유무 설정
    public void SetClose(bool bLeftClose, bool bCenterClose, bool bRightClose)
    {
        m_bLeftClose = bLeftClose;
        m_bCenterClose = bCenterClose;
        m_bRightClose = bRightClose;
    }

    // 각각의 버튼 오브젝트 활성화 유무 설정
    public void SetBtnOnOff(bool LeftOnOff, bool CenterOnOff, bool RightOnOff)
    {
        m_ButtonLeft.SetActive(LeftOnOff);
        m_ButtonCenter.SetActive(CenterOnOff);
        m_ButtonRight.SetActive(RightOnOff);
    }

    // Left 버튼 재화 설정
    public void SetLeftBtnPoint(EPOINT_TYPE LeftPointType, Int64 LeftBalance)
    {
        // Both icon and count are hidden first. They reappear only when the point type has a
        // definition and the balance is positive, so zero or negative hides them.
        SPointDEF? pointDEF = IGlobal.DataMgr.GetPointDef(LeftPointType);
        m_PointSprite.gameObject.SetActive(false);
        m_PointCountLabel.gameObject.SetActive(false);

        if (pointDEF != null && LeftBalance > 0)
        {
            m_PointSprite.gameObject.SetActive(true);
            m_PointCountLabel.gameObject.SetActive(true);
            IGlobal.DataMgr.SetAtlasSprite2D(pointDEF.Value.IconId, m_PointSprite);
            m_PointCountLabel.text = string.Format("{0}", LeftBalance);        
        }
    }

    // Left 버튼 클릭
    public void OnBtnLeft()
    {
        // The callback runs before Close, so the handler sees the box still active and can open
        // another popup.
        if (m_BoxEvent != null)
        {
            m_BoxEvent(EMsgBox3Btn_Result.Left);
        }

        if(m_bLeftClose)
        {
            Close();
        }
    }

    // Center 버튼 클릭 
    public void OnBtnCenter()
    {
        if (m_BoxEvent != null)
        {
            m_BoxEvent(EMsgBox3Btn_Result.Center);
        }

        if (m_bCenterClose)
        {
            Close();
        }
    }

    // Right 버튼 클릭 
    public void OnBtnRight()
    {
        if (m_BoxEvent != null)
        {
            m_BoxEvent(EMsgBox3Btn_Result.Right);
        }

        if (m_bRightClose)
        {
            Close();
        }
    }

    // 닫기 버튼 클릭
    public void OnBtnClose()
    {
        if (m_BoxEvent != null)
        {
            m_BoxEvent(EMsgBox3Btn_Result.Close);
        }

        Close();
    }

    // MsgBox 닫기
    public void Close()
    {
        // Deactivating first runs OnActive(false), which releases the popup count and pops the
        // display stack before the object is destroyed.
        SetActiveWindow(false);
        NGUITools.Destroy(gameObject);
    }
}
