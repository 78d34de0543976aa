/*
 * Fills one row of the guild search list. The row is either a placeholder message or a guild entry
 * with rank, name, level, members, join rule, recruit text and a join button. UpdateData selects
 * the layout by the row's ECELLTYPE and then tints the background by the same type. For entries,
 * the guild level is computed from the guild's experience, and its level definition is kept in
 * m_GuildLev for the member limit. OnbtnClick either cancels a pending application at once or asks
 * before sending a join request, starting the waiting window before each request.
 */
using UnityEngine;

public class CGuildInfoCell : UIReuseScrollViewCell
{
    public UILabel m_RankLabel;
    public UILabel m_GuildNameLabel;
    public UILabel m_GuildLevelLabel;
    public UILabel m_GuildMemberCntLabel;
    public UILabel m_GuildJoinTypeLabel;
    public UILabel m_RecuitLabel;
    public UILabel m_TextLabel;
    public UISprite m_Back;

    public CButtonControl m_GuildJoinBtn;

    /// <summary>
    /// Level definition of the current row's guild, null when no definition exists for the computed
    /// level; it is set again on each UpdateData for entry rows.
    /// </summary>
    private SGuildLev? m_GuildLev;
    private CGuildInfoCelldata m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CGuildInfoCelldata;

        // Both entry types share one layout and differ only in background colour; the placeholder
        // type hides every entry widget.
        switch (m_Data.m_InfoType)
        {
            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT_NONE:
                SetSubScriptNone();
                break;

            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT:
            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_NORMAL:
                {
                    // CalcGuildLev is called with 1 and the guild's experience, and SetGuildInfo
                    // repeats the same call for the level text.
                    m_GuildLev = IGlobal.DataMgr.GetGuildLev(Global.GuildMgr.CalcGuildLev(1, m_Data.m_GuildExp));
                    
                    // Every widget is reactivated because a recycled row may have been a
                    // placeholder that hid them.
                    m_TextLabel.gameObject.SetActive(false);
                    m_RankLabel.gameObject.SetActive(true);
                    m_GuildNameLabel.gameObject.SetActive(true);
                    m_GuildLevelLabel.gameObject.SetActive(true);
                    m_GuildMemberCntLabel.gameObject.SetActive(true);
                    m_GuildJoinTypeLabel.gameObject.SetActive(true);
                    m_RecuitLabel.gameObject.SetActive(true); 
                    m_GuildJoinBtn.gameObject.SetActive(true);

                    SetGuildInfo();
                    SetBtnState();
                }
                break;
        }

        SetBackGround();  
    }

    void SetGuildInfo()
    {
        // guild Rank
        if (m_Data.m_GuildRank == uint.MaxValue)
        {
            // uint.MaxValue marks an unranked guild, which shows a dash.
            m_RankLabel.text = "-";
        }
        else
        {
            m_RankLabel.text = m_Data.m_GuildRank.DisplayWithSuffix();
        }

        // guild name
        m_GuildNameLabel.text = string.Format("{0}",m_Data.m_GuildName);

        // guild level
        m_GuildLevelLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(4147), 
            Global.GuildMgr.CalcGuildLev(1, m_Data.m_GuildExp));

        // guild mamber count
        if (m_GuildLev != null)
        {
            // Without a level definition the member label is not written and keeps its earlier
            // text.
            m_GuildMemberCntLabel.text = string.Format(
                IGlobal.DataMgr.GetInterFaceText(4148),
                m_Data.m_GuildMemberCnt,
                m_GuildLev.Value.TotalMemberCnt);
        }

        //guild join type
        switch ((EGUILD_JOIN_STATE)m_Data.m_GuildJoinState)
        {
            // Join states other than these three leave the label as it was.
            case EGUILD_JOIN_STATE.LEV:
                m_GuildJoinTypeLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), m_Data.m_NeedCharLev);
                break;

            case EGUILD_JOIN_STATE.APPROVE:
                m_GuildJoinTypeLabel.text = IGlobal.DataMgr.GetInterFaceText(4097);
                break;

            case EGUILD_JOIN_STATE.ALLOW:
                m_GuildJoinTypeLabel.text = IGlobal.DataMgr.GetInterFaceText(4099);
                break;
        }
        m_RecuitLabel.text = m_Data.m_RecruitMsg;


    }


    void SetBtnState()
    {
        // A player already in a guild sees the join caption greyed out on every row.
        if (Global.GuildMgr.GuildId != 0)
        {
            m_GuildJoinBtn.SetText(IGlobal.DataMgr.GetInterFaceText(4032));
            m_GuildJoinBtn.m_Button.isEnabled = false;
        }
        else
        {
            // A join wait of 1 marks a pending application; the button then shows caption 4053 in
            // red, and a press cancels instead of joining.
            if (m_Data.m_GuildJoinWait == 1)
            {
                m_GuildJoinBtn.SetText(IGlobal.DataMgr.GetInterFaceText(4053));
                m_GuildJoinBtn.m_Button.isEnabled = true;
                m_GuildJoinBtn.m_Button.defaultColor = Color.red;
            }
            else
            {
                m_GuildJoinBtn.SetText(IGlobal.DataMgr.GetInterFaceText(4032));
                m_GuildJoinBtn.m_Button.isEnabled = true;
                m_GuildJoinBtn.m_Button.defaultColor = Color.white;
            }
        }
    }

    // 부모와 자식이 없을때 해당 문구 출력
    void SetSubScriptNone()
    {
        m_TextLabel.gameObject.SetActive(true);
        m_TextLabel.text = IGlobal.DataMgr.GetInterFaceText(4156);

        m_RankLabel.gameObject.SetActive(false);
        m_GuildNameLabel.gameObject.SetActive(false);
        m_GuildLevelLabel.gameObject.SetActive(false);
        m_GuildMemberCntLabel.gameObject.SetActive(false);
        m_GuildJoinTypeLabel.gameObject.SetActive(false);
        m_RecuitLabel.gameObject.SetActive(false);
        m_GuildJoinBtn.gameObject.SetActive(false);
    }

    // 길드 부모 자식 백그라운드 나누기
    void SetBackGround()
    {
        // The placeholder is tinted white, the sub row green and the normal row red; an unknown
        // type only logs an error.
        switch (m_Data.m_InfoType)
        {
            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT_NONE:
                m_Back.color = Color.white;
                break;

            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT:
                m_Back.color = Color.green;
                break;

            case CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_NORMAL :
                m_Back.color = Color.red;
                break;

            default:
                {
                    Debug.LogError("Out of Range");
                    return;
                }
        }
    }

    public void OnbtnClick()
    {
        // 가입 신청 상태
        if (m_Data.m_GuildJoinWait == 1)
        {
            // Cancelling needs no confirmation, while joining first asks with the guild name in
            // the message.
            Global.WindowMgr.WaitingWindow.Play();
            Global.NetworkMgr.ReqCancelJoinGuild(m_Data.m_GuildIdx);
        }
        //가입
        else
        {
            Global.WindowMgr.CreateMsgBox(
                string.Format(IGlobal.DataMgr.GetInterFaceText(4120), m_Data.m_GuildName), 
                EMSG_BOX_STYLE.YES_NO, 
                null, 
                delegate(bool bResult)
                {
                    if (bResult)
                    {
                        Global.WindowMgr.WaitingWindow.Play();
                        // Sent only after a yes answer, with the waiting window started just
                        // before the request.
                        Global.NetworkMgr.ReqJoinGuild(m_Data.m_GuildIdx);
                    }
                });

        }
    }

}
