/*
 * Shows a count label and a reusable grid of guild rows, each holding a guild index, member count
 * and name. Opening the window with an empty grid shows the waiting indicator and requests the
 * list from the network manager; SetSubScriptCount and AddSubScriptGuildInfo fill the label and
 * rows, and RemoveSubScriptGuild takes a row out and keeps the count in step.
 */
using UnityEngine;
using PacketDataDef;

public class CGuildSubSriptionWindow : CWindow
{
    public UILabel m_PresentConditionInfo;
    public UIReuseGrid m_Grid;

    /// <summary>
    /// Count shown in m_PresentConditionInfo; it never drops below zero on removal.
    /// </summary>
    ushort m_iCount;

    protected override void InitWindow()
    {
        m_Grid.InitData();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        // Requests only while the grid is empty, so reopening a filled window reuses the existing
        // rows.
        if (bActive && 0 == m_Grid.MaxCellData)
        {
            Global.WindowMgr.WaitingWindow.Play(true);
            Global.NetworkMgr.ReqJoinWaitGuildInfo();
        }
    }

    public void Clear()
    {
        m_PresentConditionInfo.text = string.Empty;
        m_Grid.ClearItem();
    }

    public void SetSubScriptCount(ushort iCount)
    {
        m_iCount = iCount;
        string str = string.Format("{0}", m_iCount);
        m_PresentConditionInfo.text = str;
    }

    public void AddSubScriptGuildInfo(JOINWAITGUILDINFO JoinData)
    {
        CGuildSubScriptCellData cellData = new CGuildSubScriptCellData();
        cellData.m_GuildIdx = JoinData.Idx;
        cellData.m_MemberCnt = JoinData.MemberCnt;
        cellData.m_GuildName = JoinData.GuildName;

        m_Grid.AddItem(cellData);
    }

    /// <summary>
    /// Removes the guild's row and counts its application off; an id not in the list changes
    /// nothing.
    /// </summary>
    public void RemoveSubScriptGuild(ulong Idx)
    {
        if (null == m_Grid.CellListData)
            return;

        // Stops at the first row with a matching guild index, so at most one row is removed.
        for (int i = 0; i < m_Grid.MaxCellData; ++i )
        {
            CGuildSubScriptCellData cellData = m_Grid.GetCellData(i) as CGuildSubScriptCellData;

            if(cellData.m_GuildIdx == Idx )
            {
                m_Grid.RemoveItem(cellData);
                if (0 < m_iCount)
                    m_iCount -= 1;

                m_PresentConditionInfo.text = m_iCount.ToString();
                return;
            }
        }
    }
}
