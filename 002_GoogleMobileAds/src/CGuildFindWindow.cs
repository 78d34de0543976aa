/*
 * Shows server guild lists in one grid and the player's pending join request in a second subscript
 * grid. Server replies arrive through AddFindInfo, AddGuildList and AddSubScriptList. Name
 * searches are paged: ScrollValueChange asks for the next page when the scroll bar reaches its
 * end. The guild with a pending request is removed from the main grid and kept in m_HideList.
 * UpdateGuildJoinState either restores it on refusal or hides it for any other wait type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PacketDataDef;

public class CGuildFindWindow : CWindow
{  
	public UILabel						m_GuildNameLabel;
	public UIInput						m_GuildNameInput;
	public UIReuseGrid					m_Grid;
	public UIReuseGrid					m_SubScriptGrid;
	public UIScrollBar					m_Scroll;
	/// <summary>
	/// Page index reported by the last name-search reply. The next scroll request asks for this
	/// value plus one.
	/// </summary>
	private int							m_CurrPage			= 0;
	/// <summary>
	/// Set when a name-search page comes back shorter than the page size, which stops further page
	/// requests.
	/// </summary>
	private bool						m_bLastPage			= false;

	/// <summary>
	/// Idx of the guild with the pending join request, or 0 when no request is pending.
	/// </summary>
	private ulong						m_JoinWaitIdx		= 0;
	/// <summary>
	/// Only EFIND_TYPE_FIND enables paging in AddFindInfo and ScrollValueChange.
	/// </summary>
	private EGUILD_FIND_TYPE			m_eType				= 0;

	/// <summary>
	/// Keyword from the last name-search reply. ScrollValueChange sends nothing while it is empty.
	/// </summary>
	private string						m_SearchKeyword		= string.Empty;


	// 신청완료된 길드의 목록을 숨기고 있는다.
	private	List< GUILDLIST >			m_HideList			= new List<GUILDLIST>( ); 


	protected override void InitWindow()
	{
		m_Grid.InitData(null);
		m_SubScriptGrid.InitData(null);
	}

	public override void OnActive(bool bActive)
	{
		base.OnActive(bActive);

		if (true == bActive)
		{
			// The pending-request info is requested only when the subscript grid holds no real
			// pending entry, for example when it is empty or holds only the placeholder cell.
			bool	lbFind	= false;

			int		Count	= m_SubScriptGrid.MaxCellData;

			for (int i = 0; i < Count; i++)
			{
				CGuildInfoCelldata tCellData = m_SubScriptGrid.GetCellData(i) as CGuildInfoCelldata;
				if (tCellData.m_InfoType == CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT)
				{
					lbFind = true;
				}
			}

			if (false == lbFind)
			{
				m_SubScriptGrid.ClearItem(true);

				Global.NetworkMgr.ReqJoinWaitGuildInfo();
			}

			if (EGUILD_FIND_TYPE.EFIND_TYPE_RECOMMENED == m_eType)
			{
				// The recommended list is fetched on open only when both the grid and the hidden
				// list are empty, so a list already shown or hidden is kept.
				if (0 == m_Grid.MaxCellData && 0 == m_HideList.Count)
				{
					Global.WindowMgr.WaitingWindow.Play(true, true, false, null);				
					// The second argument is the list type: 1 for the recommended list and 2 for
					// name searches, the values AddGuildList distinguishes.
					Global.NetworkMgr.ReqGuildList(0, 1, string.Empty);
				}
			}
		}
	}

	public void Clear()
	{	
		m_GuildNameLabel.text			= string.Empty;
		m_CurrPage						= 0;
		m_bLastPage						= false;
		m_JoinWaitIdx					= 0;
		m_eType							= 0;
		m_SearchKeyword					= string.Empty;

		m_HideList.Clear( );

		m_Grid.ClearItem(true);
		m_SubScriptGrid.ClearItem(true);
	}

	public void OnFindGuild()
	{
		string GuildName				= m_GuildNameLabel.text;
		// Uses the same 2 to 16 length rule and error text 2459 as guild creation. On failure the
		// typed name is left in place.
		if ( string.Empty == GuildName || GuildName.Length < 2 || GuildName.Length > 16)
		{
			Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(System.Math.Abs((short)(-2459))));
			return;
		}

		m_GuildNameLabel.text			= string.Empty;
		m_GuildNameInput.value			= string.Empty;
		m_Grid.ClearItem(true);

		Global.WindowMgr.WaitingWindow.Play(true, true, false, null);				
		m_bLastPage						= false;
		Global.NetworkMgr.ReqGuildList( 0, 2, GuildName );

		// AddFindInfo records paging only while the type is EFIND_TYPE_FIND.
		m_eType							= EGUILD_FIND_TYPE.EFIND_TYPE_FIND;
	}

	public void OnRecommendGuid()
	{
		m_GuildNameLabel.text			= string.Empty;
		m_GuildNameInput.value			= string.Empty;

		Global.WindowMgr.WaitingWindow.Play(true, true, false, null);				
		Global.NetworkMgr.ReqGuildList( 0, 1, string.Empty );

		m_Grid.ClearItem(true);
	}

	public void AddFindInfo( int CurrPage, int PageSize, ushort ListNum, string SearchKeyword )
	{
		if ( m_eType == EGUILD_FIND_TYPE.EFIND_TYPE_FIND )
		{
			// A page shorter than PageSize marks the last page; for example, a page size of 20
			// with 12 results.
			if ( ListNum < PageSize )
			{
				m_bLastPage				= true;
			}

			m_CurrPage					= CurrPage;
			m_SearchKeyword				= SearchKeyword;
		}
	}

	public void AddGuildList(GUILDLIST GuildData, byte Type )
	{	
		// For any type other than 2, paging state is reset, and the guild with the pending request
		// is stored in m_HideList instead of being shown.
		if ( 2 != Type )
		{		
			m_SearchKeyword				= string.Empty;
			m_CurrPage					= 0;
			m_bLastPage					= false;
		
			if ( GuildData.Idx == m_JoinWaitIdx )
			{
				m_HideList.Add( GuildData );

				return;
		}
		}		

		CGuildInfoCelldata tCellData		= new CGuildInfoCelldata();
		tCellData.m_GuildIdx				= GuildData.Idx;
		tCellData.m_GuildRank				= GuildData.Ranking;
		tCellData.m_GuildExp				= GuildData.Exp;
		tCellData.m_GuildMemberCnt			= GuildData.MemberCnt;
		tCellData.m_NeedCharLev				= GuildData.LimitLev;
		tCellData.m_GuildJoinState			= GuildData.JoinState;
		tCellData.m_GuildJoinWait			= GuildData.JoinWait;
		tCellData.m_GuildName				= GuildData.szGuildName;
		tCellData.m_RecruitMsg				= GuildData.szRecruitMsg;

		m_Grid.AddItem( tCellData, false );
	}

	public void AddSubScriptList(GUILDLIST ? GuildData )
	{		
		CGuildInfoCelldata tCellData		= new CGuildInfoCelldata();

		// Null means no request is pending: the grid is emptied, a single placeholder cell is
		// added, and the pending idx is reset to 0.
		if ( false == GuildData.HasValue )
		{
			m_SubScriptGrid.ClearItem(false);
	
			tCellData.m_InfoType			= CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT_NONE;
			
			m_JoinWaitIdx					= 0;
		}
		else
		{			
			CGuildInfoCelldata tBlankCell	= m_SubScriptGrid.GetCellData(0) as CGuildInfoCelldata;
		
			// A real entry replaces the placeholder if one is present. Otherwise it is added
			// alongside the existing cells.
			if( tBlankCell != null && tBlankCell.m_InfoType == CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT_NONE )
			{
				m_SubScriptGrid.ClearItem(false);
			}
		

			tCellData.m_GuildIdx				= GuildData.Value.Idx;
			tCellData.m_InfoType				= CGuildInfoCelldata.ECELLTYPE.ECELLTYPE_SUBSCRIPT;
			tCellData.m_GuildRank				= GuildData.Value.Ranking;
			tCellData.m_GuildExp				= GuildData.Value.Exp;
			tCellData.m_GuildMemberCnt			= GuildData.Value.MemberCnt;
			tCellData.m_NeedCharLev				= GuildData.Value.LimitLev;
			tCellData.m_GuildJoinState			= GuildData.Value.JoinState;
			tCellData.m_GuildJoinWait			= GuildData.Value.JoinWait;
			tCellData.m_GuildName				= GuildData.Value.szGuildName;
			tCellData.m_RecruitMsg				= GuildData.Value.szRecruitMsg;

			m_JoinWaitIdx						= GuildData.Value.Idx;

			// The pending guild is also removed from the main grid, so it is listed only in the
			// subscript grid.
			CheckRandomList(m_JoinWaitIdx);
		}		

		m_SubScriptGrid.AddItem( tCellData, true );
	}

	/// <summary>
	/// Removes only the first cell with a matching idx.
	/// </summary>
	private void CheckRandomList( ulong Idx )
	{
		for( int i = 0; i < m_Grid.MaxCellData; i++ )
		{
			CGuildInfoCelldata tCellData	= m_Grid.GetCellData(i) as CGuildInfoCelldata;

			if( tCellData.m_GuildIdx == Idx )
			{				
				m_Grid.RemoveItem( tCellData, true );
				break;
			}
		}
	}


	/// <summary>
	/// WaitType defaults to 1. REFUSAL restores the guild to the main grid, and any other value
	/// hides it.
	/// </summary>
	public void UpdateGuildJoinState( ulong Idx, byte WaitType = 1 )
	{	
		if( WaitType == ( byte )EGUILD_WAIT_TYPE.REFUSAL )
		{
			OnGuildListbyIdx( Idx );
		}
		else
		{
			// 리스트에 보이는 목록을 숨김 상태로 변경
			HideGuildListbyIdx( Idx );
		}
	}
	
	private void OnGuildListbyIdx( ulong Idx )
	{
		// 숨김 리스트에서 길드 목록을 본다.
		for( int i = 0; i < m_HideList.Count; ++i )
		{
			if( Idx == m_HideList[i].Idx )
			{				
				CGuildInfoCelldata Cell			= new CGuildInfoCelldata();

				Cell.m_GuildIdx					= m_HideList[i].Idx;				
				Cell.m_GuildRank				= m_HideList[i].Ranking;
				Cell.m_GuildExp					= m_HideList[i].Exp;
				Cell.m_GuildMemberCnt			= m_HideList[i].MemberCnt;
				Cell.m_NeedCharLev				= m_HideList[i].LimitLev;
				Cell.m_GuildJoinState			= m_HideList[i].JoinState;
				// The guild is restored with JoinWait 0, whereas HideGuildListbyIdx stores 1.
				Cell.m_GuildJoinWait			= 0;
				Cell.m_GuildName				= m_HideList[i].szGuildName;
				Cell.m_RecruitMsg				= m_HideList[i].szRecruitMsg;

				m_Grid.AddItem( Cell, true );					
				// The loop breaks right after the removal, so the shifting of list indexes does
				// not matter.
				m_HideList.Remove( m_HideList[i] );

				break;
			}
		}

		// If the guild is now back in the main grid, the subscript grid returns to the placeholder
		// and m_JoinWaitIdx returns to 0.
		int Count = m_Grid.MaxCellData;

		for( int i = 0; i < Count; ++i )
		{
			CGuildInfoCelldata Celldata		= m_Grid.GetCellData(i) as CGuildInfoCelldata;

			if( null != Celldata )
			{
				if( Idx == Celldata.m_GuildIdx )
				{	
					AddSubScriptList( null );	

					break;
				}
			}
		}
	}

	private void HideGuildListbyIdx( ulong Idx )
	{
		// 길드 리스트에서 길드를 숨기면서 숨김 목록 리스트에 넣는다.
		for( int i = 0; i < m_Grid.MaxCellData; ++i )
		{
			CGuildInfoCelldata Celldata			= m_Grid.GetCellData(i) as CGuildInfoCelldata;

			if( null != Celldata )
			{
				if( Idx == Celldata.m_GuildIdx )
				{
					GUILDLIST Data;

					Data					= new GUILDLIST();

					Data.Idx				= Celldata.m_GuildIdx;
					Data.Ranking			= Celldata.m_GuildRank;
					Data.Exp				= Celldata.m_GuildExp;
					Data.MemberCnt			= Celldata.m_GuildMemberCnt;
					Data.LimitLev			= Celldata.m_NeedCharLev;
					Data.JoinState			= Celldata.m_GuildJoinState;
					Data.JoinWait			= 1;
					Data.szGuildName		= Celldata.m_GuildName;
					Data.szRecruitMsg		= Celldata.m_RecruitMsg;

					// The cell is removed before AddSubScriptList runs, so its CheckRandomList
					// call finds no matching cell left to remove.
					m_Grid.RemoveItem( Celldata, true );

					AddSubScriptList( Data );

					m_HideList.Add( Data );
					
					break;
				}
			}
		}
	}

	public void ScrollValueChange()
	{		
		if ( m_eType == EGUILD_FIND_TYPE.EFIND_TYPE_FIND )
		{
			// The next page is requested only when the scroll bar is at the end, more pages
			// remain, the waiting indicator is not active, and a keyword is held.
			if ( m_Scroll.value >= 1.0f && false == m_bLastPage )
			{
				if( false == Global.WindowMgr.WaitingWindow.IsActive() )
				{
					if ( false == string.IsNullOrEmpty( m_SearchKeyword ) )
					{
						Global.WindowMgr.WaitingWindow.Play(true, true, false, null);				
						Global.NetworkMgr.ReqGuildList( ( ushort )( m_CurrPage + 1 ), 2, m_SearchKeyword );	
					}
				}
			}
		}	
	}
	
}
