/*
 * Grid cell holding one language choice; Index is fixed at 0.
 */
using UnityEngine;

public class CLanguageSelectCellData : IReuseCellData
{
    public ELANGUAGE_TYPE m_Type;

    public int Index
    {
        get { return 0; }
        set { }
    }
}
