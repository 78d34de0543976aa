/*
 * Shows a titled block of text inside a scroll panel whose size the caller sets, and registers
 * itself as a display popup when activated. The OK button pops that popup entry and then destroys
 * the window's GameObject.
 */
using UnityEngine;


public class CTextBoxWindow : CWindow 
{
	public UILabel	m_TitleLable;
	public UILabel	m_TextLable;
	public UIGrid	m_Grid;
	public UIPanel	m_ScrollView;

	protected override void InitWindow()
	{
	}

	public override bool AndroidBackBtn()
	{
		NGUITools.Destroy( gameObject );
		return true;
	}

	public override void OnActive( bool bActive ) 
	{
		base.OnActive( bActive );
		if( bActive == true )
		{
			Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.TextBox, this );
		}
	}

	public void	CreateTextBox( string Title, string Text, int Width = 1000, int Height = 500 )
	{
		m_ScrollView.SetRect( 0, 0, Width, Height );
		m_TitleLable.text	= Title;
		m_TextLable.text	= Text;
		// Pins the grid to the panel's top-left corner: for the default 1000 x 500 this gives
		// (-500, 250, 0). Integer division drops any odd pixel, so a width of 1001 also gives
		// -500.
		Vector3 v3Pos = new Vector3( ( Width / 2 ) * -1 , Height / 2, 0 );
		m_Grid.transform.localPosition	= v3Pos;
	}

	public void	OnBtnOK()
	{
		Global.WindowMgr.PopDisplayStack( false, EWINDOW_ID.TextBox );
		NGUITools.Destroy( gameObject );
	}
}
