using UnityEngine;

/// <summary>
/// One row (cell) of a UIReuseGrid. The grid makes one cell per data item and calls UpdateData
/// with the item whenever the list is refreshed.
/// </summary>
public abstract class UIReuseScrollViewCell : MonoBehaviour
{
    public abstract void UpdateData(IReuseCellData CellData);
}
