/*
 * Shows a guild the player has applied to, with its name and member count, and sends a cancel
 * request for that guild when its button is pressed.
 */
using UnityEngine;

public class CGuildSubScriptCell : UIReuseScrollViewCell
{
    public UILabel m_GuildNameLabel;
    public UILabel m_GuildMemberCntLabel;

    private CGuildSubScriptCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
        m_Data = CellData as CGuildSubScriptCellData;
        m_GuildNameLabel.text = m_Data.m_GuildName;
        m_GuildMemberCntLabel.text = m_Data.m_MemberCnt.ToString();
	}

    public void OnBtnClick()
    {
        Global.WindowMgr.WaitingWindow.Play();
        Global.NetworkMgr.ReqCancelJoinGuild(m_Data.m_GuildIdx);
    }
}
