using UnityEngine;

/// <summary>
/// One row (cell) of a UIReuseGrid. The grid makes one cell per data item and calls UpdateData
/// with the item whenever the list is refreshed; Index is the item's position in the grid's list
/// (cells may answer their data's own index instead).
/// </summary>
public abstract class UIReuseScrollViewCell : MonoBehaviour
{
    private int m_Index = -1;

    public virtual int Index
    {
        get { return m_Index; }
    }

    public abstract void UpdateData(IReuseCellData CellData);

    /// <summary>
    /// Called by the grid before UpdateData.
    /// </summary>
    public void SetIndex(int Index)
    {
        m_Index = Index;
    }
}
