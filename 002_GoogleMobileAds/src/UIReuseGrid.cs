using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of data items (IReuseCellData) shown as cells laid out in a grid: UpdateAllCellData makes
/// one copy of m_CellPrefab per item, places it at its row and column and calls its UpdateData.
/// Items added or removed with bUpdate false are shown on the next UpdateAllCellData.
/// </summary>
public class UIReuseGrid : MonoBehaviour
{
    public UIReuseScrollView m_ReuseScrollView;

    /// <summary>
    /// The cell copied for each item: a prefab, or a child of the grid kept inactive as template.
    /// </summary>
    public GameObject m_CellPrefab;

    public float m_CellWidth = 100f;

    public float m_CellHeight = 100f;

    /// <summary>
    /// Cells per line (0 or 1: a single column, or a single row when m_Horizontal).
    /// </summary>
    public int m_MaxPerLine = 1;

    public bool m_Horizontal = false;

    private List<IReuseCellData> m_DataList = new List<IReuseCellData>();
    private List<UIReuseScrollViewCell> m_CellList = new List<UIReuseScrollViewCell>();
    private bool m_bInit = false;

    public List<IReuseCellData> DataList { get { return m_DataList; } }

    /// <summary>
    /// The cells now shown, one per item as of the last refresh; null before InitData.
    /// </summary>
    public UIReuseScrollViewCell[] CellListData { get { return m_bInit ? m_CellList.ToArray() : null; } }

    public int MaxCellData { get { return m_DataList.Count; } }

    public int MaxCellList { get { return m_CellList.Count; } }

    public bool IsInit() { return m_bInit; }

    /// <summary>
    /// Readies the grid (hides a template child). DataList, when given, replaces the items.
    /// </summary>
    public void InitData(List<IReuseCellData> DataList = null)
    {
        if (!m_bInit)
        {
            m_bInit = true;
            if (m_CellPrefab != null && m_CellPrefab.transform.parent == transform)
                m_CellPrefab.SetActive(false);
        }
        if (DataList != null)
            m_DataList = DataList;
    }

    public IReuseCellData GetCellData(int Index)
    {
        if (Index < 0 || Index >= m_DataList.Count)
            return null;
        return m_DataList[Index];
    }

    public void AddItem(IReuseCellData Data, bool bUpdate = true)
    {
        m_DataList.Add(Data);
        if (bUpdate)
            UpdateAllCellData();
    }

    public void InsertItem(int Index, IReuseCellData Data)
    {
        m_DataList.Insert(Mathf.Clamp(Index, 0, m_DataList.Count), Data);
    }

    public void RemoveItem(IReuseCellData Data, bool bUpdate = true)
    {
        m_DataList.Remove(Data);
        if (bUpdate)
            UpdateAllCellData();
    }

    public void ClearItem(bool bUpdate = true)
    {
        m_DataList.Clear();
        if (bUpdate)
            UpdateAllCellData();
    }

    /// <summary>
    /// Replaces the items with List (the grid then shows List itself).
    /// </summary>
    public void ChangeItem(List<IReuseCellData> List)
    {
        m_DataList = List != null ? List : new List<IReuseCellData>();
    }

    /// <summary>
    /// Removes every item and every cell.
    /// </summary>
    public void RemoveCellAll()
    {
        m_DataList.Clear();
        for (int i = 0; i < m_CellList.Count; ++i)
            DestroyCell(m_CellList[i]);
        m_CellList.Clear();
    }

    /// <summary>
    /// Makes the cells match the items (one each, in order) and refreshes every cell.
    /// </summary>
    public void UpdateAllCellData()
    {
        if (!m_bInit)
            InitData();

        while (m_CellList.Count > m_DataList.Count)
        {
            DestroyCell(m_CellList[m_CellList.Count - 1]);
            m_CellList.RemoveAt(m_CellList.Count - 1);
        }
        while (m_CellList.Count < m_DataList.Count)
        {
            UIReuseScrollViewCell Cell = CreateCell();
            if (Cell == null)
                break;
            m_CellList.Add(Cell);
        }

        for (int i = 0; i < m_CellList.Count; ++i)
        {
            m_CellList[i].transform.localPosition = CellPosition(i);
            m_CellList[i].SetIndex(i);
            m_CellList[i].UpdateData(m_DataList[i]);
        }

        if (m_ReuseScrollView != null)
            m_ReuseScrollView.InvalidateBounds();
    }

    /// <summary>
    /// Refreshes the cell of the item at Index.
    /// </summary>
    public void UpdateCellData(int Index)
    {
        if (Index >= 0 && Index < m_DataList.Count && Index < m_CellList.Count)
        {
            m_CellList[Index].SetIndex(Index);
            m_CellList[Index].UpdateData(m_DataList[Index]);
        }
    }

    /// <summary>
    /// Puts Data at Index in place of the old item and refreshes its cell.
    /// </summary>
    public void UpdateCellData(int Index, IReuseCellData Data)
    {
        if (Index < 0 || Index >= m_DataList.Count)
            return;
        m_DataList[Index] = Data;
        UpdateCellData(Index);
    }

    /// <summary>
    /// Scrolls so that the line holding the item at Index comes first.
    /// </summary>
    public void SetPostion(int Index)
    {
        if (m_ReuseScrollView == null)
            return;
        int PerLine = Mathf.Max(1, m_MaxPerLine);
        int Lines = (m_DataList.Count + PerLine - 1) / PerLine;
        float Amount = Lines > 1 ? Mathf.Clamp01((float)(Index / PerLine) / (Lines - 1)) : 0f;
        if (m_Horizontal)
            m_ReuseScrollView.SetDragAmount(Amount, 0f, true);
        else
            m_ReuseScrollView.SetDragAmount(0f, Amount, true);
    }

    /// <summary>
    /// Sends the message to every cell (cells without a receiver ignore it).
    /// </summary>
    public void SendMessageFromCellList(string MethodName)
    {
        for (int i = 0; i < m_CellList.Count; ++i)
            m_CellList[i].gameObject.SendMessage(MethodName, SendMessageOptions.DontRequireReceiver);
    }

    private Vector3 CellPosition(int Index)
    {
        int PerLine = Mathf.Max(1, m_MaxPerLine);
        int Line = Index / PerLine;
        int Column = Index % PerLine;
        if (m_Horizontal)
            return new Vector3(Line * m_CellWidth, -Column * m_CellHeight, 0f);
        return new Vector3(Column * m_CellWidth, -Line * m_CellHeight, 0f);
    }

    private UIReuseScrollViewCell CreateCell()
    {
        if (m_CellPrefab == null)
        {
            Debug.LogWarning("UIReuseGrid: no cell prefab on " + name);
            return null;
        }
        GameObject Go = NGUITools.AddChild(gameObject, m_CellPrefab);
        Go.SetActive(true);
        UIReuseScrollViewCell Cell = Go.GetComponent<UIReuseScrollViewCell>();
        if (Cell == null)
        {
            Debug.LogWarning("UIReuseGrid: the cell prefab has no UIReuseScrollViewCell on " + name);
            Object.Destroy(Go);
        }
        return Cell;
    }

    private void DestroyCell(UIReuseScrollViewCell Cell)
    {
        if (Cell == null)
            return;
        Cell.gameObject.SetActive(false);
        Object.Destroy(Cell.gameObject);
    }
}
