/*
 * Grid cell pairing a booty definition with its CBooty; Index reads 0, separate from m_IDX.
 */
using UnityEngine;

public class CMonsterCollectCellData : IReuseCellData
{
    public int Index
    {
        get { return 0; }
        set { }
    }

    public int m_IDX;
    public SBootyDEF? m_Def = null;
    public CBooty m_Booty;
}
