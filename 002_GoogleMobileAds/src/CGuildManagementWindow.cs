/*
 * Manages a guild's recruiting settings and its list of pending join requests. Activation resets
 * state through Clear, requests the recruit info and the first page of waiting requests, and loads
 * permission and creation data that set the level range and whether editing is allowed. Server
 * replies come back through RecruitInfo, RecruiStatetInfo, SetRecruit, AddRequestUserInfo and
 * AddRequestList, and rows are removed by character index. The edit panel opened by EditBtn has
 * join-type toggles and a level counter bounded by m_RecruitLevMin and m_RecruitLevMax, and
 * AcceptOk sends both; IsOpenPopup ties that panel to the window manager's display stack.
 */
using System;
using UnityEngine;
using PacketDataDef;

public class CGuildManagementWindow : CWindow
{
	public UILabel m_RecruitLabel;
	public UILabel m_RequestCntLabel;
	public UILabel m_JoinTypeLabel;
	public UILabel m_LimitLevLabel;
	public UILabel m_ScrollInterfaceLabel;
	public UIReuseGrid m_Grid;
	public UIScrollBar m_Scroll;
	public UIInput m_GuildRecruitInput;
	public CButtonControl m_EditBtn;

	public GameObject m_EditObj;
	public UILabel m_EditLevLabel;
	public UIToggle[] m_AcceptToggle;

	/// <summary>
	/// Level chosen in the edit panel and sent by AcceptOk; the up and down buttons keep it between
	/// m_RecruitLevMin and m_RecruitLevMax.
	/// </summary>
	private ushort m_RecruitLev = 0;		//가입레벨 가변.
	private ushort m_RecruitLevMin = 0;
	private ushort m_RecruitLevMax = 0;

	private int	m_CurrPage;
	private bool m_bLastPage;

	SGuildPermit? m_PermitData;
	SCreateGuildDEF? m_CreateData;
	/// <summary>
	/// Character index stored by SetRemoveRequestList and read by the parameterless
	/// RemoveRequestList; 0 means nothing is pending.
	/// </summary>
	private ulong m_RemoveCharIdx;
	/// <summary>
	/// Join state last received from the server; EditBtn uses it as the index of the toggle to
	/// switch on.
	/// </summary>
	private byte m_JoinState;
	/// <summary>
	/// True only while the panel added by EditBtn is on the display stack, so ClosePopup pops it at
	/// most once.
	/// </summary>
	private bool IsOpenPopup = false;

	public CGuildManagementWindow()
	{
	}

	protected override void		InitWindow()
	{
		m_Grid.InitData(null);
	}

	/// <summary>
	/// Hides the edit panel and returns true; IsOpenPopup is left unchanged here.
	/// </summary>
	public override bool AndroidBackBtn()
	{
		m_EditObj.SetActive( false );
		return true;
	}

	public override void	SetActiveWindow( bool bActive )
	{
		base.SetActiveWindow( bActive );

		// Deactivating the window also pops the popup that EditBtn pushed, if it is still open.
		if( bActive == false )
		{
			ClosePopup();
		}
	}

	private void ClosePopup()
	{
		if( IsOpenPopup == true )
		{
			IsOpenPopup = false;
			Global.WindowMgr.PopDisplayStack(false);
		}
	}

	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );

		if( bActive )
		{
			Clear();

			Global.NetworkMgr.ReqGuildRecruitInfo();

			m_PermitData = IGlobal.DataMgr.GetGuildPermit( Global.GuildMgr.MyPosition );
			m_CreateData = IGlobal.DataMgr.GetCreateGuild( 0x1 );

			// The recruit level starts no lower than the creation data's LimitLev.
			if( m_RecruitLev < m_CreateData.Value.LimitLev )
				m_RecruitLev = m_CreateData.Value.LimitLev;

			// Only a position whose permit has Recruit equal to 1 sees the message input and can
			// use the edit button; with no permit data, both keep their previous state.
			if( m_PermitData != null )
			{
				if( m_PermitData.Value.Recruit == 1 )
				{
					m_GuildRecruitInput.gameObject.SetActive(true);
					m_EditBtn.m_Button.isEnabled = true;
				}
				else
				{
					m_GuildRecruitInput.gameObject.SetActive(false);
					m_EditBtn.m_Button.isEnabled = false;
				}
			}

			// The empty-list label stays visible until AddRequestList adds a row.
			m_ScrollInterfaceLabel.gameObject.SetActive(true);

			Global.WindowMgr.WaitingWindow.Play(true, true);

			//가입 대기 요청.
			Global.NetworkMgr.ReqGuildWaitList( 0 );
		}
	}

	public void Clear()
	{
		m_CurrPage = 0;
		m_RecruitLev =0;
		m_JoinState =0;

		// The level range comes from creation data 1: the minimum is its LimitLev and the maximum
		// is fixed at 99. If that data is missing, the previous bounds remain.
		SCreateGuildDEF? GuildCreateData = IGlobal.DataMgr.GetCreateGuild(1);
		if( GuildCreateData != null )
		{
			m_RecruitLevMin = GuildCreateData.Value.LimitLev; 
			m_RecruitLev = m_RecruitLevMin; 
			m_RecruitLevMax = 99; 
		}

		m_bLastPage = false;
		m_EditObj.SetActive(false);
		m_Grid.ClearItem();
	}


	public void ClearWaitList()
	{
		m_CurrPage = 0;
		m_bLastPage = false;
		m_Grid.ClearItem();
	}


	/// <summary>
	/// Fills the labels from a full recruit-info reply. The level text is formatted first and then
	/// replaced by "-" for the not-accepting and automatic states, so a level is shown only for the
	/// permission state.
	/// </summary>
	public void RecruitInfo( GUILD_RECRUITINFO	GuildRecruitInfo)
	{
		m_RecruitLabel.text = GuildRecruitInfo.RecruitMsg;
		m_GuildRecruitInput.value = GuildRecruitInfo.RecruitMsg;

		m_LimitLevLabel.text = String.Format( IGlobal.DataMgr.GetInterFaceText( (int)EINTERFACE_TEXT_ID.GUILD_RECRUIT_MENU_LIMIT_LEV_TEXT ), GuildRecruitInfo.LimitLev );

		m_JoinState = GuildRecruitInfo.JoinState;

		switch( (EGUILD_JOIN_STATE)GuildRecruitInfo.JoinState )
		{
		case EGUILD_JOIN_STATE.JOIN_STATE_NOT:
			m_JoinTypeLabel.text = IGlobal.DataMgr.GetInterFaceText( (int)EINTERFACE_TEXT_ID.GUILD_RECRUIT_ACCEPT_NOT );
			m_LimitLevLabel.text = string.Format( "-" );
			break;
		case EGUILD_JOIN_STATE.JOIN_STATE_PERMISSION:
			m_JoinTypeLabel.text = IGlobal.DataMgr.GetInterFaceText( (int)EINTERFACE_TEXT_ID.GUILD_RECRUIT_ACCEPT_WAIT );
			break;
		case EGUILD_JOIN_STATE.JOIN_STATE_AUTO:
			m_JoinTypeLabel.text = IGlobal.DataMgr.GetInterFaceText( (int)EINTERFACE_TEXT_ID.GUILD_RECRUIT_ACCEPT_AUTO_TEXT );
			m_LimitLevLabel.text = string.Format( "-" );
			break;
		// An unknown state logs an error; m_JoinState still keeps the raw value assigned above.
		default:
			Debug.LogError("Out of Range");
			return;
		}
	}

	/// <summary>
	/// Applies the same label logic as RecruitInfo for a reply that carries only the join state and
	/// needed level, leaving the message untouched.
	/// </summary>
	public void RecruiStatetInfo( byte JoinState, ushort NeedLev)
	{

		m_JoinState = JoinState;

		m_LimitLevLabel.text = String.Format( IGlobal.DataMgr.GetInterFaceText( (int)EINTERFACE_TEXT_ID.GUILD_RECRUIT_MENU_LIMIT_LEV_TEXT ), NeedLev );

		switch( (EGUILD_JOIN_STATE)JoinState )
		{
		case EGUILD_JOIN_STATE.JOIN_STATE_NOT:
			m_JoinTypeLabel.text = IGlobal.DataMgr.GetInterFaceText( (int)EINTERFACE_TEXT_ID.GUILD_RECRUIT_ACCEPT_NOT );
			m_LimitLevLabel.text = string.Format( "-" );
			break;
		case EGUILD_JOIN_STATE.JOIN_STATE_PERMISSION:
			m_JoinTypeLabel.text = IGlobal.DataMgr.GetInterFaceText( (int)EINTERFACE_TEXT_ID.GUILD_RECRUIT_ACCEPT_WAIT );
			break;
		case EGUILD_JOIN_STATE.JOIN_STATE_AUTO:
			m_JoinTypeLabel.text = IGlobal.DataMgr.GetInterFaceText( (int)EINTERFACE_TEXT_ID.GUILD_RECRUIT_ACCEPT_AUTO_TEXT );
			m_LimitLevLabel.text = string.Format( "-" );
			break;
		default:
			Debug.LogError("Out of Range");
			return;
		}
	}

	public void SetRecruit(string szRecruit)
	{
		m_RecruitLabel.text = szRecruit;
		m_GuildRecruitInput.value = szRecruit;
	}


	/// <summary>
	/// Called with each page of join requests. A page with fewer rows than PageSize is the last;
	/// for example, 7 rows of 20 stops paging, while 20 of 20 lets scrolling ask for the next page.
	/// </summary>
	public void AddRequestUserInfo(int CurrPage , int PageSize, ushort ListNum)
	{
		if (ListNum < PageSize) 
		{
			m_bLastPage = true;
		}

		m_CurrPage = CurrPage;
	}

	public void AddRequestList( GUILD_WAIT ListData )
	{
		CGuildJounRequestCellData cellData = new CGuildJounRequestCellData();

		cellData.m_CharacterIdx	= ListData.CharacterIdx;
		cellData.m_CharName = ListData.szName;
		cellData.m_Lev = ListData.Lev;
		cellData.m_Class = ListData.Class;
		cellData.m_GearScore = ListData.GearScore;
		cellData.m_Race = ListData.Race;
		cellData.m_Gender = ListData.Gender;
		// Each row holds a reference to this window.
		cellData.m_Win = this;


		m_Grid.AddItem(cellData);

		m_ScrollInterfaceLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Remembers which request to drop; the parameterless RemoveRequestList removes it later.
	/// </summary>
	public void SetRemoveRequestList(ulong CharIdx)
	{
		m_RemoveCharIdx = CharIdx;
	}

	public void RemoveRequestList()
	{
		// Removes only the first row whose character index matches.
		for (int i = 0; i < m_Grid.MaxCellData; ++i)
		{
			CGuildJounRequestCellData cellData = m_Grid.GetCellData((int)i) as CGuildJounRequestCellData;
			if (cellData.m_CharacterIdx == m_RemoveCharIdx)
			{
				m_Grid.RemoveItem(cellData );
				break;
			}
		}

		// Clears the pending index after the lookup, whether or not a row matched.
		m_RemoveCharIdx = 0 ;

		if (0 == m_Grid.MaxCellData)
		{
			m_ScrollInterfaceLabel.gameObject.SetActive(true);
		}
		else
		{
			m_ScrollInterfaceLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Removes the given character's row without a per-item refresh and redraws all cells once
	/// afterward. A pending index equal to it is dropped, so a later parameterless call does not
	/// look for it again.
	/// </summary>
	public void RemoveRequestList(ulong RemoveCharIdx)
	{
		for (int i = 0; i < m_Grid.MaxCellData; ++i)
		{
			CGuildJounRequestCellData cellData = m_Grid.GetCellData((int)i) as CGuildJounRequestCellData;

			if (cellData.m_CharacterIdx == RemoveCharIdx)
			{
				m_Grid.RemoveItem(cellData, false );
				break;
			}
		}

		m_Grid.UpdateAllCellData();

		if (0 == m_Grid.MaxCellData)
		{
			m_ScrollInterfaceLabel.gameObject.SetActive(true);
		}
		else
		{
			m_ScrollInterfaceLabel.gameObject.SetActive(false);
		}

		if (m_RemoveCharIdx == RemoveCharIdx ) 
		{
			m_RemoveCharIdx = 0;
		}
	}


	public void ScrollValueChange()
	{
		if( false == IsActive() ) return;
		
		// The next page is requested only when the list is scrolled fully to the bottom, the last
		// page has not arrived, and no waiting window is active; this stops repeated requests
		// while one is pending.
		if( 1 <= m_Scroll.value && false == m_bLastPage && false == Global.WindowMgr.WaitingWindow.IsActive() )
		{
			Global.WindowMgr.WaitingWindow.Play(true, true);
			Global.NetworkMgr.ReqGuildWaitList( (ushort)( m_CurrPage+1 ) );
		}
	}

	public void ChangeGuildRecruitSubmit()
	{
		// Sends the input text as the new recruit message under a one-second waiting window, then
		// empties the input.
		Global.WindowMgr.WaitingWindow.PlayWaitTime(null, EMSG_BOX_STYLE.EMSG_BOX_NOENTER, 1f);

		Global.NetworkMgr.ReqSetGuildRecruitMsg(m_GuildRecruitInput.value );
		m_GuildRecruitInput.value = string.Empty;
	}

	public void EditBtn()
	{
		IsOpenPopup = true;
		Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.WID_GUILD_RECRUIT, this );
		m_EditObj.SetActive(true);

		// The label first shows the minimum level; if the guild manager holds recruit info, its
		// LimitLev replaces both the label and m_RecruitLev.
		m_EditLevLabel.text = String.Format("{0}", m_RecruitLevMin);

		// Switches on only the toggle whose index equals m_JoinState; for example, state 2 turns
		// on the third toggle.
		for (int i = 0; i < m_AcceptToggle.Length; ++i)
		{
			if( i == m_JoinState )
			{
				m_AcceptToggle[i].value = true;
			}
			else
			{
				m_AcceptToggle[i].value = false;
			}
		}

		if(Global.GuildMgr.RecruitInfo != null )
		{
			m_EditLevLabel.text = String.Format("{0}", Global.GuildMgr.RecruitInfo.Value.LimitLev);
			m_RecruitLev = Global.GuildMgr.RecruitInfo.Value.LimitLev;
		}
	}

	public void AcceptOk()
	{
		byte Type =0;

		// Type becomes the index of the last toggle that is on; for example, off, on, off gives 1.
		// With none on, it stays 0.
		for (byte i = 0; i < m_AcceptToggle.Length; ++i)
		{
			if( m_AcceptToggle[i].value == true )
				Type = i;
		}

		Global.WindowMgr.WaitingWindow.PlayWaitTime(null, EMSG_BOX_STYLE.EMSG_BOX_NOENTER, 1f);

		Global.NetworkMgr.ReqSetGuildRecruit( Type, m_RecruitLev );
	}

	public void AcceptCancel()
	{
		m_EditObj.SetActive(false);
		ClosePopup();
	}

	/// <summary>
	/// Lowers the level by one, down to m_RecruitLevMin; for example, with a minimum of 10, level
	/// 11 becomes 10 and 10 stays 10. When m_CreateData is null the value is unchanged, but the
	/// label is still refreshed.
	/// </summary>
	public void AcceptLevelDown()
	{
		SCreateGuildDEF? GuildCreateData = m_CreateData;

		if( GuildCreateData != null )
		{
			if( m_RecruitLevMin < m_RecruitLev ) m_RecruitLev = (ushort)(m_RecruitLev - 1);
			else m_RecruitLev = (ushort)m_RecruitLevMin;
		}

		m_EditLevLabel.text = String.Format("{0}", m_RecruitLev);
	}

	/// <summary>
	/// Raises the level by one, up to m_RecruitLevMax (99 after Clear); for example, 98 becomes 99
	/// and 99 stays 99.
	/// </summary>
	public void AcceptLevelUp()
	{
		if( m_RecruitLevMax > m_RecruitLev ) m_RecruitLev = (ushort)(m_RecruitLev + 1);
		else m_RecruitLev = (ushort)m_RecruitLevMax;

		m_EditLevLabel.text = String.Format("{0}", m_RecruitLev);
	}

}
