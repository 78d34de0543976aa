/*
 * Shows one country (flag sprite and name) in a reused list. A click asks for confirmation and, on
 * yes, passes the country definition to the active country-select window.
 */
using UnityEngine;

public class CCountrySelectCell : UIReuseScrollViewCell 
{
    public UILabel              m_Label;
    public UI2DSprite           m_Sprite;

    public CCountryCellData     m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CCountryCellData;

        SCountryDef? Def = m_Data.m_Def;

        // With no country definition the cell returns early and keeps whatever sprite and label it
        // showed before.
        if( Def == null )
        {
            return;
        }

        IGlobal.DataMgr.SetAtlasSprite2D( m_Data.m_Def.Value.AtlasId, m_Sprite, true );
        m_Label.text = m_Data.m_Def.Value.Name;
    }

    public void OnClick()
    {
        SCountryDef? Def = m_Data.m_Def;

        if( Def == null )
        {
            return;
        }

        CCountrySelectWindow Win = Global.WindowMgr.GetActiveWindow< CCountrySelectWindow >( EWINDOW_ID.CountrySelectWindow );
        
        if( Win != null )
        {
            string Msg = string.Format( IGlobal.DataMgr.GetInterFaceText( IngameText.ID._COUNTRY_SELECT_DESC01 ) , m_Data.m_Def.Value.Name );

            // The window found here is captured by the callback, which calls OnSelectCountry only
            // when the user answers yes.
            Global.WindowMgr.CreateMsgBox( Msg, EMSG_BOX_STYLE.YN, Win,
                ( bool b ) => 
                {
                    if( b == true )
                    {
                        Win.OnSelectCountry( m_Data.m_Def );
                    }
                } );
        }
    }
}
