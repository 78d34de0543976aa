/*
 * Grid cell describing one guild join request: the character index, name, level, class, gear
 * score, race and gender, plus the management window. Index is kept in m_Idx exactly as assigned.
 */
using UnityEngine;

public class CGuildJounRequestCellData : IReuseCellData
{
    public ulong m_CharacterIdx;
    public string m_CharName;
    public ushort m_Lev;
    public ushort m_Class;
    public uint m_GearScore;
    public ushort m_Race;
    public byte m_Gender;
    public CGuildManagementWindow m_Win;

    //-----------------------------------------------------------------------------
    //
    //	IReuseCellData Interface Method
    //
    //-----------------------------------------------------------------------------
    private int m_Idx;		// 슬롯 인덱스 번호(0~x)
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }
}
