/*
 * Grid cell pairing a booty definition with its CBooty; Index always 0.
 */
using UnityEngine;

public class CTransformCellData : IReuseCellData
{
    public SBootyDEF?   m_BootyDef = null;
    public CBooty       m_Booty;

    public int          Index
    {
        get { return 0; }
        set { }
    }
}
