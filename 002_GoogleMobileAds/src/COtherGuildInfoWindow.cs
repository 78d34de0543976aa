/*
 * Shows a summary of another guild and lets the player send a join request or cancel a pending
 * one. SetDefaultGuildInfo has to run before OnJoinGuild, because it stores the guild index and
 * wait flag that the button uses. Clear resets them to 0 and false.
 */
using UnityEngine;
using System;

public class COtherGuildInfoWindow : CWindow
{
	#region MyRegion
	public UILabel m_GuildLevLabel;
    public UILabel m_GuildNameLabel;
    public UILabel m_GuildRankLabel;
    public UILabel m_GuildMemberCntLabel;

    public UILabel m_GuildMasterLabel;
    public UILabel m_GuildJoinTypeLabel;

    public UILabel m_GuildInstructionLabel;

    public CButtonControl m_JoinGuildBtn;


    ulong m_iGuildIdx;
    /// <summary>
    /// True means a join request is already waiting, so the button cancels it instead of sending
    /// another.
    /// </summary>
    bool m_bJoinWaitState = false;

    #endregion


    #region Override

    protected override void InitWindow()
    {
    }

	public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive == true)
        {

        }
    }
    #endregion

    public void Clear()
    {
        m_GuildLevLabel.text = string.Empty;
        m_GuildNameLabel.text = string.Empty;
        m_GuildRankLabel.text = string.Empty;
        m_GuildMemberCntLabel.text = string.Empty;

        m_GuildMasterLabel.text = string.Empty;
        m_GuildJoinTypeLabel.text = string.Empty;

        m_GuildInstructionLabel.text = string.Empty;

        m_iGuildIdx = 0;

        m_bJoinWaitState = false;
    }

    public void SetDefaultGuildInfo(string GuildName, string GuildRank, string GuildLev, string JoinType
                                   , UInt16 MemberCnt, ulong GuildIdx , bool bJoinWaitState)
    {
        m_bJoinWaitState = bJoinWaitState;
        m_iGuildIdx = GuildIdx;

        m_GuildNameLabel.text = GuildName;
        m_GuildLevLabel.text = GuildLev;
        m_GuildRankLabel.text = GuildRank;
        // Interface text 47 is the format for the member count, which is its only argument.
        m_GuildMemberCntLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(47), MemberCnt);

        m_GuildJoinTypeLabel.text = JoinType;
    }

    #region Btn
    public void OnCloseWindow()
    {
        SetActiveWindow(false);
    }

    /// <summary>
    /// Either request shows the waiting window first. The window then closes at once, without
    /// waiting for the reply.
    /// </summary>
    public void OnJoinGuild()
    {

		if (m_bJoinWaitState)
		{
			Global.WindowMgr.WaitingWindow.Play(true, true, false);
			Global.NetworkMgr.ReqCancelJoinGuild(m_iGuildIdx);
		}
		else
		{
			Global.WindowMgr.WaitingWindow.Play(true, true, false);
			Global.NetworkMgr.ReqJoinGuild(m_iGuildIdx);
		}


        SetActiveWindow(false);
    }


    #endregion
}
