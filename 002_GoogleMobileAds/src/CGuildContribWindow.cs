/*
 * Shows the guild contribution options that apply to the hero's level in a reusable grid, marking
 * which ones are still available. Activation clears the grid, starts the waiting indicator, and
 * requests the contribution state unless the guild network lock is held. LoadContrib, also reached
 * through UpdateResult, rebuilds the grid from the contribution table. The window is added to the
 * display popups when opened and popped from the display stack on Close.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGuildContribWindow : CWindow
{
	public		UIReuseGrid		m_Grid;

	protected override void	InitWindow()
	{
		m_Grid.InitData(null);
	}

	/// <summary>
	/// Hides the window and returns true to report the back press as handled.
	/// </summary>
	public override bool AndroidBackBtn()
	{
		SetActiveWindow(false);
		return true;
	}

	public override void	OnActive( bool bActive )
	{

		base.OnActive(bActive);

		if (true == bActive)
		{
			Clear();

			// The waiting indicator starts even when the lock blocks the state request.
			Global.WindowMgr.WaitingWindow.Play( true, true, false, null );

			if( Global.NetworkMgr.IsNetLock( ENET_LOCK.GUILD ) == false )
			{		
				Global.NetworkMgr.ReqGuildContribState();
			}

			Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.GuildContribWindow, this );
		}
	}

	public void	Clear( )
	{
		m_Grid.ClearItem( true );
	}

	public void LoadContrib()
	{
		// ClearItem(false) here, unlike Clear's ClearItem(true), before the grid is rebuilt from
		// the table.
		m_Grid.ClearItem( false );

		Dictionary<ushort, SGuildContrib>	tGuildContrib = IGlobal.DataMgr.GetGuildContrib();
		Dictionary<ushort, SGuildContrib>.Enumerator Enumerator = tGuildContrib.GetEnumerator();
		while (Enumerator.MoveNext())
		{
			if (true == IGlobal.DataMgr.IsGuildContribType(Global.HERO.ObjectInfo.m_Lev, Enumerator.Current.Value.ContribType))
			{		
				CGuildContribCellData tGuildContribCellData		= new CGuildContribCellData();
				
				// ContribState is a bit mask. A cell is contributable when none of its type's bits
				// are set; for example, state 0b0101 with type 0b0010 gives true, and type 0b0100
				// gives false.
				tGuildContribCellData.m_bContrib				= ((Global.GuildMgr.ContribInfo.ContribState & Enumerator.Current.Value.ContribType) == 0) ? true : false;
				tGuildContribCellData.m_iContribType			= Enumerator.Current.Value.ContribType;
				tGuildContribCellData.m_ContribData				= Enumerator.Current.Value;
				
				if( null == tGuildContribCellData.m_RewardList )
				{
					tGuildContribCellData.m_RewardList = new List<SGuildContribReward>( );					
				}

				// The cell is new, so its reward list is freshly created here and then filled by
				// ref for the hero's level and the contribution type.
				IGlobal.DataMgr.GetGuildContribRewardList(Global.HERO.ObjectInfo.m_Lev, Enumerator.Current.Value.ContribType, ref tGuildContribCellData.m_RewardList);
				
				m_Grid.AddItem(tGuildContribCellData, false);
			}
		}

		m_Grid.UpdateAllCellData();
	}
	

	public void	UpdateResult()
	{
		LoadContrib();
	}


	public void Close()
	{
		SetActiveWindow(false);

		Global.WindowMgr.PopDisplayStack( false, EWINDOW_ID.GuildContribWindow );
	}
}
