/*
 * Shows a popup that lists item rewards in a reusable grid under a line of text, merging entries
 * with the same Type, Id and RefogeLev into one row with a summed Count. Both CreateMsgItemBox
 * overloads set the text and feed data through AddData, which refreshes the grid and shows m_New
 * only when more than three cells exist. The popup counter is raised twice on activation and
 * lowered twice on deactivation or back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CMsgItemBox : CWindow
{
	// inspector
	public UIPanel				m_WindowPanel = null;

	public UILabel				m_TextLable = null;
	public UIReuseGrid			m_Grid = null;
	public UIPanel				m_ScrollPanel = null;

	public GameObject			m_New = null;

	// System
	protected override void InitWindow()
	{
		m_Grid.InitData(null);
	}

	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );

		if(false == bActive)
		{
			Global.WindowMgr.DecPopupCount(this);
			Global.WindowMgr.DecPopupCount(this);
			Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ITEM_BOX);
		}
		else
		{
			m_WindowPanel.depth = Global.WindowMgr.IncPopupCount(this);
			m_ScrollPanel.depth = m_WindowPanel.depth + 1;
			// This second increment is matched by the second DecPopupCount in the inactive branch
			// and in AndroidBackBtn.
			Global.WindowMgr.IncPopupCount(this);
			Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ITEM_BOX, this);
		}
	}

	public override bool AndroidBackBtn()
	{
		Global.WindowMgr.DecPopupCount(this);
		Global.WindowMgr.DecPopupCount(this);
		NGUITools.Destroy(gameObject);

		return true;
	}

	public void CreateMsgItemBox(string BoxText, List<SMsgItemBoxData> Data)
	{
		m_TextLable.text = BoxText;

		if( null != Data )
			AddData(Data, true);
	}

	public void CreateMsgItemBox(string BoxText, SMsgItemBoxData Data)
	{
		m_TextLable.text = BoxText;
		AddData(Data);
	}

	public void AddData(List<SMsgItemBoxData> Data, bool bClear)
	{
		// bClear empties the grid first; otherwise the new data merges into the rows already
		// there.
		if( true == bClear )
			m_Grid.ClearItem(false);

		if( null != Data )
		{
			for( int i = 0 ; i < Data.Count ; i++ )
			{
				AddData(Data[i]);
			}
		}

		m_Grid.UpdateAllCellData();

		if (m_Grid.MaxCellData > 3)
		{
			m_New.SetActive(true);
		}
		else
		{
			m_New.SetActive(false);
		}
	}

	public void AddData(SMsgItemBoxData Data)
	{
		bool bAdd = true;

		List<IReuseCellData> DataList = m_Grid.DataList;
		for( int i = 0 ; i < DataList.Count ; i++ )
		{
			CMsgItemBoxCellData Cell = DataList[i] as CMsgItemBoxCellData;
			// Cell is a reference to the grid's own row, so adding to Cell.Info.Count updates that
			// row in place; for example, a row of 5 that receives 3 shows 8.
			if( Data.Type == Cell.Info.Type && Data.Id == Cell.Info.Id && Data.RefogeLev == Cell.Info.RefogeLev )
			{
				Cell.Info.Count += Data.Count;
				bAdd = false;
				break;
			}
		}

		if( true == bAdd )
		{
			// 새걸 추가
			CMsgItemBoxCellData Cell = new CMsgItemBoxCellData();
			Cell.Info = Data;
			m_Grid.AddItem(Cell, false);
		}

		m_Grid.UpdateAllCellData();

		if (m_Grid.MaxCellData > 3)
		{
			m_New.SetActive(true);
		}
		else
		{
			m_New.SetActive(false);
		}
	}

	// Action
	public void OnBtnYes()
	{
		SetActiveWindow( false );
		NGUITools.Destroy(gameObject);
	}
}
