/*
 * Grid cell for a pet item, its UI position and window; Index 0.
 */
using UnityEngine;

public class CPetCellData : IReuseCellData
{
    public CItem m_PetItem;
    public ushort UIPos;
    public CPetWindow m_ParentWin;
    public int Index {get{return 0;} set{}}
}
