/*
 * Grid cell for a making recipe entry. Its type, item, making and recipe ids all default to 0, and
 * it holds the owning window. Index is stored as assigned.
 */
using UnityEngine;

public class CMakeSlotData : IReuseCellData
{
    public ushort m_Type = 0;
    public ushort m_ItemId = 0;
    public ushort m_MakingId = 0;
    public ushort m_RecipeId = 0;
    public CMakingWindow m_Win;

    //-----------------------------------------------------------------------------
    //
    //	IReuseCellData Interface Method
    //
    //-----------------------------------------------------------------------------
    private int m_Idx;
    public int Index
    {
        get { return m_Idx; }
        set { m_Idx = value; }
    }
}
