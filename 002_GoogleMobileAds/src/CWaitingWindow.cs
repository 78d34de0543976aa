/*
 * Provides an overlay shown during waits. It combines a spinner, an input-blocking collider, an
 * optional backdrop and an optional notice label. Play only shows the overlay. PlayWaitTime also
 * sets an absolute deadline that Co_WaitingTime polls every 0.1 s; at the deadline it either opens
 * a message box or calls the stored callback directly. Stop hides the overlay at once or after a
 * delay through Co_Stop_WaitingTime. StopWaitingTime clears the callback and stops all coroutines,
 * so each of these calls cancels any timeout already pending.
 */
using System.Collections;
using UnityEngine;

public class	CWaitingWindow : CWindow
{
	public	float			m_fClientEndTime;
	public	UISprite		m_Circle;
	public GameObject		m_Collider;
	public	GameObject		m_Back;
	public	UILabel			m_Label;
	MsgBoxEvent				m_CallEndWaiting;
	float					m_WaitingTime;
	EMSG_BOX_STYLE			m_MsgBoxStyle;
	public UIPanel			m_Panel;
	int						m_DefultDepth;
	
	protected override void InitWindow()
	{
		// The default depth is recorded only when no waiting window is registered yet. Start fills
		// it in later if it is still zero.
		if( Global.WindowMgr.WaitingWindow != null )
			return;
		
		m_DefultDepth = m_Panel.depth;
	}

	protected override void Start() 
	{
		if( m_DefultDepth == 0 )
			  m_DefultDepth = m_Panel.depth;
		// Starts hidden. The default-depth fallback above must run first, because Stop writes
		// m_DefultDepth back into the panel.
		Stop();
		StopCoroutine("Coroutine_ClientEndTime");
	}

	public void Play( bool bCircleActive = true, bool bCollider = true, bool bBack = false, string StrNotice = null )
	{
        gameObject.SetActive( true );
		m_Circle.gameObject.SetActive( bCircleActive );
        m_Collider.SetActive( bCollider );
		
		if( m_Label != null )
		{
			if( StrNotice != null )
			{
				m_Label.text = StrNotice;
				if( m_Label.gameObject.activeSelf == false )
				{
					m_Label.gameObject.SetActive( true );	
				}
			}
			else
			{
				m_Label.text		 = string.Empty;
				if( m_Label.gameObject.activeSelf == true )
				{
					m_Label.gameObject.SetActive( false );
				}
			}
		}
		
		GlobalUtill.GameObjectActive( m_Back, bBack );
		// Cancels any earlier timeout, so a plain Play waits with no deadline until Stop is
		// called.
		StopWaitingTime();
	}
	
	public void SetDepth( int Depth )
	{
		m_Panel.depth = Depth;
	}
	
	public void SetDeflutDepth()
	{
		m_Panel.depth = m_DefultDepth;
	}
	
	public void PlayWaitTime( MsgBoxEvent CallEndWaiting, EMSG_BOX_STYLE MsgBoxStyle, float WaitingTime= 10.0f )
	{			
		StopWaitingTime();
			
		gameObject.SetActive( true );
		m_CallEndWaiting	= CallEndWaiting;
		m_MsgBoxStyle		= MsgBoxStyle;
		m_WaitingTime		= ( Time.time + WaitingTime );
		StartCoroutine( "Co_WaitingTime" );
	}

	public void  PlayWaitTime( MsgBoxEvent CallEndWaiting, bool bCircleActive = true, bool bCollider = true, string StrNotice = null, float MinWaitingTime = 10.0f, float MaxWaitingTime = 10.0f )
	{
		StopWaitingTime();
			
		gameObject.SetActive( true );
		m_Circle.gameObject.SetActive( bCircleActive );
        m_Collider.SetActive( bCollider );
	

		if( StrNotice != null )
		{
			m_Label.text = StrNotice;
			if( m_Label.gameObject.activeSelf == false )
			{
				m_Label.gameObject.SetActive( true );	
			}
		}
		else
		{
			m_Label.text		 = string.Empty;
			if( m_Label.gameObject.activeSelf == true )
			{
				m_Label.gameObject.SetActive( false );
			}
		}
		
		m_CallEndWaiting	= CallEndWaiting;
		// This overload always uses the cancel-only style, so at the deadline the callback is
		// called with true and no message box is shown.
		m_MsgBoxStyle		= EMSG_BOX_STYLE.eMsgType_CancelOnly;
		// Random.Range on floats picks a time between the two bounds. With the defaults of 10 and
		// 10 the timeout is exactly 10 s.
		m_WaitingTime		= ( Time.time + Random.Range( MinWaitingTime, MaxWaitingTime ) );
		StartCoroutine( "Co_WaitingTime" );
	}

	public void	Stop( float		WaitingTime = 0.0f )
	{
		// A zero delay hides the overlay now. Stop(2) instead hides it roughly 2 s later, within
		// the 0.1 s polling step.
		if( WaitingTime == 0.0f )
		{
			gameObject.SetActive( false );
			StopWaitingTime();
		}
		else
		{
			StopWaitingTime();
			m_WaitingTime = ( Time.time + WaitingTime );
			StartCoroutine( "Co_Stop_WaitingTime" );
		}
		// The panel depth goes back to the default immediately, even when hiding is delayed.
		m_Panel.depth = m_DefultDepth;
	}

	void	StopWaitingTime()
	{
		if( m_CallEndWaiting != null )
		{	
			m_CallEndWaiting = null;
		}
		StopAllCoroutines();
	}

	IEnumerator Co_WaitingTime()
	{
		WaitForSeconds Wait = new WaitForSeconds( 0.1f );
		while( true )
		{ 
        	if( m_WaitingTime <= Time.time )
        	{
				if( m_CallEndWaiting != null )
				{		
					// A message box built from interface text 1200 receives the callback. The
					// overlay stays active while the box is up, and this coroutine ends.
					if( m_MsgBoxStyle != EMSG_BOX_STYLE.eMsgType_CancelOnly )
					{
						Global.WindowMgr.CreateMsgBox( IGlobal.DataMgr.GetInterFaceText( 1200 ),
					                               m_MsgBoxStyle,
					                               this,
					                               m_CallEndWaiting );
					}
					else
					{
						m_CallEndWaiting( true );
					}
				}
				else
				{
					// With no callback stored, the deadline simply hides the overlay.
					this.gameObject.SetActive( false );
					StopWaitingTime();
				}
				break;
        	}
		
			yield return Wait;
		}
        yield break;
	}
	
	IEnumerator Co_Stop_WaitingTime()
	{
		WaitForSeconds Wait = new WaitForSeconds( 0.1f );
		while( true )
		{
			if( m_WaitingTime <= Time.time )
			{
				this.gameObject.SetActive( false );
				StopWaitingTime();
				break;
			}
			yield return Wait;
		}
        yield break;
	}
}
