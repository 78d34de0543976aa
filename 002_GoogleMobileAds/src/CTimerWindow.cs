/*
 * Runs a countdown window in one of two layouts: a minutes:seconds timer with a text label, or a
 * bare seconds counter. SetTime stores an absolute end time from Time.time and either activates
 * the window or restarts the coroutine. OnActive then starts Coroutine_Time while m_bTimer is set.
 * The coroutine updates the label every frame, enables the warning tween in the last ten seconds,
 * then runs the optional callback and, if asked, destroys the window. StopTime cancels the
 * countdown without running the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class	CTimerWindow : CWindow
{
	public GameObject	m_Back1;
	public UILabel		m_Time1;
	public UILabel		m_TextLabel;
	public UITweener	m_Tween;
	public TweenPosition m_TweenPosition;
	
	public GameObject	m_Back2;
	public UILabel		m_Time2;
	
	float				m_StratTime;
	float				m_EndTime;
	float				m_RemainTime;
	bool				m_bTimer;
	bool				m_bClose;

	System.Action		m_CallBack;
	ETIMERWIN_TYPE		m_Type;

	protected override void InitWindow()
	{
		m_TweenPosition.PlayReverse();
	}
	
	public override void OnActive( bool bActive ) 
	{
		base.OnActive( bActive );		
		if( bActive == true )
		{
			if( m_bTimer == true )
			{
				StartCoroutine( "Coroutine_Time" );
			}
			if( m_Type == ETIMERWIN_TYPE.TYPE_BIGTIMER )
			{
				m_TweenPosition.PlayForward();
			}
		}
		else
		{
			// Rewinds the slide-in tween when hidden so the next activation plays it from the
			// start again.
			m_TweenPosition.ResetToBeginning();
		}
	}
	
	public void	StopTime()
	{
		m_RemainTime	= 0;
		m_bTimer		= true;
		m_CallBack		= null;
		StopCoroutine( "Coroutine_Time" );
		Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.TimerWindow );
	}
	
	public void	SetTime( ETIMERWIN_TYPE Type, float Timer, string Text, bool bClose, System.Action CallBack = null )
	{
		m_StratTime		= Time.time;
		m_EndTime		= m_StratTime + Timer;
		m_RemainTime	= 0.0f;
		m_bTimer		= true;
		m_CallBack		= CallBack;
		m_bClose		= bClose;
		m_Type			= Type;
		
		if( m_Type == ETIMERWIN_TYPE.TYPE_BIGTIMER )
		{
			m_Back1.gameObject.SetActive( true );
			m_Back2.gameObject.SetActive( false );
			m_TextLabel.text	= Text;
			// Only the Minutes and Seconds parts of the TimeSpan are shown, so 125 s reads "02 :
			// 05" and 3700 s reads "01 : 40" (the hour is dropped).
			m_Time1.text		= string.Format( "{0:00} : {1:00}", TimeSpan.FromSeconds( Timer ).Minutes, TimeSpan.FromSeconds( Timer ).Seconds );
		}
		else if( m_Type == ETIMERWIN_TYPE.TYPE_SIMPLE )
		{
			m_Back1.gameObject.SetActive( false );
			m_Back2.gameObject.SetActive( true );
			// The "00" custom format rounds the float to a whole number, so 7.6 s is shown as
			// "08".
			m_Time2.text		= string.Format( "{0:00}", Timer );
		}
		
		// When the window is already visible, OnActive will not fire again, so the countdown is
		// restarted here against the new end time.
		if( IsActive() == true )
		{
			StopCoroutine( "Coroutine_Time" );
			StartCoroutine( "Coroutine_Time" );
		}
		else
		{
			SetActiveWindow( true );
		}
	}
	
	IEnumerator	Coroutine_Time()
	{
		// The loop runs until the remaining time goes negative. That last pass skips the label
		// update and yields once more before the callback and close steps run.
		while( m_RemainTime >= 0.0f )
		{
			m_RemainTime = m_EndTime - Time.time;
			if( m_RemainTime >= 0.0f )
			{
				if( m_RemainTime <= 10.0f )
				{
					m_Tween.enabled = true;
				}
				if( m_Type == ETIMERWIN_TYPE.TYPE_BIGTIMER )
				{
					m_Time1.text	= string.Format( "{0:00} : {1:00}", TimeSpan.FromSeconds( m_RemainTime ).Minutes, TimeSpan.FromSeconds( m_RemainTime ).Seconds );
				}
				else if( m_Type == ETIMERWIN_TYPE.TYPE_SIMPLE )
				{
					m_Time2.text	= string.Format( "{0:00}", m_RemainTime );					
				}
			}
			yield return null;
		}
		
		m_bTimer = false;
		
		if( m_CallBack != null )
		{
			m_CallBack();
		}
		
		if( m_bClose == true )
		{
			Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.TimerWindow );
		}
		yield break;
	}
}
