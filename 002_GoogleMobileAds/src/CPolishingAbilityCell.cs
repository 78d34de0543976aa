/*
 * Shows one ability text line in a reusable scroll cell, with an optional button for choosing a
 * polishing index. The button's highlight follows the owning window's SelectPolishingIdx, and
 * clicking it sends this row's index back to that window.
 */
using UnityEngine;

public class CPolishingAbilityCell : UIReuseScrollViewCell
{
    public UILabel m_AbilityLabel;
    public CButtonControl m_PolishingIdxBtn;

    CPolishingAbilityCellData m_Data;

    //---------------------------------------------------------------------------------
    public override void UpdateData(IReuseCellData CellData)
	{
        m_Data = CellData as CPolishingAbilityCellData;
        // Any failed guard leaves the label and button exactly as they were.
        if (m_Data == null)
            return;
        if (null == m_Data.m_Win)
            return;
        if (!m_Data.m_Win.IsActive())
            return;

        SetText();
        SetPolishingIdxBtn();
	}
    //---------------------------------------------------------------------------------
    private void SetText()
    {
        if (string.IsNullOrEmpty(m_Data.m_AbilityText))
            m_AbilityLabel.text = string.Empty;
        else
            m_AbilityLabel.text = m_Data.m_AbilityText;
    }
    //---------------------------------------------------------------------------------
    private void SetPolishingIdxBtn()
    {
        // Rows whose m_bPolishingIdx is false hide the button entirely.
        m_PolishingIdxBtn.gameObject.SetActive(m_Data.m_bPolishingIdx);

        // Only a visible button whose index equals the window's current selection is highlighted.
        if (m_Data.m_bPolishingIdx && m_Data.m_iPolishingIdx == m_Data.m_Win.SelectPolishingIdx)
            m_PolishingIdxBtn.SetHighlight(true);
        else
            m_PolishingIdxBtn.SetHighlight(false);
    }
    //---------------------------------------------------------------------------------
    public void OnClickPolishingidxBtn()
    {
        if (null == m_Data)
            return;
        if (null == m_Data.m_Win)
            return;
        if (!m_Data.m_Win.IsActive())
            return;

        // The window stores the new selection; this cell does not change its own highlight here.
        m_Data.m_Win.SetSelectPolishingIdx(m_Data.m_iPolishingIdx);
    }
}
