/*
 * Shows one language choice in a reusable scroll list and, on click, asks the player to confirm
 * before telling the language select window to switch to that language.
 */
using UnityEngine;

public class CLanguageSelectCell : UIReuseScrollViewCell
{
    public UILabel m_Label;

    CLanguageSelectCellData m_Data = null;

	//=========================================================================================
	override public void UpdateData(IReuseCellData CellData)
	{
        m_Data = CellData as CLanguageSelectCellData;
        // The label text id is 30000 plus the language type, so type 3 reads patch text 30000 + 3
        // = 30003; the same id fills the confirmation message below.
        m_Label.text = IGlobal.DataMgr.GetPatchText(30000 + (uint)m_Data.m_Type);

    }

    public void OnButtonClick()
    {
        CLanguageSelectWindow Win = Global.WindowMgr.GetDynamicWindow<CLanguageSelectWindow>(EWINDOW_ID.LanguageSelectWindow);
        if (Win != null)
        {
            string Msg = null;
            // The current field id picks which confirmation text is used: 29999 when it is 1000 or
            // more, 29998 otherwise, each formatted with the language name.
            if( 1000 <= Global.SceneMgr.CurrentFieldID )
                Msg = string.Format(IGlobal.DataMgr.GetPatchText(29999),IGlobal.DataMgr.GetPatchText(30000 + (uint)m_Data.m_Type));
            else
                Msg = string.Format(IGlobal.DataMgr.GetPatchText(29998), IGlobal.DataMgr.GetPatchText(30000 + (uint)m_Data.m_Type));

            // The language changes only when the player confirms; cancelling leaves it as it was.
            Global.WindowMgr.CreateMsgBox(Msg, EMSG_BOX_STYLE.EMBS_OK_CANCEL, Win, delegate(bool b)
            {
                if (b)
                    Win.SetLanguage(m_Data.m_Type);
            });
        }
    }
}
