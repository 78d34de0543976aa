/*
 * Grid cell for one polishing ability line: its index, text and flag, plus the owning window.
 * Index is stored separately from m_iPolishingIdx.
 */
using UnityEngine;

public class CPolishingAbilityCellData : IReuseCellData
{
    public int                  m_iPolishingIdx     = 0;
    public string               m_AbilityText;
    public bool                 m_bPolishingIdx     = false;
    public CPolishingWindow     m_Win               = null;
    private int m_Idx;
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }
}
