/*
 * Shows guild rankings and a guild name search. On activation, it clears both grids and lists,
 * picks which panel to show from whether GuildMgr.GuildId is 0, and either requests the first
 * ranking page or redraws the kept m_RankList. Ranking replies arrive as AddRankInfo for paging
 * and as AddRankList rows buffered in m_NewRankList, which UpdateAddRankList moves into a grid and
 * into m_RankList; search replies go straight to m_FindGrid through AddFindList. m_eWinType
 * decides which paths and scroll handlers respond, and in search mode ranking updates and
 * scrolling are ignored until OnRankGuild switches back.
 */
using UnityEngine;
using System.Collections.Generic;
using PacketDataDef;

public class CGuildRankWindow : CWindow
{
	public GameObject m_NoneGuildFindRank;
	public GameObject m_GuildFindRank;
	public UIReuseGrid m_Grid;
	public UIReuseGrid m_FindGrid;
	public UIScrollBar m_Scroll;
	public UIScrollBar m_FindScroll;
	public UILabel	m_GuildNameLabel;
	public UIInput m_GuildNameInput;

	private int	m_CurrPage = 0;
	private bool m_bLastPage = false;

	/// <summary>
	/// Current mode, set by SetUI, OnFindGuild and OnRankGuild.
	/// </summary>
	EGUILD_RANKWIN_TYPE m_eWinType = EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_GUILD_RANK;

	/// <summary>
	/// m_RankList holds every ranking row already shown; m_NewRankList buffers the rows of the
	/// latest reply until UpdateAddRankList moves them.
	/// </summary>
	private List<CGuildInfoCelldata> m_RankList = new List<CGuildInfoCelldata>();
	private List<CGuildInfoCelldata> m_NewRankList = new List<CGuildInfoCelldata>();

	public CGuildRankWindow()
	{
	}

	protected override void	InitWindow()	
	{
		m_Grid.InitData(null);
		m_FindGrid.InitData(null);
	}

	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );

		if( bActive )
		{
			Clear();
			SetUI();
		}
	}

	public void Clear()
	{
		m_RankList.Clear();
		m_NewRankList.Clear();

		m_Grid.ClearItem();
		m_FindGrid.ClearItem();

		m_bLastPage = false;
		m_CurrPage =0;
	}

	private void SetUI()
	{
		//길드 정보가 있나 없나로 체크
		bool IsGuild = ( 0 == Global.GuildMgr.GuildId )? true : false;

		// IsGuild is true when GuildId is 0; in that case the no-guild panel is shown and the mode
		// becomes NONEGUILD_RANK, otherwise GUILD_RANK.
		m_NoneGuildFindRank.SetActive(IsGuild);
		m_GuildFindRank.SetActive(!IsGuild);

		m_eWinType = ( IsGuild )? EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_NONEGUILD_RANK : EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_GUILD_RANK;

		// A request goes out only from a fresh state: page 0, not the last page, and an empty
		// list. After Clear in OnActive this always holds, so the else branch serves later calls
		// such as OnRankGuild.
		if( false == m_bLastPage && 0 == m_CurrPage &&  0 == m_RankList.Count )
		{
			Global.WindowMgr.WaitingWindow.Play(true, true);
			Global.NetworkMgr.ReqGuildList( (ushort)m_CurrPage, 0, string.Empty ); //0이면 리스트 정보 서버는 요청 받을떈 그냥 둘다 리스트 요청.
		}
		else
		{
			//List 있을 경우 바로 출력.
			UpdateRankList();
		}
	}

	/// <summary>
	/// Rebuilds from m_RankList, into m_Grid when GuildId is 0 and otherwise appended into
	/// m_FindGrid; in search mode nothing changes.
	/// </summary>
	public void UpdateRankList()
	{
		if( EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND == m_eWinType )
			return;

		m_Grid.ClearItem(false);

		if( 0 == Global.GuildMgr.GuildId )
		{
			for( int i = 0 ; i < m_RankList.Count ; ++i )
			{
				m_Grid.AddItem(m_RankList[i], false);
			}

			m_Grid.UpdateAllCellData();
		}
		else
		{
			for( int i = 0 ; i < m_RankList.Count ; ++i )
			{
				m_FindGrid.AddItem(m_RankList[i], false);
			}

			m_FindGrid.UpdateAllCellData();
		}

	}

	/// <summary>
	/// Moves the buffered rows of the latest reply into the same grid UpdateRankList would use and
	/// into m_RankList, redraws once, then empties the buffer. In search mode the buffer is kept as
	/// is.
	/// </summary>
	public void UpdateAddRankList()
	{
		if( EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND == m_eWinType )
			return;

		if( 0 == Global.GuildMgr.GuildId )
		{
			for( int i = 0 ; i < m_NewRankList.Count ; ++i )
			{
				m_Grid.AddItem(m_NewRankList[i], false);
				m_RankList.Add(m_NewRankList[i]);
			}

			m_Grid.UpdateAllCellData();
		}
		else
		{
			for( int i = 0 ; i < m_NewRankList.Count ; ++i )
			{
				m_FindGrid.AddItem(m_NewRankList[i], false);
				m_RankList.Add(m_NewRankList[i]);
			}

			m_FindGrid.UpdateAllCellData();
		}

		m_NewRankList.Clear();

	}

	/// <summary>
	/// A page with fewer rows than PageSize is the last, for example 7 of 20. m_CurrPage becomes
	/// the reply's page, so scrolling asks for the one after it.
	/// </summary>
	public void AddRankInfo(int CurrPage , int PageSize, ushort ListNum)
	{
		if (ListNum < PageSize) 
		{
			m_bLastPage = true;
		}

		m_CurrPage = CurrPage;
	}

	public void AddRankList( GUILDLIST ListData )
	{	
		CGuildInfoCelldata cellData = new CGuildInfoCelldata();
		
		cellData.m_GuildIdx = ListData.Idx;
		cellData.m_GuildRank = ListData.Ranking;
		cellData.m_GuildExp = ListData.Exp;
		cellData.m_GuildMemberCnt = ListData.MemberCnt;
		cellData.m_NeedCharLev = ListData.LimitLev;
		cellData.m_GuildJoinState = ListData.JoinState;
		cellData.m_GuildJoinWait = ListData.JoinWait;
		cellData.m_GuildName = ListData.szGuildName;
		cellData.m_RecruitMsg = ListData.szRecruitMsg;

		m_NewRankList.Add(cellData);
	}

	public void AddFindList( GUILDLIST ListData )
	{
		if( EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND != m_eWinType )
			return;

		// The grid was emptied when the search was sent (OnFindGuild), so each entry of the reply
		// is added beside the ones before it.
		CGuildInfoCelldata cellData = new CGuildInfoCelldata();
		
		cellData.m_GuildIdx = ListData.Idx;
		cellData.m_GuildRank = ListData.Ranking;
		cellData.m_GuildExp = ListData.Exp;
		cellData.m_GuildMemberCnt = ListData.MemberCnt;
		cellData.m_NeedCharLev = ListData.LimitLev;
		cellData.m_GuildJoinState = ListData.JoinState;
		cellData.m_GuildJoinWait = ListData.JoinWait;
		cellData.m_GuildName = ListData.szGuildName;
		cellData.m_RecruitMsg = ListData.szRecruitMsg;

		m_FindGrid.AddItem(cellData, true);
	}

	public void ScrollValueChange()
	{
		if( false == IsActive() )
			return;

		// Only the NONEGUILD_RANK mode pages m_Grid through this handler.
		if( EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND == m_eWinType ) return;
		if( EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_GUILD_RANK == m_eWinType ) return;

		if( 1 <= m_Scroll.value && false == m_bLastPage && false == Global.WindowMgr.WaitingWindow.IsActive() )
		{
			Global.WindowMgr.WaitingWindow.Play(true, true);
			Global.NetworkMgr.ReqGuildList( (ushort)(m_CurrPage+1), 0, string.Empty );
		}
	}

	public void ScrollFindValueChange()
	{
		if( false == IsActive() )return;
		// Only the GUILD_RANK mode pages through the find-scroll handler, since with a guild the
		// ranking rows are placed in m_FindGrid.
		if( EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND == m_eWinType ) return;
		if( EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_NONEGUILD_RANK == m_eWinType ) return;

		if( 1 <= m_FindScroll.value && false == m_bLastPage && false == Global.WindowMgr.WaitingWindow.IsActive() )
		{
			Global.WindowMgr.WaitingWindow.Play(true, true);
			Global.NetworkMgr.ReqGuildList( (ushort)(m_CurrPage+1), 0, string.Empty );
		}
	}

	/// <summary>
	/// Sets the join-wait value of every m_Grid row with guild index Idx, then redraws. m_FindGrid
	/// is not touched, and a grid without cell data returns early.
	/// </summary>
	public void UpdateGuildJoinState(ulong Idx, byte WaitType = (byte)EGUILD_JOINWAIT_TYPE.SET )
	{
		if( null == m_Grid.CellListData ) return;

		for (int i = 0; i < m_Grid.MaxCellData; ++i)
		{
			CGuildInfoCelldata cellData = m_Grid.GetCellData((int)i) as CGuildInfoCelldata;

			if (cellData.m_GuildIdx == Idx)
			{
				cellData.m_GuildJoinWait = WaitType;
			}
		}

		m_Grid.UpdateAllCellData();
	}

	public void OnFindGuild()
	{
		string NameLabel = m_GuildNameLabel.text;

		// Names shorter than 2 or longer than 16 characters show the name-size error and send
		// nothing; for example, a one-letter name is rejected.
		if( string.Empty == NameLabel || 2 > NameLabel.Length || 16 < NameLabel.Length  )
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((System.Int16)EERROR_CODE.INVALID_GUILD_NAME_SIZE)));
			return;
		}

		// The typed name is already held in NameLabel before the label and input are emptied.
		m_GuildNameLabel.text = string.Empty;
		m_GuildNameInput.value = string.Empty;

		m_FindGrid.ClearItem(true);

		Global.WindowMgr.WaitingWindow.Play(true, true);
		Global.NetworkMgr.ReqGuildList( 0, (byte)EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_KEYWORD, NameLabel );

		// Switching to search mode makes ranking updates and both scroll handlers ignore further
		// pages.
		m_eWinType = EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_GUILD_FIND;
	}

	/// <summary>
	/// Leaves search mode and empties the search results; SetUI then resets the mode from GuildId
	/// and either redraws or requests the ranking.
	/// </summary>
	public void OnRankGuild()
	{
		m_eWinType = EGUILD_RANKWIN_TYPE.ERANKWIN_TYPE_GUILD_RANK;

		m_GuildNameLabel.text = string.Empty;
		m_GuildNameInput.value = string.Empty;

		m_FindGrid.ClearItem(true);

		SetUI();
	}
}
