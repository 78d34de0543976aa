/*
 * Shows one slot of a making list as an icon. UpdateData reads a booty or an item definition
 * depending on the slot type. OnIconClick marks the icon selected and passes the recipe, making
 * id, type and item id to the window held in the slot data.
 */
using UnityEngine;


public class CMakeSlotCell : UIReuseScrollViewCell
{
    public GameObject m_Back;

    CIcon2D m_Icon = null;
    CMakeSlotData m_Data = null;

    //=========================================================================================
    override public void UpdateData(IReuseCellData CellData)
    {
        // The icon is built once under m_Back, with this object set as its event parent, and is
        // reused on later updates.
        if( null == m_Icon )
        {
			m_Icon = Global.WindowMgr.CreateIcon2D(m_Back.gameObject, this, null).GetComponent<CIcon2D>();
			m_Icon.SetEventParent(this.gameObject);
        }

        m_Data = CellData as CMakeSlotData;

        // bNull ends up true only when a definition was found and set on the icon. m_Back is shown
        // in that case and hidden for an item id of 0 or an unknown id.
        bool bNull = false;

        if (0 != m_Data.m_ItemId)
        {
            // The booty type reads the booty table; every other type reads the item table.
            switch ((EPROPERTY_TYPE)m_Data.m_Type)
            {
                case EPROPERTY_TYPE.EPT_BOOTY:
                    {
                        SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(m_Data.m_ItemId);
                        if (Def != null)
                        {
							m_Icon.SetBooty(Def, 0);
                            bNull = true;
                        }
                        break;
                    }
                default:
                    {
                        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(m_Data.m_ItemId);
                        if (Def != null)
                        {
							m_Icon.SetItem(Def, 0u );
                            bNull = true;
                        }
                        break;
                    }
            }
        }

        GlobalUtill.GameObjectActive(m_Back.gameObject, bNull);
    }

    public void OnIconClick(CBaseIcon Icon)
    {
		// Clicks on an empty slot (no data, item id 0 or no icon yet) are ignored.
		if( null == m_Data )
			return;

		if( 0 == m_Data.m_ItemId )
			return;

		if( null == m_Icon )
			return;

		m_Icon.SetSelect(true);
		m_Data.m_Win.OnCellClick(m_Icon, m_Data.m_RecipeId, m_Data.m_MakingId, m_Data.m_Type, m_Data.m_ItemId);
    }
}
