/*
 * Lists one monster or NPC on the map window with its name and matching sprite, and toggles
 * location tracking for it on click. The map window's SelectMapInfoCell records which cell is
 * tracking. A cell turns its button gray when it starts tracking and white when cancelled.
 * UpdateData clears both the record and the color when the cell is rebound to different data.
 */
using System.Text;
using UnityEngine;

public class CMapInfoCell : UIReuseScrollViewCell
{
    public UILabel m_ObjectName;
    public UIButton m_ItemUseButton;
    public UISprite NpcSprite;
    public UISprite MonSprite;
    CMapInfoData m_Data = null;
    /// <summary>
    /// One builder per cell is cleared and reused for each name text.
    /// </summary>
    StringBuilder SB = new StringBuilder();
    //=========================================================================================
    public override void UpdateData(IReuseCellData CellData)
    {
        // Both sprites are hidden first and only the one matching the object type is shown. Any
        // other object type leaves both hidden and the name unchanged.
        NpcSprite.gameObject.SetActive(false);
        MonSprite.gameObject.SetActive(false);

        CMapInfoData _NewData = CellData as CMapInfoData;
        // This is a reference comparison, so rebinding the same data object keeps the current
        // selection and gray color.
        if (_NewData != m_Data)
        {
            // A reused cell drops the selection and gray state it held for its previous object.
            CMapWindow Script = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
            if (Script != null && Script.SelectMapInfoCell == this)
                Script.SelectMapInfoCell = null;
            OnBtnCancel();
        }
        m_Data = _NewData;

        switch ((EOBJECT_TYPE)m_Data.m_ObjectType)
        {
            case EOBJECT_TYPE.EOBJECT_TYPE_MONSTER:
                {
                    SMonsterDEF? _MonsterDef = IGlobal.DataMgr.GetMonsterDef(m_Data.m_ObjectId);
                    if (_MonsterDef != null)
                    {
                        SB.Clear();
                        // Monster text 1106 is formatted with level and name. When the monster has
                        // no definition, the name label keeps its old text.
                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(1106), _MonsterDef.Value.Lev, IGlobal.DataMgr.GetNameText(_MonsterDef.Value.NameId));
                        m_ObjectName.text = SB.ToString();
                        MonSprite.gameObject.SetActive(true);
                        // Pointing the button at the visible sprite makes its color states, such
                        // as the gray set on click, show on that sprite.
                        m_ItemUseButton.tweenTarget = MonSprite.gameObject;
                        m_ItemUseButton.normalSprite = MonSprite.spriteName;
                    }
                    break;
                }
            case EOBJECT_TYPE.EOBJECT_TYPE_NPC:
                {
                    SNpcDEF? _NpcDef = IGlobal.DataMgr.GetNpcDef(m_Data.m_ObjectId);
                    SB.Clear();
                    // An NPC shows two lines: job name first, then its own name.
                    SB.AppendFormat("{0}\n{1}", IGlobal.DataMgr.GetNameText(_NpcDef.Value.JobNameId), IGlobal.DataMgr.GetNameText(_NpcDef.Value.NameId));
                    m_ObjectName.text = SB.ToString();
                    NpcSprite.gameObject.SetActive(true);
                    m_ItemUseButton.tweenTarget = NpcSprite.gameObject;
                    m_ItemUseButton.normalSprite = NpcSprite.spriteName;
                    break;
                }
        }
    }
    public void BtnClick()
    {
        CMapWindow Script = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        // Clicking the tracking cell again stops mini map tracking, clears the selection and turns
        // the button white. Any other cell asks the window to track its object and turns gray.
        if (Script.SelectMapInfoCell == this)
        {
            if (Global.MiniMap != null)
                Global.MiniMap.RemoveLoactionTracking();
            Script.SelectMapInfoCell = null;
            OnBtnCancel();
        }
        else
        {
            Script.LoadLocationTracking( this, m_Data.m_ObjectType, m_Data.m_ObjectId);
            m_ItemUseButton.defaultColor = Color.gray;
        }
    }
    public void OnBtnCancel()
    {
        m_ItemUseButton.defaultColor = Color.white;
    }
}
