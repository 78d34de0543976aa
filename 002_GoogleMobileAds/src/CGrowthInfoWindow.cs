/*
 * Offers shortcut buttons that open sections of the hero menu window. Most handlers first ask
 * ContentsMgr whether that content is unlocked, passing this window and true. ShowHeroWin then
 * finds or activates the hero menu, and the call is forwarded to it; skill learning skips the
 * unlock check. The dungeon shortcut adds state checks that end in an OK message box. OnClose
 * destroys this dynamically created window and, while guide data exists, brings the guide window
 * back and refreshes it.
 */
using UnityEngine;

public class CGrowthInfoWindow : CWindow
{

	protected override void InitWindow()
	{
	}

	public override void OnActive( bool bActive )
	{
		base.OnActive(bActive);

		if( bActive )
		{
			Global.WindowMgr.HideSystemWindow( this );
		}
	}

	public void OnClose()
	{
		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GrowthInfoWindow);

		// Once this window is destroyed, an ongoing guide is reactivated and told to update its
		// state.
		if( Global.GameMgr.m_GuideData != null )
		{
			Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, true );
			CGuideWindow pWin = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
			pWin.UpdateState();
		}
	}

	/// <summary>
	/// Prefers the hero menu that is already active and falls back to the dynamic instance,
	/// activating it if it is hidden. Returns null when neither exists, and callers then do
	/// nothing.
	/// </summary>
	CHeroMenuWindow ShowHeroWin()
	{
		CHeroMenuWindow pHeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		if (null == pHeroWindow)
		{
			pHeroWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		}

		if (null == pHeroWindow)
		{
			return null;
		}

		if (false == pHeroWindow.IsActive())
		{
			pHeroWindow.SetActiveWindow(true);
		}

		return pHeroWindow;
	}


	public void OnShowDungeon()
	{

		if( !Global.ContentsMgr.IsActiveContents ( ECONTENTS_LIMIT_TYPE.CONTENTS_DUNGEON, true, this ) )
		{
			return;
		}
		// Checks run in order: already inside a dungeon, then a pending PvP request, then
		// matching. The first hit shows its message and stops the handler.
		if(Global.InDungeonMgr.IsInDun == true)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.MSG_OK, this, null);
			return;
		}

		// PvP 요청중일 때.
		if(Global.InDungeonMgr.Pvp.IsPvpRequest == true)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(434), EMSG_BOX_STYLE.MSG_OK, this, null);
			return;
		}

		// While matching, the menu opens only when the queued dungeon is of raid, TOE or dominion
		// type. A queued dungeon id with no definition also passes.
		if(Global.InDungeonMgr.IsMatching)
		{
			SIndunDEF? sIndun = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.m_MatchingInDunId);
			if ( sIndun.HasValue )
			{
				if( sIndun.Value.Type != (int)EPARTY_TYPE.PARTY_RAID &&
				    sIndun.Value.Type != (int)EPARTY_TYPE.PARTY_TOE &&
				    sIndun.Value.Type != (int)EPARTY_TYPE.PARTY_DOMINION )
				{
					Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(417), EMSG_BOX_STYLE.MSG_OK, this, null);
					return;
				}
			}

		}

		
		CHeroMenuWindow pWin = ShowHeroWin();
		if (null != pWin)
		{
			pWin.OnShowDungeon();
		}
	}

	public void OnShowSkillLearn()
	{
		CHeroMenuWindow pWin = ShowHeroWin();
		if (null != pWin)
		{
			pWin.OnShowSkillLearn();
		}
	}

	public void OnShowMonsterCollect()
	{
		
		if( !Global.ContentsMgr.IsActiveContents ( ECONTENTS_LIMIT_TYPE.CONTENTS_JOURNAL, true, this ) )
		{
			return;
		}

		CHeroMenuWindow pWin = ShowHeroWin();
		if (null != pWin)
		{
			pWin.OnShowMonsterCollect();
		}
	}
	public void OnShowEnhanced()
	{
		
		if( !Global.ContentsMgr.IsActiveContents ( ECONTENTS_LIMIT_TYPE.CONTENTS_ENHANCE, true, this ) )
		{
			return;
		}

		CHeroMenuWindow pWin = ShowHeroWin();
		if (null != pWin)
		{
			pWin.OnShowEnhanced();
		}
	}
	public void OnShowCraft()
	{
		
		if( !Global.ContentsMgr.IsActiveContents ( ECONTENTS_LIMIT_TYPE.CONTENTS_CRAFT, true, this ) )
		{
			return;
		}
		CHeroMenuWindow pWin = ShowHeroWin();
		if (null != pWin)
		{
			pWin.OnShowCraft();
		}
	}
	public void OnShowWing()
	{
		
		if( !Global.ContentsMgr.IsActiveContents ( ECONTENTS_LIMIT_TYPE.CONTENTS_WING, true, this ) )
		{
			return;
		}
		CHeroMenuWindow pWin = ShowHeroWin();
		if (null != pWin)
		{
			pWin.OnShowWing();
		}
	}
	public void OnShowAstra()
	{
		
		if( !Global.ContentsMgr.IsActiveContents ( ECONTENTS_LIMIT_TYPE.CONTENTS_ASTRA, true, this ) )
		{
			return;
		}
		CHeroMenuWindow pWin = ShowHeroWin();
		if (null != pWin)
		{
			pWin.OnShowAstra();
		}
	}
	public void OnShowTransform()
	{
		
		if( !Global.ContentsMgr.IsActiveContents ( ECONTENTS_LIMIT_TYPE.CONTENTS_TRANSFORM, true, this ) )
		{
			return;
		}
		CHeroMenuWindow pWin = ShowHeroWin();
		if (null != pWin)
		{
			pWin.OnShowTransform();
		}
	}
}
