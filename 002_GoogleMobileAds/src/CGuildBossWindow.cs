/*
 * Lists guild bosses in a reusable grid and lets the player pick one and summon it after a
 * confirmation box. Activating the window closes any boss ranking window, resets the selection,
 * builds or refreshes the grid, and requests the boss list from the server.
 * UpdateGuildBoss(ushort) flags boss cells, and UpdateGuildBoss() redraws them. isOpenPopup
 * records whether this window was pushed onto the window manager's display stack, so closing the
 * window and confirming a summon each pop the stack only while it is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGuildBossWindow : CWindow
{
	/// <summary>
	/// Highlight sprite of the selected cell. OnSelectBoss turns off the previous one before
	/// showing a new one.
	/// </summary>
	private UISprite							m_SelectImage		= null;
	private SGuildBoss?							m_GuildBossData		= null;
	/// <summary>
	/// Received flag of the selected boss. It decides which confirmation text Summon shows.
	/// </summary>
	private bool								m_bBossRecvState	= false;
	/// <summary>
	/// Set when this window is added to the display stack and cleared when it is popped, so each
	/// push is matched by at most one pop.
	/// </summary>
	private bool								isOpenPopup			= false;

	public UIReuseGrid							m_Grid;

	protected override void	InitWindow()
	{
		m_Grid.InitData(null);
	}

	public override void	OnActive( bool bActive )
	{
		base.OnActive(bActive);

		if (true == bActive)
		{
			CBossRankingWindow tBossWindow = Global.WindowMgr.GetActiveWindow<CBossRankingWindow>(EWINDOW_ID.BossRankingWindow);
			if (null != tBossWindow)
			{
				tBossWindow.SetActiveWindow(false);
			}
			
			// The ranking window is first deactivated and then destroyed.
			Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.BossRankingWindow);

			Clear();
			LoadData();

			Global.NetworkMgr.ReqGuildBossList();

			//튜토리얼 처리
			if (Global.GameMgr.m_GuideData != null)
			{
				Global.WindowMgr.HideWindow(EWINDOW_ID.NoticeWindow);
			}

			// This guard keeps repeated activations from pushing the window onto the display stack
			// twice.
			if (!isOpenPopup)
			{
				isOpenPopup = true;
				Global.WindowMgr.AddDisplayWindow(EWINDOW_ID.GuildBossWindow, null);
			}
		}
		else
		{
			// On deactivation, the notice window hidden during the guide is shown again.
			if (Global.GameMgr.m_GuideData != null)
			{
				Global.WindowMgr.ActiveWindow(EWINDOW_ID.NoticeWindow, true);
			}
		}
	}

	public void	Clear( )
	{
		if (null != m_SelectImage) m_SelectImage.gameObject.SetActive(false);
		m_GuildBossData = null;
		m_bBossRecvState = false;
	}

	/// <summary>
	/// Does nothing until a boss has been selected through OnSelectBoss. A received boss gets a
	/// plain yes/no prompt. Otherwise the prompt shows the point balance, point name and monster
	/// name, and it is skipped entirely if either definition is missing.
	/// </summary>
	public void Summon()
	{
		if (false == m_GuildBossData.HasValue) return;

		if (true == m_bBossRecvState)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(4070), EMSG_BOX_STYLE.YESNO, this, delegate(bool bResult)
			{
				if (true == bResult)
				{
					if (isOpenPopup)
					{
						isOpenPopup = false;
						Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.GuildBossWindow);
					}
					// The callback reads m_GuildBossData when the player answers rather than when
					// the box opens, so the boss selected at that moment is the one recalled.
					Global.NetworkMgr.ReqRecallGuildBoss(m_GuildBossData.Value.MonsterId);
				}
			});
		}
		else
		{
			SPointDEF? tPointDef = IGlobal.DataMgr.GetPointDef( (EPOINT_TYPE)m_GuildBossData.Value.PointType);
			SMonsterDEF? tMonsterDef = IGlobal.DataMgr.GetMonsterDef(m_GuildBossData.Value.MonsterId);

			if (true == tPointDef.HasValue && true == tMonsterDef.HasValue)
			{
				Global.WindowMgr.CreateMsgBox(
					string.Format(IGlobal.DataMgr.GetInterFaceText(4071), 
					m_GuildBossData.Value.PointBalance,
					IGlobal.DataMgr.GetGameText(tPointDef.Value.NameId), 
					IGlobal.DataMgr.GetNameText(tMonsterDef.Value.NameId)
					), EMSG_BOX_STYLE.YESNO, this, delegate(bool bResult)
				{
					if (true == bResult)
					{
						if (isOpenPopup)
						{
							isOpenPopup = false;							
							Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.GuildBossWindow);
						}
						Global.NetworkMgr.ReqRecallGuildBoss(m_GuildBossData.Value.MonsterId);
					}
				});
			}
		}
	}

	public void Close()
	{
		SetActiveWindow(false);

		if (isOpenPopup)
		{
			isOpenPopup = false;
			Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.GuildBossWindow);
		}
	}

	/// <summary>
	/// SelectSprite must not be null, because it is activated immediately after being stored.
	/// </summary>
	public void OnSelectBoss(SGuildBoss? BossData, UISprite SelectSprite, bool bRecv)
	{
		m_GuildBossData = BossData;
		m_bBossRecvState = bRecv;

		if (null != m_SelectImage) m_SelectImage.gameObject.SetActive(false);
		m_SelectImage = SelectSprite;
		m_SelectImage.gameObject.SetActive(true);
	}

	void LoadData()
	{
		// An empty grid is built once from the boss table, with one cell per entry in dictionary
		// enumeration order. Later activations keep the existing cells and only reset each cell's
		// received flag.
		if (0 == m_Grid.MaxCellData)
		{
			Dictionary<ushort, SGuildBoss> tGuildBoss = IGlobal.DataMgr.GetGuildBoss();
			Dictionary<ushort, SGuildBoss>.Enumerator Enumerator = tGuildBoss.GetEnumerator();
			while (Enumerator.MoveNext())
			{
				CGuildBossCellData tGuildBossCellData = new CGuildBossCellData();
				tGuildBossCellData.m_GuildBossData = Enumerator.Current.Value;
				tGuildBossCellData.m_bRewardRecv = false;
				tGuildBossCellData.m_GuildBossWin = this;
				m_Grid.AddItem(tGuildBossCellData, false);
			}
		}
		else
		{
			for (int i = 0; i < m_Grid.MaxCellData; i++)
			{
				CGuildBossCellData tGuildBossCellData = m_Grid.GetCellData(i) as CGuildBossCellData;
				tGuildBossCellData.m_bRewardRecv = false;
			}
		}

		m_Grid.UpdateAllCellData();
	}

	/// <summary>
	/// Marks every cell whose boss has this monster id as received. Nothing is redrawn here, so
	/// call the parameterless overload afterwards to refresh the grid.
	/// </summary>
	public void UpdateGuildBoss(ushort MonsterId)
	{
		for (int i = 0; i < m_Grid.MaxCellData; i++)
		{
			CGuildBossCellData tGuildBossCellData = m_Grid.GetCellData(i) as CGuildBossCellData;

			SGuildBoss? tGuildBossData = tGuildBossCellData.m_GuildBossData;
			if (tGuildBossData.HasValue)
			{
				if (tGuildBossCellData.m_GuildBossData.Value.MonsterId == MonsterId)
				{
					tGuildBossCellData.m_bRewardRecv = true;
				}
			}
		}
	}

	public void UpdateGuildBoss()
	{
		m_Grid.UpdateAllCellData();
	}
}
