/*
 * Grid cell holding one field definition; Index always reads 0.
 */
using UnityEngine;

public class CMonsterCollectMapCellData : IReuseCellData
{
    public int                   Index
    {
        get     { return 0; }
        set     {}
    }
    // 파싱데이터
    public SFieldDEF             FieldDef;
}
