/*
 * Tracks the client's instance-dungeon session: where to connect (token, field id, IP, port), the
 * matching and invite state, and per-dungeon enter and clear counts, rankings and event state.
 * IndunLogin stores the target, persists it through SaveInfo and hands the connection to the
 * channel manager. The later calls (AnsLoginInDun, EndLoadInDun, WaitState, BeginState, RunState,
 * EndState, DestroyState, AnsLoginSession, EndLoadSession) each look up the SIndunDEF for
 * InDunFieldId. By its Type they dispatch to a lazily created mode handler or to generic
 * dungeon-window logic. Entry checks combine level, enter limits, currency and event-closed state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region CInDungeonManager
public class CInDungeonManager
{
	#region CInDungeonManager. Member Variable
	/// <summary>
	/// Server token passed to IndunLogin; SaveInfo writes it to the game config, and Reset zeroes
	/// it. EndLoadSession clears the field id, IP and port but leaves this value.
	/// </summary>
	public uint		m_InDunServerToken = 0;
	/// <summary>
	/// Key for every GetIndunDef lookup in the state methods, so it must be set by IndunLogin
	/// before any of them run. A value with no definition makes most dispatches do nothing.
	/// </summary>
	private ushort	m_InDunFieldId		= 0;
	/// <summary>
	/// Port and IP of the dungeon server, saved together with the token by SaveInfo(false).
	/// </summary>
	public ushort	m_IndunPort;
	public string	m_IndunIp;
	/// <summary>
	/// Set true by AnsLoginInDun and false by AnsLoginSession, so it reflects which side the last
	/// login answer came from.
	/// </summary>
	private bool	m_IsInDun			= false;
	/// <summary>
	/// Once true, ReqIndunList sends no new request; AnsIndunList sets it and only Reset or the
	/// setter clears it.
	/// </summary>
	private bool	m_bReqIndunInfo		= false;
	/// <summary>
	/// Changed only through SetMatching and Reset, each of which also refreshes the matching
	/// indicators.
	/// </summary>
	private bool	m_bMatching			= false;

	/// <summary>
	/// Cleared whenever SetMatching(false) runs; no code in this class sets it to a dungeon id.
	/// </summary>
	public ushort	m_MatchingInDunId	= 0;
	private float	m_InviteTime		= 0.0f;
	private int		m_InviteCount		= 0;

	/// <summary>
	/// Mode handlers stay null until their property is first read, which creates them.
	/// </summary>
	private CArena m_Arena = null;
	private CPvp m_Pvp = null;
	private CBattle m_Battle = null;
	private CGuildDungeon m_GuildDungeon = null;
	private CGuildWar m_GuildWar = null;
	private CSiegeWar m_SiegeWar = null;
	/// <summary>
	/// EndState zeroes this at the start of every result.
	/// </summary>
	private ushort m_RewardCount = 0;
	#endregion

	#region public propertys

	/// <summary>
	/// Creates the handler on first access, so callers never see null.
	/// </summary>
	public CArena Arena
	{
		get
		{
			if( m_Arena == null )
			{
				m_Arena = new CArena();
			}
			return m_Arena;
		}
	}
	public CPvp Pvp
	{
		get
		{
			if( m_Pvp == null )
			{
				m_Pvp = new CPvp();
			}
			return m_Pvp;
		}
	}
	public CBattle Battle
	{
		get
		{
			if( m_Battle == null )
			{
				m_Battle = new CBattle();
			}
			return m_Battle;
		}
	}
	public CGuildDungeon GuildDungeon
	{
		get
		{
			if(m_GuildDungeon == null)
			{
				m_GuildDungeon = new CGuildDungeon();
			}
			return m_GuildDungeon;
		}
	}
	public CGuildWar GuildWar
	{
		get
		{
			if( m_GuildWar == null )
			{
				m_GuildWar = new CGuildWar();
			}
			return m_GuildWar;
		}
	}
	public CSiegeWar SiegeWar
	{
		get
		{
			if( m_SiegeWar == null )
			{
				m_SiegeWar = new CSiegeWar();
			}
			return m_SiegeWar;
		}
	}

	public ushort InDunFieldId
	{
		set { m_InDunFieldId = value; }
		get { return m_InDunFieldId; }
	}

	public bool IsReqIndunInfo
	{
		set { m_bReqIndunInfo = value; }
		get { return m_bReqIndunInfo; }
	}

	public bool IsMatching
	{
		get { return m_bMatching; }
	}

	public float InviteTime
	{
		set { m_InviteTime = value; }
		get { return m_InviteTime; }
	}
	
	public int InviteCount
	{
		get { return m_InviteCount; }
	}

	public bool IsInDun
	{
		get { return m_IsInDun; }
	}

	public ushort RewardCount
	{
		set { m_RewardCount = value; }
		get { return m_RewardCount; }
	}

	/// <summary>
	/// IsDieNotice is read by EndLoadSession to decide whether to show the growth window.
	/// EndLoadInDun and the end of EndLoadSession clear it.
	/// </summary>
	public bool IsBossIndunNotice{get;set;}
	public bool IsDieNotice{get;set;}
	#endregion

	#region CInDungeonManager. Init Reset
	// Init
	public void Init()
	{
		// Reading each property creates the handler if needed before its Init runs.
		Arena.Init();
		Pvp.Init();
		GuildWar.Init();
		SiegeWar.Init();
		Battle.Init();

		// Destroys a leftover dungeon window so it is rebuilt fresh on next use.
		CDungeonWindow window = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
		if (window != null)
		{
			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonWindow);
		}

		// Sends nothing if the list was already received and Reset has not cleared the flag since.
		ReqIndunList();
	}
	
	// Reset
	public void Reset()
	{
		// Returns to the idle state. It leaves m_EventDungeon, RewardCount, IsDieNotice and the
		// mode handlers untouched.
		m_InDunServerToken		= 0;
		m_InDunFieldId			= 0;
		m_IndunPort				= 0;
		m_IndunIp				= string.Empty;
		m_IsInDun				= false;
		m_bReqIndunInfo			= false;
		m_bMatching				= false;
		m_MatchingInDunId		= 0;
		m_InviteTime			= 0.0f;
		m_InviteCount			= 0;
		m_DungeonInfo.Clear();
		m_DungeonRankingSyn.Clear();
		m_DungeonRanking.Clear();
		m_HeroRanking.Clear();


		// Open windows are refreshed after m_bMatching is cleared so they show the idle matching
		// state.
		CDungeonEnterWindow ewin = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
		if ( ewin != null )
		{
			ewin.UpdateMatching();
		}

		CRightTopWIndow win = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>( EWINDOW_ID.RightTopWindow );
		if(win != null)
		{ win.SetDungeonMatching( this.IsMatching ); }
	}
	

	// Save InDun Info
	public void SaveInfo(bool bReset)
	{
		// Nothing is saved when the config is missing. With bReset the record is overwritten with
		// zeros, DateTime.MinValue and an empty IP. Otherwise the hero index, the current time and
		// the connection target are stored, but only when a hero exists.
		if(Global.GameMgr.m_GameConfig != null)
		{
			if (bReset == true)
			{
				Global.GameMgr.m_GameConfig.m_IndunInfo.Set(0,DateTime.MinValue,0,0,0,string.Empty);
				Global.GameMgr.m_GameConfig.m_IndunInfo.Save();
			}
			else
			{
				if( Global.HERO != null )
				{
					DateTime curTime = DateTime.Now;
					Global.GameMgr.m_GameConfig.m_IndunInfo.Set(Global.HERO.ObjectIdentity.m_Idx, curTime, m_InDunServerToken, m_InDunFieldId, m_IndunPort, m_IndunIp );
					Global.GameMgr.m_GameConfig.m_IndunInfo.Save();
				}
			}
		}
	}
	
	#endregion
	
	#region CInDungeonManager. Login
	// Login
	public void AnsLoginInDun()
	{
		// The hero model is cleared and the character list requested before m_IsInDun is set and
		// the mode handler is called.
		Global.GameMgr.ClearHeroModel("Indun  AnsLoginInDun");
		Global.WindowMgr.OpenLoadingWindow();
		Global.NetworkMgr.ReqCharacterList((byte)ECHARACTER_LIST_REQUEST_TYPE.CHARACTER_LIST_REQUEST_TYPE_NONE);
		
		m_IsInDun = true;
		
		Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef(this.InDunFieldId);
		if( Def != null )
		{
			// Only the six mode types are dispatched; other dungeon types get no handler call
			// here.
			switch( (EINDUN_TYPE)Def.Value.Type )
			{
			case EINDUN_TYPE.EINDUN_TYPE_ARENA:
				Arena.AnsLoginInDun();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_PVP:
				Pvp.AnsLoginInDun();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
				Battle.AnsLoginInDun();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
				GuildWar.AnsLoginInDun();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_GUILD:
				GuildDungeon.AnsLoginInDun();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
				SiegeWar.AnsLoginInDun();
				break;
			}
		}
	}
	
	
	public void EndLoadInDun()
	{
		IsDieNotice = false;
		// Re-saves the connection record with a fresh timestamp once loading inside the dungeon
		// has finished.
		SaveInfo(false);

		Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef( this.InDunFieldId );
		if( Def != null )
		{
			switch( (EINDUN_TYPE)Def.Value.Type )
			{
			case EINDUN_TYPE.EINDUN_TYPE_ARENA:
				Arena.EndLoadArena();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_PVP:
				Pvp.EndLoadPvp();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
				Battle.EndLoadBattle();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
				GuildWar.EndLoadGuildPvp();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_GUILD:
				GuildDungeon.EndLoadGuildDungeon();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
				SiegeWar.EndLoadSiegeWar();
				break;
			}
		}
		
	}
	
	public void AnsLoginSession()
	{
		// Mirrors AnsLoginInDun for the return to the session server, but marks the client as
		// outside the dungeon.
		Global.GameMgr.ClearHeroModel("Indun AnsLoginSession");
		Global.WindowMgr.OpenLoadingWindow();
		Global.NetworkMgr.ReqCharacterList((byte)ECHARACTER_LIST_REQUEST_TYPE.CHARACTER_LIST_REQUEST_TYPE_NONE);
		
		m_IsInDun = false;
		
		Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef( this.InDunFieldId );
		if( Def != null )
		{
			switch( (EINDUN_TYPE)Def.Value.Type )
			{
			case EINDUN_TYPE.EINDUN_TYPE_ARENA:
				Arena.AnsLoginSession();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_PVP:
				Pvp.AnsLoginSession();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
				Battle.AnsLoginSession();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
				GuildWar.AnsLoginSession();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_GUILD:
				GuildDungeon.AnsLoginSession();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
				SiegeWar.AnsLoginSession();
				break;
			}
		}
	}
	
	public void EndLoadSession()
	{
		// All window restoring depends on the hero menu window being active. Without it the switch
		// is skipped, but the cleanup at the end still runs.
		CHeroMenuWindow rwin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		
		if( rwin != null )
		{
			Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef( this.InDunFieldId );
			
			if( Def != null )
			{
				switch( (EINDUN_TYPE)Def.Value.Type )
				{
				case EINDUN_TYPE.EINDUN_TYPE_PVP:
				{
					Pvp.EndLoadSession();
					break;
				}
				case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
				{
					Battle.EndLoadSession();
					break;
				}
				case EINDUN_TYPE.EINDUN_TYPE_GUILD:
				{
					GuildDungeon.EndLoadSession();
					break;
				}
				case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
				{
					GuildWar.EndLoadSession();
					break;
				}
				case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
				{
					SiegeWar.EndLoadSession();
					break;
				}
				case EINDUN_TYPE.EINDUN_TYPE_ARENA:
				{
					Arena.EndLoadSession();
					break;
				}
				
				case EINDUN_TYPE.EINDUN_TYPE_NORMAL:
				case EINDUN_TYPE.EINDUN_TYPE_ELITE:
				case EINDUN_TYPE.EINDUN_TYPE_CHAOS:
				{
					// If the hero died, is at level 40 or below and the growth window exists, that
					// window is shown and the break leaves the switch. The dungeon list is not
					// reopened in that case. If the window is null, control falls through to
					// reopening the hero menu.
					if (IsDieNotice == true && Global.HERO != null && Global.HERO.ObjectInfo.m_Lev <= 40)
					{
						CGrowthInfoWindow ginfo_win;
						ginfo_win = Global.WindowMgr.GetDynamicWindow<CGrowthInfoWindow>(EWINDOW_ID.GrowthInfoWindow);
						if (ginfo_win != null)
						{
							if (ginfo_win.IsActive() == false)
							{
								ginfo_win.SetActiveWindow(true);
							}
							
							break;
						}
					}
					
					if(rwin.IsActive() == false)
					{
						rwin.SetActiveWindow( true );
					}
					
					rwin.OnShowDungeon();
					
					CDungeonEnterWindow ewin = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
					if(ewin != null)
					{
						// Picks the enter-window tab from the type. Chaos selects the chaos tab
						// and normal the normal tab; the remaining case, elite, selects the hard
						// tab.
						if( Def.Value.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_CHAOS )
						{
							ewin.SetChaosTab();
						}
						else if( Def.Value.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_NORMAL )
						{
							ewin.SetNormalTab();
						}
						else
						{
							ewin.SetHardTab();
						}
						ewin.SelectDungeon(Def);
					}
				}
				break;
				
				case EINDUN_TYPE.EINDUN_TYPE_CHALLENGE:
				case EINDUN_TYPE.DUNGEON_CHALLENGE_ROOKIE:
				case EINDUN_TYPE.DUNGEON_CHALLENGE_INTERMEDIATE:
				case EINDUN_TYPE.DUNGEON_CHALLENGE_ADVANCED:
				{
					if(rwin.IsActive() == false)
					{
						rwin.SetActiveWindow( true );
					}
					rwin.OnShowChallenge();
					CDungeonEnterWindow ewin = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
					if(ewin != null)
					{
						// Challenge dungeons priced in POINT_ARENA_COUNT open on the time tab; all
						// others open on the normal challenge tab.
						if( Def.Value.PriceType == (uint)EPOINT_TYPE.POINT_ARENA_COUNT )
						{
							ewin.SetChallenge_TimeTab();
						}
						else
						{
							ewin.SetChallenge_NormalTab();
						}
						ewin.SelectDungeon(Def);
					}
				}
				break;
				}
			}
		}

		// Runs whether or not a window was restored, so the next lookup by InDunFieldId finds no
		// definition until a new IndunLogin.
		m_InDunFieldId			= 0;
		m_IndunIp				= string.Empty;
		m_IndunPort				= 0;
		IsDieNotice = false;
	}
	#endregion
	
	#region CInDungeonManager. Logout
	public void IndunLogin(uint Token, ushort FieldId, PacketDataDef.SERVER_INFO ServerInfo)
	{
		// The target is stored and saved before the channel switch starts, so the persisted record
		// already names the new server.
		m_InDunFieldId		= FieldId;
		m_InDunServerToken	= Token;
		m_IndunIp			= ServerInfo.szIp;
		m_IndunPort			= ServerInfo.Port;

		SaveInfo(false);

		Global.ChannelMgr.SessionToInDun( ServerInfo );
	}
	
	public void IndunLogout()
	{
		// Stops any running countdown and hides the exit control before the saved record is
		// cleared and the channel returns to the session.
		CTimerWindow timer = Global.WindowMgr.GetActiveWindow<CTimerWindow>( EWINDOW_ID.TimerWindow );
		if ( timer != null )
		{
			timer.StopTime();
		}

		CDungeonWindow dwin = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
		if(dwin != null)
		{
			dwin.HideExitDungeon(true);
		}

		SaveInfo(true);

		Global.ChannelMgr.InDunToSession();
	}
	#endregion
	
	#region CInDungeonManager. Logic
	// WaitState
	public void WaitState()
	{
		// Input is stopped while the dungeon waits to begin; RunState turns it back on.
		Global.InputMgr.SetInputStop(true, false);
		
		CDungeonWindow win = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
		win.ShowDungeonWait();

		Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef( this.InDunFieldId );
		if( Def != null )
		{
			switch( (EINDUN_TYPE)Def.Value.Type )
			{
			case EINDUN_TYPE.EINDUN_TYPE_ARENA:
				Arena.WaitState();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_PVP:
				Pvp.WaitState();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
				Battle.WaitState();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
				GuildWar.WaitState();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
				SiegeWar.WaitState();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_GUILD:
				GuildDungeon.WaitState();
				break;
			}
		}

		// When bit 0x0400 of Attrib is set, the stored enter count is written back unchanged.
		// Otherwise it is raised by one: a stored count of 2 becomes 3. When Def is null the else
		// branch still adds one.
		if (Def != null && (Def.Value.Attrib & 0x0400) > 0)
		{
			UpdateEnterCount(this.InDunFieldId, GetEnterCount(this.InDunFieldId));
		}
		else
		{
			UpdateEnterCount(this.InDunFieldId, GetEnterCount(this.InDunFieldId) + 1);
		}
	}

	// BeginState
	public void BeginState(float WaitTime)
	{
		// Automatic item use is triggered before any window changes.
		Global.HERO.AutoManager.AutoUseItem();

		Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef( this.InDunFieldId );

		if( Def != null )
		{
			switch( (EINDUN_TYPE)Def.Value.Type )
			{
			// Arena and the default case close the wait panel with false and show the dungeon info
			// with WaitTime. The other mode types close it with true and skip the info panel.
			case EINDUN_TYPE.EINDUN_TYPE_ARENA:
				CDungeonWindow win = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				if ( win != null )
				{
					win.HideDungeonWait(false);
					win.ShowDungeonInfo( Def, WaitTime );
				}
				Arena.BeginState();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_PVP:
				{
					CDungeonWindow pwin = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
					if (pwin != null)
					{
						pwin.HideDungeonWait(true);
					}
				}
				Pvp.BeginState();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
				{
					CDungeonWindow pwin = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
					if (pwin != null)
					{
						pwin.HideDungeonWait(true);
					}
				}
				Battle.BeginState();
				break;
			case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
			{
				CDungeonWindow gwin = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				if (gwin != null)
				{
					gwin.HideDungeonWait(true);
				}
				GuildWar.BeginState();
				break;
			}
			// The guild dungeon only hides the wait panel; no handler BeginState call is made for
			// it.
			case EINDUN_TYPE.EINDUN_TYPE_GUILD:
			{
				CDungeonWindow gwin = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				if (gwin != null)
				{
					gwin.HideDungeonWait(true);
				}
				break;
			}
			case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
			{
				CDungeonWindow swin = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				if (swin != null)
				{
					swin.HideDungeonWait(true);
				}
				SiegeWar.BeginState();
				break;
			}
			default:
			{
				CDungeonWindow dwin = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				dwin.HideDungeonWait(false);
				dwin.ShowDungeonInfo( Def, WaitTime );
			}
			break;
			}
		}
	}

	public void RunState( float RunTime )
	{
		// Saves the record again with the current time and re-enables input now that play starts.
		SaveInfo(false);

		Global.InputMgr.SetInputStop(false, true);

		Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef( this.InDunFieldId );
		if( Def != null )
		{
			switch( (EINDUN_TYPE)Def.Value.Type )
			{
			case EINDUN_TYPE.EINDUN_TYPE_ARENA:
			{
				CDungeonWindow win = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				win.HideDungeonInfo(false);
			}
				Arena.RunState(RunTime);
				break;
			case EINDUN_TYPE.EINDUN_TYPE_PVP:
			{
				CTimerWindow timeWin = Global.WindowMgr.GetDynamicWindow<CTimerWindow>( EWINDOW_ID.TimerWindow );
				// PvP, guild war, siege war and the default case start the timer window with
				// RunTime and interface text 179.
				timeWin.SetTime( ETIMERWIN_TYPE.TYPE_TIMER, RunTime, IGlobal.DataMgr.GetInterFaceText( 179 ), true );
			}
				Pvp.RunState(RunTime);
				break;
			case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
				Battle.RunState(RunTime);
				break;
			case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
			{
				CTimerWindow timeWin = Global.WindowMgr.GetDynamicWindow<CTimerWindow>( EWINDOW_ID.TimerWindow );
				timeWin.SetTime( ETIMERWIN_TYPE.TYPE_TIMER, RunTime, IGlobal.DataMgr.GetInterFaceText( 179 ), true );
				GuildWar.RunState(RunTime);
			}
				break;
			case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
			{
				CTimerWindow timeWin = Global.WindowMgr.GetDynamicWindow<CTimerWindow>( EWINDOW_ID.TimerWindow );
				timeWin.SetTime( ETIMERWIN_TYPE.TYPE_TIMER, RunTime, IGlobal.DataMgr.GetInterFaceText( 179 ), true );
				SiegeWar.RunState(RunTime);
			}
				break;
			// The guild dungeon gets the exit button and guild summon instead of a timer.
			case EINDUN_TYPE.EINDUN_TYPE_GUILD:
			{
				CDungeonWindow win = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				win.ShowExitDungeon();
				win.SetGuildSummon(true);
				break;
			}
			default:
			{
				CDungeonWindow dwin = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				dwin.HideDungeonInfo(false);
				
				CTimerWindow timeWin = Global.WindowMgr.GetDynamicWindow<CTimerWindow>( EWINDOW_ID.TimerWindow );
				timeWin.SetTime( ETIMERWIN_TYPE.TYPE_TIMER, RunTime, IGlobal.DataMgr.GetInterFaceText( 179 ), true );
				
				dwin.ShowExitDungeon();

				// In the default case, auto hunting is resumed after a 0.5 second delay when auto
				// dungeon is on.
				if (Global.HERO.AutoManager.AutoDungeon == true)
				{
					Global.HERO.AutoManager.AutoHuntingDelay(0.5f);
				}
				break;
			}
			}
		}
	}
	
	// EndState
	public void EndState(ushort Round, bool bResult, float TimeOut, PacketDataDef.INDUNREWARD_INFO[] Info, float ClearTime, byte ClearGrade, uint Score, byte RewardBox, PacketDataDef.PVPINDUNTEAM_INFO[] TeamInfo, PacketDataDef.GUILDWARINDUNGUILD_INFO[] GuildInfo, PacketDataDef.SIEGEWARINDUNGUILD_INFO[] SiegewarGuildInfo, PacketDataDef.BATTLEINDUNMEMBER_INFO[] BattleInfo)
	{
		// The persisted record is cleared first because the run is over and a reconnect should not
		// re-enter it.
		SaveInfo(true);

		RewardCount = 0;

		CTimerWindow timeWin = Global.WindowMgr.GetActiveWindow<CTimerWindow>( EWINDOW_ID.TimerWindow );
		if ( timeWin != null )
		{
			timeWin.StopTime();
		}

		Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef( this.InDunFieldId );
		switch( (EINDUN_TYPE)Def.Value.Type )
		{
		case EINDUN_TYPE.EINDUN_TYPE_ARENA:
			Global.WindowMgr.HideSystemWindow();
			Arena.EndState(bResult, TimeOut, Info, Score);
			break;
		case EINDUN_TYPE.EINDUN_TYPE_PVP:
			Global.WindowMgr.HideSystemWindow();
			// Each mode reads ClearGrade differently. PvP treats a grade of 1 or less as a win,
			// battle needs bResult and a nonzero grade, and guild war and siege war need a grade
			// above 1. For example, grade 2 gives PvP false and guild war true.
			Pvp.EndState(Def, (ClearGrade <= 1) ? true : false, TimeOut, Info, TeamInfo);
			break;
		case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
			Global.WindowMgr.HideSystemWindow();
			Battle.EndState(Def, bResult && (ClearGrade != 0) ? true : false, TimeOut, Info, BattleInfo);
			break;
		case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
			{
				Global.WindowMgr.HideSystemWindow();
				GuildWar.EndState((ClearGrade > 1) ? true : false, TimeOut, Info, GuildInfo);
			}
			break;
		case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
			{
				Global.WindowMgr.HideSystemWindow();
				SiegeWar.EndState((ClearGrade > 1) ? true : false, TimeOut, Info, SiegewarGuildInfo);
				return;
			}
		// Only the intermediate challenge passes the round number to ShowResult; the default case
		// passes -1.
		case EINDUN_TYPE.DUNGEON_CHALLENGE_INTERMEDIATE:
			{
				Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_ARENA_TIMER);
				CDungeonWindow dwin = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				dwin.HideExitDungeon(false);
				if( dwin.IsActive() == false )
				{ dwin.SetActiveWindow( true ); }
				dwin.ShowResult((short)Round, bResult, TimeOut, Info, ClearTime, ClearGrade, RewardBox);
			}
			break;
		case EINDUN_TYPE.EINDUN_TYPE_GUILD:
			Global.WindowMgr.HideSystemWindow();
			Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_ARENA_TIMER);
			break;
		default:
			{
				Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_ARENA_TIMER);
				CDungeonWindow dwin = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
				dwin.HideExitDungeon(false);
				if( dwin.IsActive() == false )
				{ dwin.SetActiveWindow( true ); }
				dwin.ShowResult(-1, bResult, TimeOut, Info, ClearTime, ClearGrade, RewardBox);
			}
			break;
		}
	}

	// DestroyState
	public void DestroyState()
	{
		// With no definition, a warning is logged and the method returns without switching back to
		// the session.
		SaveInfo(true);

		Nullable<SIndunDEF> def = IGlobal.DataMgr.GetIndunDef( this.InDunFieldId );
		if(def == null)
		{
			Debug.LogWarning("DestroyState()... Def == null");
			return;
		}

		switch( (EINDUN_TYPE)def.Value.Type )
		{
		// Each mode handler is destroyed and the client returns to the session at once.
		case EINDUN_TYPE.EINDUN_TYPE_ARENA:
			Arena.DestroyState();
			Global.ChannelMgr.InDunToSession();
			break;
		case EINDUN_TYPE.EINDUN_TYPE_PVP:
			Pvp.DestroyState();
			Global.ChannelMgr.InDunToSession();
			break;
		case EINDUN_TYPE.EINDUN_TYPE_BATTLE:
			Battle.DestroyState();
			Global.ChannelMgr.InDunToSession();
			break;
		case EINDUN_TYPE.EINDUN_TYPE_GUILDWAR:
			{
				GuildWar.DestroyState();
				Global.ChannelMgr.InDunToSession();
			}
			break;
		case EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR:
			{
				SiegeWar.DestroyState();
				Global.ChannelMgr.InDunToSession();
				return;
			}
		case EINDUN_TYPE.DUNGEON_CHALLENGE_INTERMEDIATE:
		{
			CDungeonWindow win = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
			if( win != null )
			{ win.HideResult(); }
			Global.ChannelMgr.InDunToSession();
		}
			break;
		default:
		{
			// Ordinary dungeons show the exit button and a 60 second countdown with interface text
			// 180. When it expires, the delegate hides the exit control and returns to the
			// session.
			CDungeonWindow DungeonWindow = Global.WindowMgr.GetDynamicWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
			DungeonWindow.HideResult();
			DungeonWindow.ShowExitDungeon();
			DungeonWindow.CheckAndroidBackBtn();

			CTimerWindow timer = Global.WindowMgr.GetDynamicWindow<CTimerWindow>( EWINDOW_ID.TimerWindow );
			timer.SetTime( ETIMERWIN_TYPE.TYPE_TIMER, 60, IGlobal.DataMgr.GetInterFaceText( 180 ), true, delegate() {
				DungeonWindow.HideExitDungeon(true);
				Global.ChannelMgr.InDunToSession();
			});
		}
		break;
		}
	}
	#endregion
	
	#region CInDungeonManager. Matching
	/// <summary>
	/// InviteTime and InviteCount fall back to zero when omitted. Stopping matching also clears the
	/// matching dungeon id, then both matching indicators are refreshed.
	/// </summary>
	public void SetMatching(bool IsMatching, float InviteTime = 0.0f, int InviteCount = 0 )
	{
		m_bMatching		= IsMatching;
		m_InviteTime		= InviteTime;
		m_InviteCount		= InviteCount;

		if( !IsMatching )
			m_MatchingInDunId = 0;

		CDungeonEnterWindow win = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
		if ( win != null )
		{
			win.UpdateMatching();
		}

		CRightTopWIndow win2 = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>( EWINDOW_ID.RightTopWindow );
		if(win2 != null)
		{ win2.SetDungeonMatching( this.IsMatching ); }
	}
	#endregion
	
	#region CInDungeonManager. Dungeon Info
	/// <summary>
	/// Enter and clear counts per dungeon id. Reset and ReqIndunList clear it.
	/// </summary>
	private Dictionary<ushort, PacketDataDef.INDUN_INFO>		m_DungeonInfo = new Dictionary<ushort, PacketDataDef.INDUN_INFO>();
	/// <summary>
	/// Per-dungeon flags set through UpdateDungeonRankingSyn; an unknown id reads as false.
	/// </summary>
	private Dictionary<ushort, bool>							m_DungeonRankingSyn = new Dictionary<ushort, bool>();
	private Dictionary<ushort, List<PacketDataDef.INDUNEVENTRANK_INFO>> m_DungeonRanking = new Dictionary<ushort, List<PacketDataDef.INDUNEVENTRANK_INFO>>();
	private Dictionary<ushort, PacketDataDef.INDUNEVENTRANK_INFO> m_HeroRanking = new Dictionary<ushort, PacketDataDef.INDUNEVENTRANK_INFO>();


	/// <summary>
	/// Inserts or replaces, so a repeated id keeps only the newest info.
	/// </summary>
	public void AddIndun(ushort IndunId, PacketDataDef.INDUN_INFO Info)
	{
		if( !m_DungeonInfo.ContainsKey( IndunId ) )
		{
			m_DungeonInfo.Add( IndunId, Info );
		}
		else
		{
			m_DungeonInfo[IndunId] = Info;
		}
	}

	/// <summary>
	/// Unknown dungeons count as not cleared. Otherwise the stored count is compared with the
	/// threshold: a count of 3 against 3 returns true.
	/// </summary>
	public bool IsClearIndun( ushort IndunId, uint ClearCount )
	{
		if( m_DungeonInfo.ContainsKey( IndunId ) )
		{
			return ( m_DungeonInfo[IndunId].ClearCount >= ClearCount );
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// INDUN_INFO is a struct, so the entry is copied, changed and written back. A new entry starts
	/// with an enter count of 1.
	/// </summary>
	public void UpdateClearCount( ushort IndunId, uint Count )
	{
		if( m_DungeonInfo.ContainsKey( IndunId ) )
		{
			PacketDataDef.INDUN_INFO IndunInfo = m_DungeonInfo[IndunId];
			IndunInfo.ClearCount = Count;
			m_DungeonInfo[IndunId] = IndunInfo;
		}
		else
		{
			PacketDataDef.INDUN_INFO IndunInfo;
			IndunInfo.IndunId		= IndunId;
			IndunInfo.ClearCount	= Count;
			IndunInfo.EnterCount	= 1;
			m_DungeonInfo.Add( IndunId, IndunInfo );
		}
	}

	public uint GetClearCount( ushort IndunId )
	{
		if( m_DungeonInfo.ContainsKey( IndunId ) )
		{
			return m_DungeonInfo[IndunId].ClearCount;
		}
		return 0;
	}

	/// <summary>
	/// Same read-modify-write as UpdateClearCount; a new entry starts with a clear count of 0.
	/// </summary>
	public void UpdateEnterCount( ushort IndunId, uint Count )
	{
		if( m_DungeonInfo.ContainsKey( IndunId ) )
		{
			PacketDataDef.INDUN_INFO IndunInfo = m_DungeonInfo[IndunId];
			IndunInfo.EnterCount = Count;
			m_DungeonInfo[IndunId] = IndunInfo;
		}
		else
		{
			PacketDataDef.INDUN_INFO IndunInfo;
			IndunInfo.IndunId		= IndunId;
			IndunInfo.ClearCount	= 0;
			IndunInfo.EnterCount	= Count;
			m_DungeonInfo.Add( IndunId, IndunInfo );
		}
	}

	/// <summary>
	/// Returns 0 for dungeons with no stored info, which the entry checks treat as never entered.
	/// </summary>
	public uint GetEnterCount( ushort IndunId )
	{
		if( m_DungeonInfo.ContainsKey( IndunId ) )
		{
			return m_DungeonInfo[IndunId].EnterCount;
		}
		return 0;
	}

	public void AnsIndunList()
	{
		IsReqIndunInfo = true;
	}
	
	/// <summary>
	/// Clears the local table before requesting so stale counts are not mixed with the new list.
	/// </summary>
	public void ReqIndunList()
	{
		if( !IsReqIndunInfo )
		{
			m_DungeonInfo.Clear();

			Global.NetworkMgr.ReqIndunList();
		}
	}
	#endregion

	#region Dungeon Ranking
	/// <summary>
	/// Replaces the whole list for the id; the caller's list instance is stored as given.
	/// </summary>
	public void AddDungeonRanking(ushort DungeonID, List<PacketDataDef.INDUNEVENTRANK_INFO> RankingList)
	{
		if( m_DungeonRanking.ContainsKey( DungeonID ) )
		{
			m_DungeonRanking[DungeonID] = RankingList;
		}
		else
		{
			m_DungeonRanking.Add( DungeonID, RankingList );
		}
	}
	/// <summary>
	/// Returns null for a dungeon with no ranking stored.
	/// </summary>
	public List<PacketDataDef.INDUNEVENTRANK_INFO> GetDungeonRanking(ushort DungeonID)
	{
		if(m_DungeonRanking.ContainsKey(DungeonID))
			return m_DungeonRanking[DungeonID];

		return null;
	}

	public void UpdateDungeonRankingSyn(ushort DungeonID, bool bUpdate)
	{
		if( m_DungeonRankingSyn.ContainsKey( DungeonID ) )
		{
			m_DungeonRankingSyn[DungeonID] = bUpdate;
		}
		else
		{
			m_DungeonRankingSyn.Add( DungeonID, bUpdate);
		}
	}
	public bool GetDungeonRankingSyn(ushort DungeonID)
	{
		if(m_DungeonRankingSyn.ContainsKey(DungeonID))
			return m_DungeonRankingSyn[DungeonID];

		return false;
	}

	
	public void UpdateHeroRecord(ushort DungeonID, PacketDataDef.INDUNEVENTRANK_INFO HeroRanking)
	{
		if( m_HeroRanking.ContainsKey( DungeonID ) )
		{
			m_HeroRanking[DungeonID] = HeroRanking;
		}
		else
		{
			m_HeroRanking.Add( DungeonID, HeroRanking );
		}
	}
	/// <summary>
	/// Returns null when no record has been stored for the hero in that dungeon.
	/// </summary>
	public PacketDataDef.INDUNEVENTRANK_INFO? GetHeroRecord(ushort DungeonID)
	{
		if(m_HeroRanking.ContainsKey(DungeonID))
			return m_HeroRanking[DungeonID];

		return null;
	}
	#endregion
	
	#region CInDungeonManager. Invite Window
	/// <summary>
	/// Places the invite window 5 depth units above the dungeon enter panel when that panel is
	/// open. Confirming the invite window then calls ReqInviteMatching, and closing it calls
	/// ReqCancelMatchingIndun.
	/// </summary>
	public void SetInvite(ushort Level)
	{
		CInviteWindow win = Global.WindowMgr.GetDynamicWindow<CInviteWindow>(EWINDOW_ID.InviteWindow);
		if(win != null)
		{
			CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
			if(DungeonEnterWindow != null)
			{
				UIPanel mUiPanel = DungeonEnterWindow.gameObject.GetComponent<UIPanel>();
				if(mUiPanel != null)
				{
					win.SetDepth(mUiPanel.depth + 5);
				}
			}

			win.SetLevel(Level);
			win.InviteAction = ReqInviteMatching;
			win.CloseAction = ReqCancelMatchingIndun;
		}
	}
	
	private void ReqInviteMatching(List<PacketDataDef.USER_INFO> InviteList)
	{
		// A null invite list does nothing.
		if( InviteList == null )
			return;

		CDungeonEnterWindow win = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
		if( win != null )
		{
			// The price prompt is skipped only when all of these hold: LevLimit is positive, the
			// hero has reached it, EnterLimit is positive and the enter count is below it. For
			// example, LevLimit 30, hero level 35, EnterLimit 3 and a count of 1 send the invite
			// with no prompt.
			bool SetMessageView = true;
			if (win.SelectDef.Value.LevLimit > 0)
			{
				if (win.SelectDef.Value.LevLimit <= Global.HERO.ObjectInfo.m_Lev)
				{
					if(win.SelectDef.Value.EnterLimit > 0)
					{
						if(win.SelectDef.Value.EnterLimit > GetEnterCount(win.SelectDef.Value.Id) )
						{
							SetMessageView = false;
						}
					}
				}
			}
			if( win.SelectDef.Value.Price != 0 && SetMessageView == true)
			{
				uint TextId = 177;
				
				// Attrib bit 0x2000 selects interface text 1380 instead of 177 for the price
				// message.
				if( (win.SelectDef.Value.Attrib & 0x2000) != 0 )
				{
					TextId = 1380;
				}
				
				string Text = string.Format( IGlobal.DataMgr.GetInterFaceText( TextId ), CCurrencyManager.GetPointName((EPOINT_TYPE)win.SelectDef.Value.PriceType ), win.SelectDef.Value.Price );

				Global.WindowMgr.CreateMsgBoxPoint(string.Empty, Text,
                                                (EPOINT_TYPE)win.SelectDef.Value.PriceType, win.SelectDef.Value.Price, null, delegate(bool b) {
					// The invite window is hidden on either answer. Declining cancels matching on
					// the server instead of sending the invite.
					Global.WindowMgr.HideWindow(EWINDOW_ID.InviteWindow);

					if( b )
					{
						Global.NetworkMgr.ReqInviteMatchingIndun( InviteList );
					}
					else
					{
						Global.NetworkMgr.ReqCancelMatchingIndun();
					}
				});
			}
			else
			{
				Global.WindowMgr.HideWindow(EWINDOW_ID.InviteWindow);
				Global.NetworkMgr.ReqInviteMatchingIndun( InviteList );
			}
		}
	}
	
	private void ReqCancelMatchingIndun()
	{
		Global.NetworkMgr.ReqCancelMatchingIndun();
	}
	
	public void ReqMatchingIndun(ushort IndunId)
	{
		Nullable<SIndunDEF> Def = IGlobal.DataMgr.GetIndunDef( IndunId );
		if( Def == null )
			return;

		// Same free-entry rule as ReqInviteMatching. Declining the prompt here sends nothing, and
		// no matching is requested.
		bool SetMessageView = true;
		if (Def.Value.LevLimit > 0)
		{
			if (Def.Value.LevLimit <= Global.HERO.ObjectInfo.m_Lev)
			{
				if(Def.Value.EnterLimit > 0)
				{
					if(Def.Value.EnterLimit > GetEnterCount(Def.Value.Id) )
					{
						SetMessageView = false;
					}
				}
			}
		}
		if( Def.Value.Price != 0 && SetMessageView == true)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			uint TextId = 177;
			
			if( (Def.Value.Attrib & 0x2000) != 0 )
			{
				TextId = 1380;
			}

			builder.AppendFormat( IGlobal.DataMgr.GetInterFaceText( TextId ), CCurrencyManager.GetPointName((EPOINT_TYPE)Def.Value.PriceType ), Def.Value.Price );
			
			Global.WindowMgr.CreateMsgBoxPoint(string.Empty,
                                                builder.ToString(),
                                                (EPOINT_TYPE)Def.Value.PriceType, Def.Value.Price, null, delegate(bool b) {
				if( b )
					Global.NetworkMgr.ReqMatchingIndun( Def.Value.Id, 0, 0 );
			});
		}
		else
		{
			Global.NetworkMgr.ReqMatchingIndun( Def.Value.Id, 0, 0 );
		}
	}
	#endregion
	
	#region CInDungeonManager. Event
	/// <summary>
	/// Event state per dungeon id; Reset does not clear it.
	/// </summary>
	private	Dictionary<ushort, SEventDungeon>			m_EventDungeon = new Dictionary<ushort, SEventDungeon>();

	/// <summary>
	/// Inserts or replaces the event entry for the id.
	/// </summary>
	public void AddEventDungeon(ushort IndunId, SEventDungeon Info)
	{
		if( !m_EventDungeon.ContainsKey( IndunId ) )
		{
			m_EventDungeon.Add( IndunId, Info );
		}
		else
		{
			m_EventDungeon[IndunId] = Info;
		}
	}

	public void AddEventDungeon(ushort IndunId, ushort State, uint LifeTime)
	{
		SEventDungeon Info = new SEventDungeon();
		Info.Id			= IndunId;
		Info.State		= State;
		Info.LifeTime	= LifeTime;
		// The times use Time.time. A start of 100 with LifeTime 60 gives an EndTime of 160.
		Info.StartTime	= Time.time;
		Info.EndTime	= Info.StartTime + Info.LifeTime;
		AddEventDungeon(IndunId, Info);
	}

	/// <summary>
	/// Dungeons with no event entry are never reported closed; only a stored State of 0 counts as
	/// closed.
	/// </summary>
	public bool IsEventCloseDungeon(ushort IndunId)
	{
		if(!m_EventDungeon.ContainsKey(IndunId))
			return false;
		
		return m_EventDungeon[IndunId].State == 0;
	}

	public SEventDungeon? GetEventDungeonInfo(ushort IndunId)
	{
		if(m_EventDungeon.ContainsKey(IndunId))
		{
			return m_EventDungeon[IndunId];
		}
		
		return null;
	}
	#endregion
	

	#region Enter Dungeon Check

	/// <summary>
	/// True as soon as one challenge, intermediate, advanced or PvP dungeon passes IsDungeonEnter;
	/// later types are then not checked.
	/// </summary>
	public bool IsEnterChanallenge()
	{
		bool Result = false;

		Result = IsDungeonTypeEnter( EINDUN_TYPE.EINDUN_TYPE_CHALLENGE );

		if( !Result )
			Result = IsDungeonTypeEnter( EINDUN_TYPE.DUNGEON_CHALLENGE_INTERMEDIATE );

		if( !Result )
			Result = IsDungeonTypeEnter( EINDUN_TYPE.DUNGEON_CHALLENGE_ADVANCED );

		if (!Result)
			Result = IsDungeonTypeEnter(EINDUN_TYPE.EINDUN_TYPE_PVP);

		return Result;
	}


	/// <summary>
	/// True if any normal, elite or chaos dungeon can be entered.
	/// </summary>
	public bool IsEnterDungeon()
	{
		bool Result = false;
		if( !Result )
			Result = IsDungeonTypeEnter( EINDUN_TYPE.EINDUN_TYPE_NORMAL );
		if( !Result )
			Result = IsDungeonTypeEnter( EINDUN_TYPE.EINDUN_TYPE_ELITE );
		if( !Result )
			Result = IsDungeonTypeEnter( EINDUN_TYPE.EINDUN_TYPE_CHAOS );

		return Result;
	}

	public bool IsEnterNormal()
	{
		return IsDungeonTypeEnter( EINDUN_TYPE.EINDUN_TYPE_NORMAL );
	}
	
	public bool IsEnterElite()
	{
		return IsDungeonTypeEnter( EINDUN_TYPE.EINDUN_TYPE_ELITE );
	}
	
	public bool IsEnterChaos()
	{
		return IsDungeonTypeEnter( EINDUN_TYPE.EINDUN_TYPE_CHAOS );
	}

	/// <summary>
	/// Scans every indun definition of the given type and stops at the first one the hero can
	/// enter.
	/// </summary>
	private bool IsDungeonTypeEnter( EINDUN_TYPE Type )
	{
		Dictionary<ushort, SIndunDEF> IndunDefList = IGlobal.DataMgr.GetIndunDef();
		
		foreach( KeyValuePair<ushort, SIndunDEF> pair in IndunDefList )
		{
			Nullable<SIndunDEF> Def = pair.Value;
			
			if( Def != null )
			{
				if( (ushort)Type == Def.Value.Type )
				{
					if( IsDungeonEnter( Def ) )
						return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Checks run in order and the first failure returns false. The order is: definition, field
	/// definition, hero, minimum level, enter limit, price, then event closure.
	/// </summary>
	private bool IsDungeonEnter( Nullable<SIndunDEF> Def )
	{
		if( Def == null )
			return false;

		Nullable<SFieldDEF> Field = IGlobal.DataMgr.GetFieldDef( Def.Value.Id );
		if( Field == null )
			return false;

		if( Global.HERO == null )
			return false;

		if( Def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev )
			return false;

		// With LevLimit 0 and EnterLimit 3, ViewCheck is set, and a stored count of 3 then rejects
		// entry.
		bool ViewCheck = false;
		if (Def.Value.LevLimit > 0)
		{ 
			if (Def.Value.LevLimit <= Global.HERO.ObjectInfo.m_Lev)
			{
				if(Def.Value.EnterLimit > 0)
				{
					if(Def.Value.EnterLimit > GetEnterCount(Def.Value.Id) )
					{
						ViewCheck = true;
					}
				}
			}
		}
		else
		{
			if(Def.Value.LevLimit <= 0)
			{
				
				if(Def.Value.EnterLimit > 0)
				{ ViewCheck = true; }
			}
		}
		if( ViewCheck )
		{
			if(Def.Value.EnterLimit <= GetEnterCount(Def.Value.Id) )
				return false;
		}



		// A priced dungeon needs a known point definition and enough of that currency; a balance
		// below Price rejects entry.
		if( Def.Value.Price != 0 )
		{
			Nullable<SPointDEF> pointDef = IGlobal.DataMgr.GetPointDef( (EPOINT_TYPE)Def.Value.PriceType );
			if( pointDef == null )
				return false;

			if( Global.HERO.Money.GetCurrency( (EPOINT_TYPE)Def.Value.PriceType ) < Def.Value.Price )
				return false;

		}

		if( IsEventCloseDungeon(Def.Value.Id) )
			return false;

		return true;
	}
	#endregion

	#region dungeon (게임강제 종료시 다시 로그인시 처리하기위한)

	/// <summary>
	/// Destroys whichever mode handlers report themselves active through Global.InDungeonMgr. Then
	/// IndunLogout clears the saved record and returns to the session.
	/// </summary>
	public void EscapeGame()
	{
		if (Global.InDungeonMgr.Arena.IsArena == true)
		{
			Global.InDungeonMgr.Arena.DestroyState();
		}

		if (Global.InDungeonMgr.Pvp.IsPvp == true)
		{
			Global.InDungeonMgr.Pvp.DestroyState();
		}

		if (Global.InDungeonMgr.Battle.IsBattle == true)
		{
			Global.InDungeonMgr.Battle.DestroyState();
		}

		if (Global.InDungeonMgr.GuildWar.IsGuildWar == true)
		{
			Global.InDungeonMgr.GuildWar.DestroyState();
		}

		if (Global.InDungeonMgr.SiegeWar.IsSiegeWar == true)
		{
			Global.InDungeonMgr.SiegeWar.DestroyState();
		}

		Global.InDungeonMgr.IndunLogout();
	}

	#endregion

#region CInDungeonManager. State
    // Dungeon State
    public enum ESTATE : int
	{
		STATE_WAIT = 0,		// 戦闘入場前
		STATE_BEGIN,		// 戦闘入場
		STATE_RUN,			// 戦闘開始前
		STATE_END,			// 戦闘結果
		STATE_DESTROY,		// 戦闘終了
		STATE_PAUSE,
		STATE_CONTINUE,
	};
	#endregion
}
#endregion
