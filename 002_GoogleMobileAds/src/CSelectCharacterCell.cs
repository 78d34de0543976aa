/*
 * Shows one character on the character-select screen, reading its details from SelectMgr by the
 * row's CharacterIdx. The row's own data carries only that index, so the level, name and sprites
 * always come from the manager. Clicking the row makes it the selected character, builds its
 * model, updates the hero panel of the select window and refreshes every row so only the new one
 * shows the select icon.
 */
using UnityEngine;

public class CSelectCharacterCell : UIReuseScrollViewCell
{
    public UISprite m_FaceSprite;
    public UISprite m_RaceSprite;
    public UISprite m_ClassSprite;
    public UILabel m_LvLabel;
    public UILabel m_NameLabel;
    public UISprite m_SelectIcon;
    
    private CSelectWindowCellData m_CellData;

    public override void UpdateData(IReuseCellData CellData)
    {

        m_CellData = CellData as CSelectWindowCellData;
        // A wrong data type only logs a warning and leaves the row unchanged.
        if (m_CellData == null)
        {
            Debug.LogWarning("CSelectCharacterCell.... CellData is null");
            return;
        }
        // When the manager has no entry for the index, the row keeps its old content and a warning
        // is logged.
        PacketDataDef.CHARACTERLIST_INFO? characterInfo = Global.SelectMgr.GetCharacterInfo(m_CellData.CharacterIdx);
        if (characterInfo != null)
        {
            m_LvLabel.text = string.Format("Level {0}", characterInfo.Value.Lev);
            m_NameLabel.text = characterInfo.Value.szName;

            if (characterInfo.Value.Gender == 0)
            {
                // Face sprites use base 300 for gender 0 and base 400 otherwise, so race 1 with
                // gender 0 uses id 301.
                IGlobal.DataMgr.SetAtlasSprite((uint)(300 + characterInfo.Value.Race), m_FaceSprite);
            }
            else
            {
                IGlobal.DataMgr.SetAtlasSprite((uint)(400 + characterInfo.Value.Race), m_FaceSprite);
            }

            // Race sprites use base 199 and class sprites base 99, so race 1 uses 200 and class 2
            // uses 101.
            IGlobal.DataMgr.SetAtlasSprite((uint)(199 + characterInfo.Value.Race), m_RaceSprite);
            IGlobal.DataMgr.SetAtlasSprite((uint)(99 + characterInfo.Value.Class), m_ClassSprite);

            // The select icon is enabled only on the row whose index matches the manager's current
            // selection.
            if (m_CellData.CharacterIdx == Global.SelectMgr.GetSelectCharacterIdx())
            {
                m_SelectIcon.enabled = true;
            }
            else
            {
                m_SelectIcon.enabled = false;                
            }          
        }
        else
        {
            Debug.LogWarning("CSelectCharacterCell.... Info is null");
            return;
        }      
    }

    public void OnBtnClick()
    {      
        // The selection has to be stored first, because the select index read next comes from it.
        Global.SelectMgr.SelectCharacterIdx(m_CellData.CharacterIdx);
        int Selectidx = Global.SelectMgr.GetCharacterSelectIdx();
        // A select index of -1 means no model is built and the window is not touched; only a
        // warning is logged.
        if (Selectidx != -1)
        {
            Global.SelectMgr.CreateModel(Selectidx);
            CSelectWindow win = Global.WindowMgr.GetDynamicWindow<CSelectWindow>(EWINDOW_ID.SelectWindow);
            if (win != null)
            {
                PacketDataDef.CHARACTERLIST_INFO? characterInfo = Global.SelectMgr.GetCharacterInfo(m_CellData.CharacterIdx);
                if (characterInfo != null)
                {
                    win.SetHeorInFo(characterInfo.Value.Race, characterInfo.Value.Class, characterInfo.Value.szName, characterInfo.Value.Lev);
                }
                // All rows are refreshed so the select icon leaves the previously selected row.
                win.UpdateAllCharacterCellData();
            }
        }
        else
        {
            Debug.LogWarning("SelectIdx == -1");
        }     
    }
}
