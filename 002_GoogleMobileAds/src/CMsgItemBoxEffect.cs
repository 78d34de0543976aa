/*
 * Plays a timed item box opening effect and then reveals the received item. CreateMsgItemBoxEffect
 * shows the box effect, plays a sound, fills the icon and count, and starts EffectTimer, which
 * calls EffectEnd after m_ShowEffectTime seconds. NONE closes at once, ITEM_INFO swaps the box
 * effect for the item panel and waits for OnBtnYes, and ITEM_ICON shows the icon above the still
 * running effect and closes itself half a second later. Every close path calls the callback before
 * destroying the object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public enum EMsgItemBoxEffectType
{
	NONE					= -1,

	ITEM_INFO				= 0,			// 아이템 정보를 보여준다. (작을 때)
	ITEM_ICON				= 1,			// 아이템 아이콘으로만 보여준다. (커지면서)
}

public class CMsgItemBoxEffect : CWindow
{
	// inspector
	public UIPanel				m_WindowPanel = null;

	public UI3DObjectRenderQueue m_BoxEff = null;

	public UIPanel				m_ItemInfo = null;
	public GameObject			m_ItemInfoBack = null;

	public UI2DSprite			m_Icon = null;
	public UILabel				m_NameLable = null;
	public UILabel				m_CountLable = null;

	public UILabel				m_TextLable = null;

	public GameObject			m_Hit = null;

	// member
	Action						m_CallBack = null;

	EMsgItemBoxEffectType		m_Type;
	/// <summary>
	/// Seconds from creation until EffectEnd runs.
	/// </summary>
	float						m_ShowEffectTime = 2.1f;

	bool						m_bHit = false;

	// =======================================================
	// System
	// =======================================================
	protected override void InitWindow()
	{
		if( true == m_ItemInfo.gameObject.activeSelf )
			m_ItemInfo.gameObject.SetActive(false);
	}

	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );

		if(false == bActive)
		{
			Global.WindowMgr.DecPopupCount(this);
		}
		else
		{
			m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);
			// The item panel sits one depth above the window panel.
			m_ItemInfo.depth = m_WindowPanel.depth + 1;
		}
	}

	public void CreateMsgItemBoxEffect(EMsgItemBoxEffectType Type, Action CallBack, uint IconId = 0, string szText = null, int Count = 0, bool Hit = false)
	{
		m_Type = Type;
		m_CallBack = CallBack;
		m_bHit = Hit;

		m_BoxEff.gameObject.SetActive(true);
		IGlobal.SoundAction.PlaySFX(9027);

		if( true == m_ItemInfo.gameObject.activeSelf )
			m_ItemInfo.gameObject.SetActive(false);

		switch( m_Type )
		{
			case EMsgItemBoxEffectType.NONE:
				break;
			case EMsgItemBoxEffectType.ITEM_INFO:
				IGlobal.DataMgr.SetAtlasSprite2D(IconId, m_Icon);
				m_NameLable.text = szText;

				// The count is shown only above one, with group separators from the n0 format; for
				// example, 1500 gives "x 1,500" in a culture that uses commas, while 0 or 1 clears
				// the label.
				if( 1 < Count )
					m_CountLable.text = string.Format("x {0:n0}", Count);
				else
					m_CountLable.text = string.Empty;

				// ITEM_INFO turns on the backing behind the item panel; ITEM_ICON sets no name and
				// leaves the backing to be hidden in EffectEnd.
				m_ItemInfoBack.gameObject.SetActive(true);
				break;
			case EMsgItemBoxEffectType.ITEM_ICON:
				IGlobal.DataMgr.SetAtlasSprite2D(IconId, m_Icon);
				if( 1 < Count )
					m_CountLable.text = string.Format("x {0:n0}", Count);
				else
					m_CountLable.text = string.Empty;
				break;
		}

		StartCoroutine("EffectTimer");
	}

	void EffectEnd()
	{
		bool bClose = false;

		switch( m_Type )
		{
			case EMsgItemBoxEffectType.NONE:
				{
					bClose = true;
				}
				break;
			case EMsgItemBoxEffectType.ITEM_INFO:
				{
					// The automatic queue is enough here, since the box effect is hidden on the
					// next line.
					m_ItemInfo.renderQueue = UIPanel.RenderQueue.Automatic;

					m_BoxEff.gameObject.SetActive(false);
	
					if( false == m_ItemInfo.gameObject.activeSelf )
						m_ItemInfo.gameObject.SetActive(true);

					if (m_bHit)
					{
						if (m_Hit.gameObject.activeSelf == false)
						{
							m_Hit.gameObject.SetActive(true);
						}
					}
					else
					{
						if (m_Hit.gameObject.activeSelf)
						{
							m_Hit.gameObject.SetActive(false);
						}
					}
				}
				break;
			case EMsgItemBoxEffectType.ITEM_ICON:
				{
					// The panel's render queue starts 10 past the 3D effect's queue, so the icon
					// draws over the effect, which stays visible.
					m_ItemInfo.renderQueue = UIPanel.RenderQueue.StartAt;
					m_ItemInfo.startingRenderQueue = m_BoxEff.m_queues + 10;

					if( true == m_ItemInfoBack.gameObject.activeSelf )
						m_ItemInfoBack.gameObject.SetActive(false);

					if( false == m_ItemInfo.gameObject.activeSelf )
						m_ItemInfo.gameObject.SetActive(true);

					if (m_bHit)
					{
						if (m_Hit.gameObject.activeSelf == false)
						{
							m_Hit.gameObject.SetActive(true);
						}
					}
					else
					{
						if (m_Hit.gameObject.activeSelf)
						{
							m_Hit.gameObject.SetActive(false);
						}
					}

					// ITEM_ICON has no button step: DestroyTimer closes the window and calls back
					// after 0.5 seconds.
					StartCoroutine(DestroyTimer(0.5f));
					
				}
				break;
		}

		if( true == bClose )
		{
			SetActiveWindow( false );

			if( null != m_CallBack )
				m_CallBack();

			NGUITools.Destroy(gameObject);
		}
	}

	IEnumerator EffectTimer()
	{
		yield return new WaitForSeconds(m_ShowEffectTime);
		EffectEnd();
	}

	IEnumerator DestroyTimer(float WaitTime)
	{
		yield return new WaitForSeconds(WaitTime);

		SetActiveWindow( false );

		if( null != m_CallBack )
			m_CallBack();

		NGUITools.Destroy(gameObject);
	}

	// =======================================================
	// Action
	// =======================================================
	public void OnBtnYes()
	{
		SetActiveWindow( false );

		if( null != m_CallBack )
			m_CallBack();

		NGUITools.Destroy(gameObject);
	}
}
