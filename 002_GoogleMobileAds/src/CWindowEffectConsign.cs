/*
 * Shows the result of a construction attempt: a success or failure title, the icon, name and
 * amount of the reward, and an optional callback. Create picks the icon and name by reward type:
 * point, item or booty. Activation takes a depth from the window manager's popup counter and
 * pushes a display-stack entry, and deactivation undoes both. OK deactivates the window, runs the
 * callback and then destroys it.
 */
using UnityEngine;


public class	CWindowEffectConsign : CWindow 
{
	public	UILabel				m_LabelTitle;
	public	UILabel				m_LabelName;
	public	UILabel				m_LabelCount;
	public	UI2DSprite			m_Icon2D;
	public	UIPanel				m_WindowPanel;

	System.Action				m_EndCallBack;
	
	protected override void InitWindow()
	{
	}

	public override void OnActive( bool bActive ) 
	{
		base.OnActive( bActive );
		if( bActive == false )
		{
			Global.WindowMgr.DecPopupCount( this );
			Global.WindowMgr.PopDisplayStack( false, EWINDOW_ID.WindowEffectConsign );
		}
		else
		{
			// The popup counter supplies the panel depth so that this popup layers against other
			// open popups.
			m_WindowPanel.depth = Global.WindowMgr.IncPopupCount( this );
			Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.WindowEffectConsign, this );
		}
	}

	public override bool AndroidBackBtn()
	{
		Global.WindowMgr.DecPopupCount( this );
		NGUITools.Destroy( gameObject );
		return true;
	}
		
	public	void	Create( byte GreateSuccess, ushort RewardType, ushort RewardID, uint GetAmount, System.Action EndCallBack )
	{
		uint uiNameIndex = 0;
		switch( (EPROPERTY_TYPE)RewardType )
		{
		case EPROPERTY_TYPE.EPROPERTY_TYPE_POINT:
			{
				// Point rewards set only the icon, leaving the name index at 0.
				IGlobal.DataMgr.SetPointSprite2D( (EPOINT_TYPE)RewardID, m_Icon2D );
			}break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_ITEM:
			{
				SItemDEF? pItemDef = IGlobal.DataMgr.GetItemDef( RewardID );
				if( pItemDef != null )
				{
					IGlobal.DataMgr.SetAtlasSprite2D( pItemDef.Value.IconId, m_Icon2D );
					uiNameIndex = pItemDef.Value.NameId;
				}
			}break;
		case EPROPERTY_TYPE.EPROPERTY_TYPE_BOOTY:
			{
				CBooty pBooty = Global.BootyMgr.GetBooty( RewardID );
				if( pBooty == null )
				{
					Debug.LogError( "booty == null" );
					// A missing booty returns before the callback and labels are set, so OK would
					// then run no callback.
					return;
				}
				IGlobal.DataMgr.SetAtlasSprite2D( pBooty.Def.Value.IconId, m_Icon2D );
				uiNameIndex = pBooty.Def.Value.NameId;
			}break;
		default:
			Debug.LogError( "Out of Range" );
			return;
		}
		
		m_EndCallBack		= EndCallBack;
		
		// Success selects interface text 7105, any other result 7106.
		uint uiStringIndex	= ( ( GreateSuccess == ( byte )EQUESTWEAPON_CONSTRUCTION.QUESTWEAPON_CONSTRUCTION_SUCCESS ) ? 7105u : 7106u );
		m_LabelTitle.text	= IGlobal.DataMgr.GetInterFaceText( uiStringIndex );
		m_LabelName.text	= IGlobal.DataMgr.GetNameText( uiNameIndex );
		// An amount of 3 is shown as "x3".
		m_LabelCount.text	= string.Format( "x{0}", GetAmount );
	}
	
	public void	OnBtnOK()
	{
		SetActiveWindow( false );
		if( m_EndCallBack != null )
		{
			// The callback runs after deactivation has popped the stack entry and before the
			// GameObject is destroyed.
			m_EndCallBack();
		}
		NGUITools.Destroy( gameObject );
	}
	
	public void	Close()
	{
		SetActiveWindow( false );
		NGUITools.Destroy( gameObject );
	}
}
