/*
 * Shows one channel entry in a reused scroll list, with a highlight when it is the selected
 * channel. A click passes this cell's data to the active channel window, which decides the
 * selection.
 */
using UnityEngine;

public class CChannelCell : UIReuseScrollViewCell 
{
    public UILabel m_ChannelLabel;

    public UISprite m_Back;
    public UISprite m_Select;
    
    CChannelCellData m_Data;

    public override void UpdateData( IReuseCellData CellData )     
    {         
        m_Data = CellData as CChannelCellData;          

        // The highlight follows m_bSelect on each update because the cell object is reused for
        // other rows.
        if ( true == m_Data.m_bSelect )         
        {             
            m_Select.gameObject.SetActive( true );         
        }         
        else         
        {             
            m_Select.gameObject.SetActive( false );         
        }

        // GlobalLocal.IsFirstChannelNum sets the word order. For channel 3, the label is the
        // number then the localized name ("3 <name>") when true, and the name then the number
        // otherwise.
        if( GlobalLocal.IsFirstChannelNum )
        {
            m_ChannelLabel.text = string.Format("{0} {1}", m_Data.m_ChannelNumber, IGlobal.DataMgr.GetInterFaceText( IngameText.ID._MINIMAPWINDOW_CHANNEL_NAME ) );
        }
        else
        {
            m_ChannelLabel.text = string.Format("{0} {1}", IGlobal.DataMgr.GetInterFaceText( IngameText.ID._MINIMAPWINDOW_CHANNEL_NAME ), m_Data.m_ChannelNumber );
        }
    }

    public void OnClick()
    {
        CChannelWindow Window = Global.WindowMgr.GetActiveWindow< CChannelWindow >( EWINDOW_ID.ChannelWindow );

        if( Window != null )
        {
            Window.SetSelect( m_Data );
        }
    }
}
