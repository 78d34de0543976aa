/*
 * Moves the player between session servers and in-dungeon servers. It records the target and
 * return endpoints, pauses the hero, and then logs out or reconnects through Global.NetworkMgr.
 * ConnectServer records which of the three moves is under way. The three loading flags, set
 * through their properties, pick the scene to load in LoadScene. EndLoadScene clears those flags
 * and, gated by m_bReq, asks for the server list. CheckChannelList turns the reply into a 1-based
 * channel number shown in the right-top window.
 */
using UnityEngine;

/// <summary>
/// 채널 매니저
/// </summary>
public class CChannelManager
{	
	public   PacketDataDef.SERVER_INFO?	m_CurServerInfo;			// 현재 채널정보
	public   int						m_CurChannelNum;			// 현재 채널 수
	public   bool						m_bCheckChannel;			// 접속채널 변경유무 체크영역
	
	/// <summary>
	/// Gate for ReqServerInfoList: while true, no server list request is sent. EndLoadScene leaves
	/// it true after entering a dungeon and false after returning to a session, and Init also
	/// clears it.
	/// </summary>
	private bool						m_bReq=false;				// 채널이동 요청유무
	/// <summary>
	/// Stays 0 when no hero existed as a move started, unless the reconnect overload of
	/// SessionToInDun was given a value.
	/// </summary>
	private ulong   					m_ChannelMoveHeroIdx = 0;	// 채널이동 히어로 idx

	private ushort						m_InDunToSessionPort;
	private string						m_InDunToSessionIP;
	private ushort						m_SessionToInDunPort;
	private string						m_SessionToInDunIP;
    private ushort                      m_SessionToSessionPort;
    private string                      m_SessionToSessionIP;
	private EFromToServer				m_ConnectServer;
	
	private bool						m_bSessionToInDunLoding;
	private bool						m_bInDunToSessionLoding;
    private bool                        m_bSessionToSessionLoding;

	public ulong ChannelMoveHeroIdx		{ get { return m_ChannelMoveHeroIdx;}}
	public EFromToServer ConnectServer 	{ get { return m_ConnectServer;} set { m_ConnectServer = value;}}
	public bool	SessionToInDunLoding 	{ get { return m_bSessionToInDunLoding;} set { m_bSessionToInDunLoding = value;}}
	public bool	InDunToSessionLoding	{ get { return m_bInDunToSessionLoding;} set { m_bInDunToSessionLoding = value;}}
	public bool	SessionToSessionLoding	{ get { return m_bSessionToSessionLoding;} set { m_bSessionToSessionLoding = value;}}
	
	/// <summary>
	/// Clears the stored endpoints, every loading flag, the request gate and ConnectServer. Unlike
	/// Reset, it also forgets the addresses SessionToInDunReconnect and InDunToSessionReconnect
	/// would use.
	/// </summary>
	public void Init()
	{
		m_InDunToSessionPort			= 0;
		m_InDunToSessionIP				= null;
		m_SessionToInDunPort			= 0;
		m_SessionToInDunIP				= null;
		m_bSessionToInDunLoding			= false;
		m_bInDunToSessionLoding			= false;		
		m_bSessionToSessionLoding		= false;	
		m_bReq							= false;
		m_ConnectServer					= default(EFromToServer);
	}
	
	/// <summary>
	/// Clears only the loading flags and ConnectServer. Stored endpoints and m_bReq are kept, so a
	/// later return reconnect still has its address.
	/// </summary>
	public void Reset()
	{
		m_bSessionToInDunLoding			= false;
		m_bInDunToSessionLoding			= false;
        m_bSessionToSessionLoding       = false;
        m_ConnectServer = default(EFromToServer);
	}
	
	public void SessionToInDun(PacketDataDef.SERVER_INFO ServerInfo)
	{
		m_SessionToInDunPort		= ServerInfo.Port;
		m_SessionToInDunIP			= ServerInfo.szIp;
		// The server currently connected becomes the return address used later by
		// InDunToSessionReconnect.
		m_InDunToSessionPort		= Global.NetworkMgr.Port;
		m_InDunToSessionIP			= Global.NetworkMgr.Ip;
		m_ChannelMoveHeroIdx		= 0;

		// Auto item use, auto hunting and movement are stopped so the hero does not keep acting
		// while the connection is torn down.
		if( Global.HERO != null )
		{
			Global.HERO.AutoManager.StopAutoUseItem();
			Global.HERO.AutoManager.StopAutoHunting();
			Global.HERO.MoveStop();
			m_ChannelMoveHeroIdx	= Global.HERO.ObjectIdentity.m_Idx;
		}
		Global.WindowMgr.WaitingWindow.Play(true,true,true);
		ConnectServer = EFromToServer.SessionToInDun;
		// Unlike the overload below, this path does not call SessionToInDunReconnect itself. It
		// ends with a logout request while ConnectServer marks the move.
		Global.NetworkMgr.ReqLogout();
	}
	
	/// <summary>
	/// Does the same setup as the SERVER_INFO overload but takes the endpoint and hero index from
	/// the caller. It reconnects at once instead of logging out.
	/// </summary>
	public void SessionToInDun(ushort SessionToInDunPort, string SessionToInDunIP, ulong ChannelMoveHeroIdx)
	{
		m_SessionToInDunPort		= SessionToInDunPort;
		m_SessionToInDunIP			= SessionToInDunIP;
		m_InDunToSessionPort		= Global.NetworkMgr.Port;
		m_InDunToSessionIP			= Global.NetworkMgr.Ip;
		m_ChannelMoveHeroIdx		= ChannelMoveHeroIdx;
		
		if( Global.HERO != null )
		{
			Global.HERO.AutoManager.StopAutoUseItem();
			Global.HERO.AutoManager.StopAutoHunting();
			Global.HERO.MoveStop();
		}
		Global.WindowMgr.WaitingWindow.Play(true,true,true);
		ConnectServer = EFromToServer.SessionToInDun;
		SessionToInDunReconnect();
	}
	
	public void InDunToSession()
	{
		// Going back to a session, so the dungeon endpoint is dropped. The session endpoint saved
		// on the way in is kept for InDunToSessionReconnect.
		m_SessionToInDunPort		= 0;
		m_SessionToInDunIP			= null;	
		m_ChannelMoveHeroIdx		= 0;
		
		if( Global.HERO != null )
		{
			Global.HERO.AutoManager.StopAutoUseItem();
			Global.HERO.AutoManager.StopAutoHunting();
			Global.HERO.MoveStop();
			m_ChannelMoveHeroIdx		= Global.HERO.ObjectIdentity.m_Idx;
		}
		
		Global.InputMgr.SetInputStop(false, true);	
		Global.WindowMgr.WaitingWindow.Play(true,true,true);
		ConnectServer 				= EFromToServer.InDunToSession;
		Global.NetworkMgr.ReqLogout();
	}

    /// <summary>
    /// Also stores the target as m_CurServerInfo so CheckChannelList can later find this server's
    /// position. ServerInfo is read through .Value, so it must hold a value.
    /// </summary>
    public void SessionToSession(PacketDataDef.SERVER_INFO? ServerInfo)
    {
        m_SessionToSessionPort      = ServerInfo.Value.Port;
        m_SessionToSessionIP        = ServerInfo.Value.szIp;
        m_CurServerInfo             = ServerInfo;
        m_ChannelMoveHeroIdx        = 0;

        if( Global.HERO != null )
        {
            Global.HERO.AutoManager.StopAutoUseItem();
            Global.HERO.AutoManager.StopAutoHunting();
            Global.HERO.MoveStop();
            m_ChannelMoveHeroIdx    = Global.HERO.ObjectIdentity.m_Idx;
        }

        Global.InputMgr.SetInputStop(false, true);
        Global.WindowMgr.WaitingWindow.Play(true, true, true);
        ConnectServer               = EFromToServer.SessionToSession;
        Global.NetworkMgr.ReqLogout();
    }

	public void SessionToInDunReconnect()
	{
		Global.NetworkMgr.Reconnect(m_SessionToInDunPort, m_SessionToInDunIP);
	}
	
	public void InDunToSessionReconnect()
	{
		Global.NetworkMgr.Reconnect(m_InDunToSessionPort, m_InDunToSessionIP);	
	}

    public void SessionToSessionReconnect()
    {
        Global.NetworkMgr.Reconnect(m_SessionToSessionPort, m_SessionToSessionIP);
    }
	
	/// <summary>
	/// Unlike the other two loaders, this one first sets the hero's field to the dungeon field, so
	/// LoadLevel_Scene loads the dungeon. It needs Global.HERO to be non-null.
	/// </summary>
	private void SessionToInDunLoadScene()
	{
        Global.HERO.ObjectInfo.m_FieldId = Global.InDungeonMgr.InDunFieldId;
		Global.WindowMgr.WaitingWindow.Stop(0.0f);
		Global.WindowMgr.OpenLoadingWindow(true);
		Global.SceneMgr.LoadLevel_Scene(Global.HERO.ObjectInfo.m_FieldId,false);
	}
	
	private void InDunToSessionLoadScene()
	{
		Global.WindowMgr.WaitingWindow.Stop(0.0f);
		Global.WindowMgr.OpenLoadingWindow(true);
		Global.SceneMgr.LoadLevel_Scene(Global.HERO.ObjectInfo.m_FieldId,false);
	}

    private void SessionToSessionLoadScene()
    {
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        Global.WindowMgr.OpenLoadingWindow(true);
        Global.SceneMgr.LoadLevel_Scene(Global.HERO.ObjectInfo.m_FieldId, false);
    }
	
	/// <summary>
	/// Tests the flags of Global.ChannelMgr in a fixed order, dungeon entry first, so only the
	/// first set flag is loaded. Returns false when no move is loading.
	/// </summary>
	public bool LoadScene()
	{
		if( Global.ChannelMgr.SessionToInDunLoding )
		{	
			SessionToInDunLoadScene();		
			return true;
		}
		else if( Global.ChannelMgr.InDunToSessionLoding )
		{
			InDunToSessionLoadScene();	
			return true;
		}	
		else if( Global.ChannelMgr.SessionToSessionLoding )
		{
			SessionToSessionLoadScene();
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Runs after a scene load: each set flag gets its completion step, then ReqServerInfoList
	/// sends only if m_bReq is false. Example: entering a dungeon sets m_bReq true, so no list is
	/// requested. Returning to a session or moving between sessions leaves it false, and the list
	/// is requested.
	/// </summary>
	public void EndLoadScene()
	{
		if( SessionToInDunLoding )
		{
			Global.InDungeonMgr.EndLoadInDun();
			SessionToInDunLoding 		= false;		
			Reset();
			m_bReq 						= true;
			// The channel display is refreshed here directly, because no server list request
			// follows a dungeon entry.
			CRightTopWIndow TopWindow	= Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
			if( TopWindow != null )
			{
				TopWindow.ChannelUpdate();
			}
		}
		
		if( InDunToSessionLoding )
		{
			Global.InDungeonMgr.EndLoadSession();
			InDunToSessionLoding 		= false;
            Reset();
            m_bReq 						= false;
		}
        
        if( SessionToSessionLoding )
        {
            SessionToSessionLoding 		= false;
            Init();
        }
		ReqServerInfoList();	
	}



	public void AnsLoginSession()
	{
        Global.GameMgr.ClearHeroModel("Channel AnsLoginSession");
		Global.NetworkMgr.ReqCharacterList(0);
	}

	private void ReqServerInfoList()
	{	
		if( m_bReq == false )
		{
			m_CurChannelNum		= 0;
			Global.NetworkMgr.ReqServerInfoList();
			m_bCheckChannel		= true;
			m_bReq				= true;
		}
	}

	/// <summary>
	/// Sorts the list ascending by Idx and records the 1-based position of the current server.
	/// Example: Idx values 5, 2, 9 with current server 9 sort to 2, 5, 9, giving channel 3. If Info
	/// is null or the server is not found, m_CurChannelNum keeps its earlier value.
	/// ReqServerInfoList set that value to 0 when it sent the request.
	/// </summary>
	public void CheckChannelList(PacketDataDef.SERVER_INFO[] Info)
	{
		if( Info != null )
		{
			System.Array.Sort(Info,CompareChannelList);
			for( int i = 0; i < Info.Length; i++ )
			{
				if( Global.ChannelMgr.m_CurServerInfo.Value.Idx == Info[i].Idx )						
				{
					m_CurChannelNum	= i+1;
					break;
				}
			}
		}
		// Cleared even when Info is null, so the reply is treated as received either way.
		m_bCheckChannel = false;
		CRightTopWIndow TopWindow = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
		if( TopWindow != null )
		{
			TopWindow.ChannelUpdate();
		}
	}

	/// <summary>
	/// Orders by Idx ascending for Array.Sort; equal Idx values compare as 0.
	/// </summary>
	public int CompareChannelList(PacketDataDef.SERVER_INFO	Info1, PacketDataDef.SERVER_INFO Info2)
	{
		if( Info1.Idx	> Info2.Idx )
		{
			return 1;
		}
		else if( Info1.Idx	== Info2.Idx )
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}
	
	public void BackToLogin()
	{
		Global.GameMgr.BackToLogin(true);
	}
}
