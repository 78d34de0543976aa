/*
 * Shows one field's name in the monster collection window's map list, highlighted when it is that
 * window's current field. Its tab and move buttons pass the field id to the window.
 */
using UnityEngine;

public class CMonsterCollectMapCell : UIReuseScrollViewCell
{
    public UISprite m_Highlight;
    public UILabel m_Label;

    CMonsterCollectMapCellData m_Data = null;
    CMonsterCollectWindow m_MonsterCollectWindow = null;
    //=========================================================================================
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CMonsterCollectMapCellData;

        // The window is looked up on every update and kept for the button handlers. When the
        // window is not found, the highlight is left as it was and both buttons do nothing.
        m_MonsterCollectWindow = Global.WindowMgr.GetActiveWindow<CMonsterCollectWindow>(EWINDOW_ID.MonsterCollectWindow);
        if (m_MonsterCollectWindow != null)
        {
            if (m_Data.FieldDef.Id == m_MonsterCollectWindow.GetCurFieldId())
            {
                GlobalUtill.GameObjectActive(m_Highlight, true);
            }
            else
            {
                GlobalUtill.GameObjectActive(m_Highlight, false);
            }
        }
        m_Label.text = IGlobal.DataMgr.GetNameText(m_Data.FieldDef.NameId);
    }

    public void OnTab()
    {
        if (m_MonsterCollectWindow != null)
        {
            m_MonsterCollectWindow.SetTab(m_Data.FieldDef.Id);
        }
    }

    public void OnMoveBtn()
    {
        if (m_MonsterCollectWindow != null)
        {
            m_MonsterCollectWindow.MoveMap(m_Data.FieldDef.Id);
        }
    }
}
