/*
 * Grid cell carrying one country definition; Index always reads 0 and ignores assignments.
 */
using UnityEngine;

public class CCountryCellData : IReuseCellData
{
    public SCountryDef? m_Def = null;
    public int Index
    {
        get { return 0; }
        set { }
    }
}
