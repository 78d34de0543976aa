/*
 * Drives a gear score panel whose entries slide in on position tweens and whose bars and counters
 * animate up from zero. InitWindow rewinds every position tween and hides it along with every
 * marker sprite. Close clears m_Click and plays the slides backwards, and OnTweenPositionFinished
 * hides them once m_Click is false. SetData needs level definitions for both the hero's race and
 * class at the current level before it restarts the bar and count tweens.
 */
using UnityEngine;

public class CGearscoreWindow : CWindow
{
	public TweenPosition[] 		m_TweenPosition;
	public UISprite[]			m_Sprite;
	public TweenSlider[]		m_TweenSlider;
	public TweenCount[]			m_TweenCount;
	public TweenCount			m_ValueTotal;

	private bool				m_Click;
	
	protected override void InitWindow()
	{
		for( int i = 0; i < m_TweenPosition.Length; ++i )
		{
			// Rewinding before hiding makes the next forward play start from the entry position.
			m_TweenPosition[i].ResetToBeginning();
			m_TweenPosition[i].gameObject.SetActive( false );
		}

		for( int i = 0; i < m_Sprite.Length; ++i )
		{
			m_Sprite[i].gameObject.SetActive( false );
		}
	}

	public override void OnActive( bool bActive )
	{
		base.OnActive(bActive);

		if( bActive )
		{
			UpdateUI();
		}
	}

	public void Close()
	{
		m_Click = false;

		for( int i = 0; i < m_TweenPosition.Length; ++i )
		{
			m_TweenPosition[i].PlayReverse();
		}
	}

	public void UpdateUI()
	{
	}

	void SetData()
	{		
		SCharacterLevDEF? sLevDef 		= IGlobal.DataMgr.GetCharacterLevDEF( (ECHARACTER_RACE)Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Lev );
		SCharacterLevDEF? sClassLevDef 	= IGlobal.DataMgr.GetCharacterClassLevDEF( (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class, Global.HERO.ObjectInfo.m_Lev );

		if( false == sLevDef.HasValue || false == sClassLevDef.HasValue )
		{
			return;
		}

		// Every tween is reset before any plays. m_TweenCount is indexed over m_TweenSlider's
		// length, so it must be at least as long.
		for( int i = 0; i < m_TweenSlider.Length; ++i )
		{
			m_TweenSlider[i].from = 0f;
			m_TweenSlider[i].ResetToBeginning();
			m_TweenCount[i].from = 0f;
			m_TweenCount[i].ResetToBeginning();
		}

		for( int i = 0; i < m_TweenSlider.Length; ++i )
		{
			m_TweenSlider[i].PlayForward();
			m_TweenCount[i].PlayForward();
		}

		for( int i = 0; i < m_Sprite.Length; ++i )
		{
			m_Sprite[i].gameObject.SetActive( false );

			// Marker i shows only when bar i is headed below full. For example, a target of 0.6
			// shows it and a target of 1 hides it. m_Sprite must not be longer than m_TweenSlider.
			if( m_TweenSlider[i].to < 1f )
			{
				m_Sprite[i].gameObject.SetActive( true );
			}
		}
	}

	public void OnClick()
	{
	}

	public void OnTweenPositionFinished()
	{
		if( false == m_Click )
		{
			for( int i = 0; i < m_TweenPosition.Length; ++i )
			{
				m_TweenPosition[i].gameObject.SetActive( false );
			}
		}
	}

	void OpenClear()
	{
		CMapWindow pMapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
		if( null != pMapWindow && pMapWindow.IsActiveMiniMap() )
		{
			return;
		}

		CNpcWindow pNpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
		if (null != pNpcWindow && pNpcWindow.IsActive())
		{
			return;
		}
	}


	public void OnClickBar0()
	{
	}

	public void OnClickBar1()
	{
	}

	public void OnClickBar2()
	{
	}

	public void OnClickBar3()
	{
	}

	public void OnClickBar4()
	{
	}

	public void OnClickBar5()
	{
	}
}
