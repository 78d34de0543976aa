/*
 * Shows one invite entry with its name, class icon and gender-based race icon, and removes that
 * entry through the active invite window on delete.
 */
using UnityEngine;

public class CInviteCell : UIReuseScrollViewCell
{
    public UILabel  m_NameLabel;
    public UISprite m_ClassMark;
    public UISprite m_RaceMark;

    CInviteCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CInviteCellData;
        m_NameLabel.text = m_Data.m_Name;
        // The class icon is 99 plus class, so class 1 uses sprite 100; race icons use 300 or 400
        // plus race depending on gender.
        IGlobal.DataMgr.SetAtlasSprite(99u + m_Data.m_Class, m_ClassMark);
        if (m_Data.m_Gender == 0)
        {
            IGlobal.DataMgr.SetAtlasSprite(300u + m_Data.m_Race, m_RaceMark);
        }
        else
        {
            IGlobal.DataMgr.SetAtlasSprite(400u + m_Data.m_Race, m_RaceMark);
        }
    }

    public void OnDeleteButton()
    {
        // If the invite window is not active, nothing is removed.
        CInviteWindow _Window = Global.WindowMgr.GetActiveWindow<CInviteWindow>(EWINDOW_ID.InviteWindow);
        if (_Window != null)
        {
            _Window.SetCommunityInvite(m_Data.m_Name, false);
            _Window.DeleteInvite(m_Data, false);
            _Window.UIReset();
        }
    }
}
