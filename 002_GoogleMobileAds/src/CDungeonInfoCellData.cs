/*
 * Grid cell holding a dungeon definition and its window; Index round-trips through m_Idx.
 */
using UnityEngine;

public class CDungeonInfoCellData : IReuseCellData
{
    public CDungeonEnterWindow m_Window;
    public SIndunDEF? m_IndunDef = null;
    int m_Idx;

    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }
}
