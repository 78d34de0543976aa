/*
 * Shows a paged guild history list. When activated with an empty grid, it shows the waiting window
 * and requests page m_CurrPage. Replies report paging through AddHistoryInfo and rows through
 * AddHistoryList. Scrolling to the bottom requests the next page until a short page marks the end,
 * and Clear resets the grid and paging state.
 */
using UnityEngine;
using PacketDataDef;

public class CGuildHistoryWindow : CWindow
{
	public UIReuseGrid m_Grid;
	public UIScrollBar m_Scroll;

	private int	m_CurrPage;
	private bool m_bLastPage;

	public CGuildHistoryWindow()
	{
	}

	protected override void	InitWindow()	
	{
		m_Grid.InitData(null);
	}

	public override void OnActive( bool bActive )
	{
		if( true == bActive && 0 == m_Grid.MaxCellData )
		{
			Global.WindowMgr.WaitingWindow.Play(true, true);
			Global.NetworkMgr.ReqGuildHistoryList( (ushort)m_CurrPage );
		}
	}

	public void Clear()
	{
		m_Grid.ClearItem();
		m_CurrPage = 0;
		m_bLastPage = false;
	}

	public void AddHistoryInfo(int CurrPage , int PageSize, ushort ListNum)
	{
		// A page with fewer rows than PageSize is the last one; for example, 7 rows of 20 stop
		// further requests, while 20 of 20 let scrolling ask again.
		if (ListNum < PageSize) 
		{
			m_bLastPage = true;
		}

		m_CurrPage = CurrPage;
	}

	public void AddHistoryList( GUILD_HISTORY ListData )
	{
		CGuildHistoryCellData cellData = new CGuildHistoryCellData();

		cellData.m_strDate		= ListData.szDate;
		cellData.m_Type		= ListData.Type;
		cellData.m_CharName		= ListData.szName;
		cellData.m_Value		= ListData.Value;

		m_Grid.AddItem(cellData, false);
	}

	public void ScrollValueChange()
	{
		if( false == IsActive() ) return;

		// The next page is requested only at the very bottom, before the last page and while no
		// request is pending.
		if( 1 <= m_Scroll.value && false == m_bLastPage && false == Global.WindowMgr.WaitingWindow.IsActive() )
		{
			Global.WindowMgr.WaitingWindow.Play(true, true);
			Global.NetworkMgr.ReqGuildHistoryList( (ushort)( m_CurrPage+1 ) );
		}
	}
}
