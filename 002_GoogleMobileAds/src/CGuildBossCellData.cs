/*
 * Grid cell for one guild boss entry, its reward-received flag and its window; Index is stored.
 */
using UnityEngine;

public class CGuildBossCellData : IReuseCellData
{
    public SGuildBoss? m_GuildBossData = null;
    public bool m_bRewardRecv = false;
    public CGuildBossWindow m_GuildBossWin;

    private int m_Idx;
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }
}
