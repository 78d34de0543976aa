/*
 * Bundles one achievement row's state: current experience, a previous id, optional definition,
 * progress and info structs, a reward list and an ahead-state flag; Index simply reads and writes
 * m_Idx.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CAchieveCashListData : IReuseCellData
{
    private int m_Idx = 0;
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }

    public uint m_AchieveCurExp = 0;
    public ushort m_iBeforeId = 0;

    public System.Nullable<SAchieveDEF> m_AchieveDef = null;
    public System.Nullable<SAchieveProcess> m_AchieveProcess = null;
    public List<SAchieveReward> m_AchieveReward = null;
    public System.Nullable<PacketDataDef.SYN_ACHIEVE_INFO> m_AchieveInfo = null;
    public bool m_bAheadState = false;
    public CAchieveCashListData()
    {
    }

}
