/*
 * Grid cell holding a guiding cell type and a name; Index always reads 0.
 */
using UnityEngine;

public class CPurchaseGuidingItemCellData : IReuseCellData
{
    public ECASHPURCHASE_GUIDINGCELL_TYPE m_eCellType;
    public string                         m_szName;

    public int Index
    {
        get { return 0; }
        set { }
    }
}
