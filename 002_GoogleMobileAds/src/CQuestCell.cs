/*
 * Shows a quest's name and description in a reusable scroll cell and hands clicks to the active
 * quest window.
 */
using UnityEngine;

public class CQuestCell : UIReuseScrollViewCell
{
    private ushort m_QuestIdx = 0;
    public UISprite   m_SelectSpite;
    public UILabel    m_QuestName;
    public UILabel    m_QUestExplain;
    private CQuestData m_Data = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CQuestData;
        // The selection sprite is hidden on every update; the quest window turns it on through
        // BtnClick.
        m_SelectSpite.gameObject.SetActive(false);
        m_QuestIdx = m_Data.m_QuestIdx;
        m_QuestName.text = m_Data.m_QuestName;
        m_QUestExplain.text = m_Data.m_QuestExplain;
    }

    public void OnBtnClick()
    {
        CQuestWindow win = Global.WindowMgr.GetActiveWindow<CQuestWindow>(EWINDOW_ID.QuestWindow);
        if (win != null)
        {
            // The sprite is passed along so the window can mark this row as selected.
            win.BtnClick(m_SelectSpite, m_QuestIdx);
        }
    }
}
