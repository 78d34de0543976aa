/*
 * Displays one day's cell in a weekly attendance reward list and turns taps on it into either a
 * reward request to the server or a tooltip. Init stores the day's reward record and rebuilds the
 * whole cell: title, hidden marks, received stamp, background and reward icon with its label. The
 * reward icon is created on the first rebuild and reused by later Init calls. Received state is
 * read from Global.AttendanceMgr on every rebuild, so calling Init again after a reward arrives
 * refreshes the cell.
 */
using UnityEngine;
using System;

public class CWeekAttendInfo : MonoBehaviour
{
    public UILabel m_TitleLabel;
    public UILabel m_RewardLabel;
    public UISprite m_CellBack;
    public TweenScale m_CompleteTween;
    public UISprite m_CompleteSprite;
    public TweenColor m_RecvMark;
    public GameObject m_RewardBack;
    CIcon2D m_Icon2D = null;
    /// <summary>
    /// Null until Init supplies a record; while null, the rebuild and both click handlers return at
    /// once.
    /// </summary>
    SAttendReward? m_AttendReward = null;

    //////////////////////////////////////////////////////////////////
    public ushort Attend
    {
        get
        {
            // An empty cell also reports 0, so callers cannot tell it apart from a cell whose
            // Attend is 0.
            if (m_AttendReward == null) return 0;
            return m_AttendReward.Value.Attend;
        }
    }

    //////////////////////////////////////////////////////////////////
    public void Init(SAttendReward? AttendRwdData)
    {
        m_AttendReward = AttendRwdData;        
       
        // If AttendRwdData is null, the rebuild stops at once and the labels, sprites and icon
        // keep whatever the previous Init drew.
        UpdateWeekAttendInfo();
    }
    void UpdateWeekAttendInfo()
    {
        if (m_AttendReward == null) return;

        // InitUIInfo must run first: it creates m_Icon2D, which SetCompleteMark and SetIcon
        // dereference.
        InitUIInfo();
        SetRecvMark();
        SetCompleteMark();
        SetBackGround();
        SetIcon();
    }
    void InitUIInfo()
    {
        // Attend is shown plus one, so Attend 0 is shown as 1 in interface text 33.
        m_TitleLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(33), m_AttendReward.Value.Attend + 1);
        m_RewardLabel.text = string.Empty;
        m_RecvMark.gameObject.SetActive(false);
        m_CompleteTween.gameObject.SetActive(false);

        // The icon is created only on the first rebuild; later Init calls reuse it and only change
        // its contents in SetIcon.
        if (null == m_Icon2D)
        {
            m_Icon2D = Global.WindowMgr.CreateIcon2D(m_RewardBack, this).GetComponent<CIcon2D>();
            m_Icon2D.m_FontSize = 10;
            m_Icon2D.SetSize(80, 80);
        }
    }

    void SetRecvMark()
    {
        m_RecvMark.gameObject.SetActive(false);
    }
    void SetCompleteMark()
    {
       
        // When the day is not received, this method changes neither the complete sprite nor the
        // icon button.
        if (Global.AttendanceMgr.IsRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
        {
            if(false == m_CompleteSprite.gameObject.activeSelf)
            {
                m_CompleteSprite.gameObject.SetActive(true);
            }

            // The stamp animation plays only for the last received day while the new-receive flag
            // is set. PlayCompleteMark clears that flag, so the animation runs once and later
            // rebuilds draw the static grey stamp.
            if (Global.AttendanceMgr.IsNewAttendRecvforDirect(m_AttendReward.Value.Id))
            {
                if (Global.AttendanceMgr.IsLastRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
                {
                    PlayCompleteMark();
                }
                else
                {
                    NonePlayCompleteMark();
                }
            }
            else
            {
                NonePlayCompleteMark();
            }
        }
    }

    void PlayCompleteMark()
    {
        if (false == m_CompleteTween.enabled)
        {
            m_CompleteTween.enabled = true;
        }

        m_CompleteSprite.color = Color.white;        
        // The tween is reset before PlayForward, so it restarts from its first frame even if it
        // played before.
        m_CompleteTween.ResetToBeginning();
        m_CompleteTween.PlayForward();

        // Only the freshly animated cell keeps its icon button enabled; every other received cell
        // disables it in NonePlayCompleteMark.
        m_Icon2D.m_Button.isEnabled = true;

        Global.AttendanceMgr.SetNewAttendRecvforDirect(m_AttendReward.Value.Id, false);
    }

    void NonePlayCompleteMark()
    {
        if (false == m_CompleteTween.enabled)
        {
            m_CompleteTween.enabled = false;
        }      

        m_Icon2D.m_Button.isEnabled = false;
        // The tween object is shown but its tween is disabled below, so the stamp rests at its
        // current scale, dimmed to 25% grey.
        m_CompleteTween.gameObject.SetActive(true);
        m_CompleteSprite.color = new Color(0.25f, 0.25f, 0.25f, 1f);
        m_CompleteTween.enabled = false;
        m_Icon2D.m_Button.isEnabled = false;
        
    }

    
    void SetBackGround()
    {
        if (m_AttendReward == null) return;

        // Received days use atlas sprite 700 at 30% alpha; all other days use sprite 701 fully
        // opaque.
        if (Global.AttendanceMgr.IsRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
        {
            IGlobal.DataMgr.SetAtlasSprite(700, m_CellBack);
            m_CellBack.alpha = 0.3f;
        }
        else
        {
            IGlobal.DataMgr.SetAtlasSprite(701, m_CellBack);
            m_CellBack.alpha = 1f;
        }
    }

    void SetIcon()
    {
        // n0 adds group separators and no decimals, for example 12345 becomes "12,345" in an
        // English culture.
        string szAmount = string.Format("{0:n0}", m_AttendReward.Value.Amount);

        // Any type that is not listed falls to the default sprite, and the reward label stays
        // empty from InitUIInfo.
        switch ((EPROPERTY_TYPE)m_AttendReward.Value.Type)
        {
            case EPROPERTY_TYPE.BOOTY:
                SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef((byte)m_AttendReward.Value.ItemId);
                if (BootyDef != null)
                {
                    m_Icon2D.SetBooty(BootyDef, 0);
                    m_RewardLabel.text = InitRwdName(string.Format(IGlobal.DataMgr.GetInterFaceText(29), IGlobal.DataMgr.GetNameText(BootyDef.Value.NameId), szAmount));
                }
                break;
            case EPROPERTY_TYPE.ITEM:
                SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(m_AttendReward.Value.ItemId);
                if (ItemDef != null)
                {
                    m_Icon2D.SetItem(ItemDef, 0, true);
                    m_RewardLabel.text = InitRwdName(string.Format(IGlobal.DataMgr.GetInterFaceText(29), IGlobal.DataMgr.GetNameText(ItemDef.Value.NameId), szAmount));
                }
                break;
            case EPROPERTY_TYPE.POINT:
                SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_AttendReward.Value.ItemId);
                if (PointDef != null)
                {
                    m_Icon2D.SetPoint(PointDef, 0);
                    // Point rewards put the amount before the name, for example "1,000 " and then
                    // the point name, instead of using template 29.
                    m_RewardLabel.text = InitRwdName(string.Format("{0} {1}", szAmount, IGlobal.DataMgr.GetGameText(PointDef.Value.NameId)));
                }
                break;
            default:
                m_Icon2D.SetDefaultSprite();
                break;
        }
    }

    //////////////////////////////////////////////////////////////
    public void OnClick()
    {
        if (m_AttendReward == null) return;

        SAttendDef? AttendDef = IGlobal.DataMgr.GetAttendDef(m_AttendReward.Value.Id);
        if (AttendDef != null)
        {
            // When IsRecv is true, the waiting window is shown and the reward is requested from
            // the server by Id alone; otherwise a tooltip is shown.
            if (Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
            {
                Global.WindowMgr.WaitingWindow.Play(true, true);
                Global.NetworkMgr.ReqAttendReward(m_AttendReward.Value.Id);               
            }
            else
            {
                OnRewardClick();
            }
        }
        
    }


    public void OnIconClick(CBaseIcon Icon)
    {
        if (m_AttendReward == null) return;

        SAttendDef? AttendDef = IGlobal.DataMgr.GetAttendDef(m_AttendReward.Value.Id);
        if (AttendDef != null)
        {
            // Unlike OnClick, a tap on the icon requests the reward only when the attend
            // definition's Attrib is 0; any other Attrib value shows the tooltip instead.
            if (Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend) == true
                && AttendDef.Value.Attrib == 0)
            {
                Global.WindowMgr.WaitingWindow.Play(true, true);
                Global.NetworkMgr.ReqAttendReward(m_AttendReward.Value.Id);
            }
            else
            {
                OnRewardClick();
            }           
        }
    }

    void OnRewardClick()
    {
        // Types other than the three listed do nothing on a click.
        switch ((EPROPERTY_TYPE)m_AttendReward.Value.Type)
        {
            case EPROPERTY_TYPE.BOOTY:
                SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef((byte)m_AttendReward.Value.ItemId);
                if (BootyDef != null)
                {
                    Global.BootyMgr.ShowToolTip(BootyDef);
                }
                break;
            case EPROPERTY_TYPE.ITEM:
                SItemDEF? ItemDef = IGlobal.DataMgr.GetItemDef(m_AttendReward.Value.ItemId);
                if (ItemDef != null)
                {
                    Global.ItemMgr.ShowSimpleToolTip(ItemDef);
                }
                break;
            case EPROPERTY_TYPE.POINT:
                CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_AttendReward.Value.ItemId, (long)m_AttendReward.Value.Amount);
                break;
        }
    }

    //보상에서 [골드]를 제거한다.
    string InitRwdName(string szRwdNameThemp)
    {
        // Null or empty input returns null, and that null is assigned to the reward label.
        if (string.IsNullOrEmpty(szRwdNameThemp))
            return null;

        char Class = '[';           //아이콘 괄호안에 클래스 이름
        char ClassClose = ']';      //닫기 괄호

        int nIndex = szRwdNameThemp.IndexOf(Class, 0);
        if (nIndex != -1)
        {
            string sFront = szRwdNameThemp.Substring(0, nIndex);
            int nClassCloseIndex = szRwdNameThemp.IndexOf(ClassClose, nIndex + 1);
            if (nClassCloseIndex != -1)
            {
                // The length is the number of characters after the closing bracket, so sBack is
                // the whole remaining tail.
                string sBack = szRwdNameThemp.Substring((nClassCloseIndex + 1), (szRwdNameThemp.Length - 1) - (nClassCloseIndex));
                // Only the first bracketed segment is removed. For example, "Potion [Gold] x5"
                // becomes "Potion " plus " x5". A string made only of brackets, such as "[Gold]",
                // is returned unchanged, and so is a "[" with no "]" after it.
                if (!string.IsNullOrEmpty(sFront) || !string.IsNullOrEmpty(sBack))
                {
                    szRwdNameThemp = sFront + sBack;
                }
            }
        }
        return szRwdNameThemp;

    }
}
