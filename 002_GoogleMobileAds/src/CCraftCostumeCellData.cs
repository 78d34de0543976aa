/*
 * Grid cell pairing a costume item with its optional craft data; Index is stored as set.
 */
using UnityEngine;

public class CCraftCostumeCellData : IReuseCellData
{
    public CItem m_Item;
    public SItemCraft? m_CraftData;

    int m_idx;
    public int Index
    {
        get
        {
            return m_idx;
        }
        set
        {
            m_idx = value;
        }
    }
}
