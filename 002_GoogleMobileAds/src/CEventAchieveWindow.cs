/*
 * Shows the steps of one achievement and their rewards in a reusable grid. SetAchieveData looks up
 * the achievement definition and its process list, then builds one cell per process with that
 * step's reward list; missing data or a missing definition closes the window instead. UpdateWindow
 * re-reads progress and refreshes every cell, and the cells reach back through m_Win.
 */
using UnityEngine;
using System.Collections.Generic;

public class CEventAchieveWindow : CWindow {

	public UIPanel				m_WinPanel;

	public UIPanel				m_ScrollPanel;

	public UILabel				m_TitleLabel;
	public UILabel				m_ExplainLabel;

	public UIReuseGrid			m_Grid;

	public PacketDataDef.SYN_ACHIEVE_INFO?	m_AchieveData = null;
	private SAchieveDEF?		m_AchieveDef = null;

	protected override void InitWindow() {
		m_Grid.InitData(null);
	}
	
	public override void OnActive (bool bActive){
		if(bActive)
		{
			Clear();
		}
	}

	private void Clear()
	{
		m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText(510);
		m_ExplainLabel.text = IGlobal.DataMgr.GetInterFaceText(511);

		m_AchieveData = null;
		m_AchieveDef = null;
	}
	
	public void OnClose()
	{
		// Clears the open flag before closing so the notice popup manager doesn't treat this popup
		// as still open when it shows the next one.
		Global.NoticePopupMgr.IsEventAchieveOpen = false;

		Close ();
	}

	private void Close()
	{
		SetActiveWindow(false);

		Global.NoticePopupMgr.ShowFirstPopup();

		Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.MESSAGE_BOX);
	}

	public void SetAchieveData(PacketDataDef.SYN_ACHIEVE_INFO? AchieveData)
	{
		m_AchieveData = AchieveData;

		if(m_AchieveData == null)
		{
			Close();
			return ;
		}

		m_AchieveDef = IGlobal.DataMgr.GetAchieveDef(AchieveData.Value.AchieveId);

		if(m_AchieveDef == null)
		{
			Close();
			return ;
		}

		List<SAchieveProcess> ListData = IGlobal.DataMgr.GetAchieveProcessList(m_AchieveDef.Value.ProcessId);

		// Emptying the grid first stops cells from an earlier achievement from mixing with the new
		// list.
		m_Grid.ClearItem(false);

		for (int i = 0; i < ListData.Count; ++i) 
		{
			CEventAchieveCellData CellData = new CEventAchieveCellData();

			CellData.m_Win = this;
			CellData.m_AchieveDef = m_AchieveDef;
            CellData.m_AchieveProcess = ListData[i];
            CellData.m_AchieveRewardList = IGlobal.DataMgr.GetAchieveRewardList(ListData[i].RewardId);

			m_Grid.AddItem(CellData, false);
		}

		m_Grid.UpdateAllCellData();
	}

	public void UpdateWindow()
	{
		// Depends on a prior successful SetAchieveData, since it reads m_AchieveDef.Value.
		m_AchieveData = Global.AchieveMgr.GetAchieve(m_AchieveDef.Value.Id, 0);

		m_Grid.UpdateAllCellData();
	}
}
