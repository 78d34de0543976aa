/*
 * Holds one achievement row with current and maximum experience, definition and process ids, an
 * update byte flag and a name; Index is backed by m_Idx.
 */
using System;
using UnityEngine;

public class CAchieveHeroListdata : IReuseCellData
{
    private int m_Idx = 0;
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }

    public uint m_AchieveCurExp = 0;
    public uint m_AchieveMaxExp = 0;
    public ushort m_AchieveDefId;
    public ushort m_ProcessId;
    public byte m_bRecvUpdate = 0;
    public string m_AchieveName;

    public CAchieveHeroListdata()
    {
    }

}
