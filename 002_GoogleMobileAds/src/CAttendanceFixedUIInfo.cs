/*
 * Shows one attendance reward cell: the day number, the reward icon and amount, the received and
 * complete marks, and a VIP bonus badge. Init caches the reward row and refreshes every part, with
 * InitUIInfo first because it lazily creates the icon that later steps use. Received state comes
 * from AttendanceMgr for the reward's Id and Attend pair. A click either requests the reward from
 * the server, when AttendanceMgr reports it can be received, or opens a tooltip for the reward.
 */
using UnityEngine;

public class CAttendanceFixedUIInfo : MonoBehaviour
{
    /// <summary>
    /// Created once by InitUIInfo and reused on later Init calls.
    /// </summary>
    CIcon2D                   m_Icon2D;

    public TweenColor         m_RecvMark = null;

    public UILabel            m_AttendanceDayLabel  = null;
    public UILabel            m_AmountLabel         = null;
    public GameObject         m_InvenBack           = null;
    public UISprite           m_AttendBack          = null;

    public TweenScale         m_CompleteTween       = null;
    public UISprite           m_CompleteSprite      = null;

    public UISprite           m_VipMark             = null;
    public UILabel            m_VipBonus            = null;

    SAttendReward? m_AttendReward = null;

    /// <summary>
    /// Attend of the cached reward, or 0 when none is set.
    /// </summary>
    public ushort Attend
    {
        get
        {
            if (false == m_AttendReward.HasValue)
                return 0;

            return m_AttendReward.Value.Attend;
        }
    }

    // init
    //-----------------------------------------------------------------------------
    public void Init(SAttendReward? AttendRwdData)
    {
        m_AttendReward = AttendRwdData;
        UpdateWeekAttendInfo();
    }
    private void UpdateWeekAttendInfo()
    {
        // Without a reward nothing is refreshed, so the cell keeps whatever it showed before.
        if (false == m_AttendReward.HasValue)
            return;

        InitUIInfo();
        SetRecvMark();
        SetCompleteMark();
        SetAttendTitleBack();
        SetIcon();
        SetVip();
    }
    private void InitUIInfo()
    {
        m_AttendanceDayLabel.text = string.Empty;

        m_CompleteTween.gameObject.SetActive(false);
        m_RecvMark.gameObject.SetActive(false);

        // The icon is created under m_InvenBack on the first refresh only, at 70 by 70 with font
        // size 10.
        if (null == m_Icon2D)
        {
            m_Icon2D = Global.WindowMgr.CreateIcon2D(m_InvenBack, this).GetComponent<CIcon2D>();
            m_Icon2D.m_FontSize = 10;
            m_Icon2D.SetSize(70, 70);
        }

        // The day shown is Attend modulo the reward count for this Id, plus 1. With Attend 8 and a
        // count of 7 the label reads 2, and Attend 0 reads 1.
        m_AttendanceDayLabel.text = string.Format("{0}", m_AttendReward.Value.Attend % IGlobal.DataMgr.GetAttendRewardMax(m_AttendReward.Value.Id) + 1);
    }
    private void SetRecvMark()
    {
        // The mark's tween restarts from the beginning on every refresh where the reward can be
        // received.
        if (Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
        {
            m_RecvMark.gameObject.SetActive(true);
            m_RecvMark.ResetToBeginning();
            m_RecvMark.PlayForward();
        }
        else
            m_RecvMark.gameObject.SetActive(false);
    }
    private void SetAttendTitleBack()
    {
        // Received entries are dimmed to 30% alpha.
        if (Global.AttendanceMgr.IsRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
            m_AttendBack.alpha = 0.3f;
        else
            m_AttendBack.alpha = 1.0f;
    }
    private void SetCompleteMark()
    {
        // Does nothing when the entry is not yet received; InitUIInfo has already hidden the tween
        // object.
        if (Global.AttendanceMgr.IsRecved(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
        {
            if (m_CompleteSprite.gameObject.activeSelf == false)
                m_CompleteSprite.gameObject.SetActive(true);

            // Animates only for the last received entry while the Id's new-receive flag is set.
            // PlayCompleteMark clears that flag, so the animation plays once and later refreshes
            // take the static path.
            if (Global.AttendanceMgr.IsNewAttendRecvforDirect(m_AttendReward.Value.Id) &&
                Global.AttendanceMgr.IsLastRecved(m_AttendReward.Value.Id,m_AttendReward.Value.Attend))
                PlayCompleteMark();
            else
                NonePlayCompleteMark();
        }
    }
    /// <summary>
    /// Uses m_Icon2D, so it must run after InitUIInfo. Replays the scale tween from the start,
    /// enables the icon button and clears the new-receive flag.
    /// </summary>
    public void PlayCompleteMark()
    {
        if (false == m_CompleteTween.enabled)
            m_CompleteTween.enabled = true;

        m_CompleteSprite.color = Color.white;
        m_CompleteTween.ResetToBeginning();
        m_CompleteTween.PlayForward();
        m_Icon2D.m_Button.isEnabled = true;

        Global.AttendanceMgr.SetNewAttendRecvforDirect(m_AttendReward.Value.Id, false);
    }
    /// <summary>
    /// Static complete state: the tween is disabled so the scale does not animate, the sprite is
    /// tinted dark grey (0.25), and the icon button is disabled.
    /// </summary>
    private void NonePlayCompleteMark()
    {
        if (true == m_CompleteTween.enabled)
            m_CompleteTween.enabled = false;

        m_Icon2D.m_Button.isEnabled = false;
        m_CompleteTween.gameObject.SetActive(true);
        m_CompleteSprite.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
        m_CompleteTween.enabled = false;
        m_Icon2D.m_Button.isEnabled = false;
    }
    private void SetIcon()
    {
        // Interface text 217 is a format string filled with the reward amount.
        string AmountText = string.Format(IGlobal.DataMgr.GetInterFaceText(217), m_AttendReward.Value.Amount);
        // The amount label is written only when the definition is found. Otherwise, and in the
        // default case, it keeps its previous text.
        switch ((EPROPERTY_TYPE)m_AttendReward.Value.Type)
        {
            case EPROPERTY_TYPE.BOOTY:
                SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(m_AttendReward.Value.ItemId);
                if (bootyDef.HasValue)
                {
                    m_Icon2D.SetBooty(bootyDef);
                    m_AmountLabel.text = AmountText;
                }
                break;
            case EPROPERTY_TYPE.ITEM:
                SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(m_AttendReward.Value.ItemId);
                if (itemDef.HasValue)
                {
                    m_Icon2D.SetItem(itemDef);
                    m_AmountLabel.text = AmountText;
                }
                break;
            case EPROPERTY_TYPE.POINT:
                SPointDEF? pointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)m_AttendReward.Value.ItemId);
                if (pointDef.HasValue)
                {
                    m_Icon2D.SetPoint(pointDef);
                    m_AmountLabel.text = AmountText;
                }
                break;
            default:
                m_Icon2D.SetDefaultSprite();
                break;
        }
    }
    private void SetVip()
    {
        // Hidden first, so a zero bonus or a grade without a badge leaves it off.
        m_VipMark.gameObject.SetActive(false);
        // 보너스가 있는경우
        if (m_AttendReward.Value.TicketBonus != 0.0f)
        {
            // NORMAL and SILVER show badge sprites 2000 and 2001 with the bonus as a multiplier,
            // so TicketBonus 0.5 shows 1.5 through text 217. PLATINUM, DIAMOND and GOLD show no
            // badge, and m_VipBonus is not updated for them.
            switch ((EVIP_TYPE)m_AttendReward.Value.TicketGrade)
            {
                // 표시없음
                case EVIP_TYPE.PLATINUM:
                case EVIP_TYPE.DIAMOND:
                case EVIP_TYPE.GOLD:
                    m_VipMark.gameObject.SetActive(false);
                    break;
                case EVIP_TYPE.NORMAL:
                    m_VipMark.gameObject.SetActive(true);
					IGlobal.DataMgr.SetAtlasSprite(2000, m_VipMark);
                    m_VipBonus.text = string.Format(IGlobal.DataMgr.GetInterFaceText(217), m_AttendReward.Value.TicketBonus + 1.0f);
                    break;
                case EVIP_TYPE.SILVER:
                    m_VipMark.gameObject.SetActive(true);
					IGlobal.DataMgr.SetAtlasSprite(2001, m_VipMark);
                    m_VipBonus.text = string.Format(IGlobal.DataMgr.GetInterFaceText(217), m_AttendReward.Value.TicketBonus + 1.0f);
                    break;
            }
        }
    }
    public void OnClick()
    {
        if(false == m_AttendReward.HasValue)
            return;
        // Nothing happens when no attendance definition exists for this Id.
        SAttendDef? Def = IGlobal.DataMgr.GetAttendDef(m_AttendReward.Value.Id);
        if (Def.HasValue)
        {
            if (Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend))
            {
                // The waiting window is shown before the reward request is sent.
                Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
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
        if (false == m_AttendReward.HasValue)
            return;

        SAttendDef? Def = IGlobal.DataMgr.GetAttendDef(m_AttendReward.Value.Id);
        if (Def.HasValue)
        {
            // Icon clicks request the reward only when the definition's Attrib is also 0;
            // otherwise they fall back to the tooltip.
            if (Global.AttendanceMgr.IsRecv(m_AttendReward.Value.Id, m_AttendReward.Value.Attend) && (Def.Value.Attrib == 0))
            {
                Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                Global.NetworkMgr.ReqAttendReward(m_AttendReward.Value.Id);
            }
            else
            {
                OnRewardClick();
            }
        }
    }

    /// <summary>
    /// Reads m_AttendReward.Value without a check, so callers must make sure a reward is set, as
    /// both click handlers do. Booty and item tooltips need their definitions, points pass the type
    /// and amount directly, and other types show nothing.
    /// </summary>
    public void OnRewardClick()
    {
        switch ((EPROPERTY_TYPE)m_AttendReward.Value.Type)
        {
            case EPROPERTY_TYPE.BOOTY:
                SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(m_AttendReward.Value.ItemId);
                if (bootyDef.HasValue)
                {
                    Global.BootyMgr.ShowToolTip(bootyDef);
                }
                break;
            case EPROPERTY_TYPE.ITEM:
                SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(m_AttendReward.Value.ItemId);
                if (itemDef.HasValue)
                {
                    Global.ItemMgr.ShowSimpleToolTip(itemDef);
                }
                break;
            case EPROPERTY_TYPE.POINT:
                CCurrencyManager.ShowToolTip((EPOINT_TYPE)m_AttendReward.Value.ItemId, m_AttendReward.Value.Amount);
                break;
        }
    }
}
