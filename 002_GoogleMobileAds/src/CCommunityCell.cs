/*
 * Shows one invitable player in a reused list: name, level, gear score, class and race marks, and
 * an invite button. Pressing the button marks the data as invited, hands it to the active invite
 * window and resets that window's UI.
 */
using UnityEngine;

public class CCommunityCell : UIReuseScrollViewCell 
{
    public UILabel m_NameLabel;
    public UILabel m_LevelLabel;
    public UILabel m_GearLabel;
    public UISprite m_ClassMark;
    public UISprite m_RaceMark;
    public UIButton m_Btn;

    CInviteCellData m_Data;
    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CInviteCellData;
        m_NameLabel.text = m_Data.m_Name;
        m_LevelLabel.text = m_Data.m_Level.ToString();

        // A gear value of zero or less shows "-" instead of a number.
        if( m_Data.m_Gear > 0 )
        {
            m_GearLabel.text = m_Data.m_Gear.ToString();
        }
        else
        {
            m_GearLabel.text = "-";

        }
        // The class mark's atlas id is 99 plus the class value; for example, class 2 gives 101.
        IGlobal.DataMgr.SetAtlasSprite( (uint)(99 + m_Data.m_Class), m_ClassMark );

        // The race mark's atlas id starts at 300 for gender 0 and at 400 for any other gender,
        // plus the race value.
        if ( m_Data.m_Gender == 0 )
        {
            IGlobal.DataMgr.SetAtlasSprite( (uint)(300 + m_Data.m_Race ), m_RaceMark );
        }
        else
        {
            IGlobal.DataMgr.SetAtlasSprite( (uint)(400 + m_Data.m_Race ), m_RaceMark );
        }
        
        if ( true == m_Data.m_bInvite )
        {
            m_Btn.gameObject.SetActive( false );
        }
        else
        {
            m_Btn.gameObject.SetActive( true );
        }
    }
    public void OnInviteButton()
    {
        CInviteWindow Window = Global.WindowMgr.GetActiveWindow<CInviteWindow>(EWINDOW_ID.InviteWindow);

        if( Window != null )
        {
            // m_bInvite is set before AddInvite so that a redraw of this row hides the invite
            // button.
            m_Data.m_bInvite = true;

            Window.AddInvite( m_Data, true );
            Window.UIReset();
        }
    }
}
