/*
 * Shows one slot of a purchase-guide strip, either an item name or a plus sign, depending on the
 * cell type. Only one of the two objects is active at a time.
 */
using UnityEngine;

public class CPurchaseGuidingItemCell : UIReuseScrollViewCell
{
    public UILabel m_NameLabel;
    public GameObject m_PlusObj;

    public CPurchaseGuidingItemCellData m_Data = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CPurchaseGuidingItemCellData;
        if (m_Data == null)
            return;

        SetCell();
    }

    private void SetCell()
    {
        // Cell types other than NAME and PLUS leave both objects as they were.
        switch (m_Data.m_eCellType)
        {
            case ECASHPURCHASE_GUIDINGCELL_TYPE.NAME:
                {
                    // SetActive is called only when the state actually changes.
                    if (m_PlusObj.activeSelf)
                        m_PlusObj.SetActive(false);
                    if (!m_NameLabel.gameObject.activeSelf)
                        m_NameLabel.gameObject.SetActive(true);

                    m_NameLabel.text = m_Data.m_szName;
                }
                break;
            case ECASHPURCHASE_GUIDINGCELL_TYPE.PLUS:
                {
                    if (m_NameLabel.gameObject.activeSelf)
                    {
                        // The name is cleared before hiding, so a later NAME update never briefly
                        // shows stale text.
                        m_NameLabel.text = string.Empty;
                        m_NameLabel.gameObject.SetActive(false);
                    }
                    if (!m_PlusObj.activeSelf)
                        m_PlusObj.SetActive(true);
                }
                break;
        }

    }
}
