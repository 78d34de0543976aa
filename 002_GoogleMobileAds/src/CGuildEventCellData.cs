/*
 * Grid cell for one guild event with its type and window; Index is stored as set.
 */
using UnityEngine;

public class CGuildEventCellData : IReuseCellData
{
    public ushort m_EventType;
    public SGuildEvent? m_EventData = null;
    public CGuildEventWindow m_Win;

    private int m_Idx;
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }
}
