/*
 * Lists every transform-type booty definition in a reusable grid, pairing each with the player's
 * owned booty of the same Id when there is one. A definition is listed only if its transform
 * extension data exists, either generic or for the hero's race and class. Cells can open their own
 * text popup. While any is open, isOpenPopup stops this window from pushing or popping its own
 * display-stack entry, and the back button closes those cell popups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class CTransformWindow : CWindow
{
	public UIReuseGrid	m_Grid;
	public TweenColor	m_HelpBtn;
	public UIPanel		m_HelpPanel;

	protected override void InitWindow()
	{
		m_Grid.InitData( null );
	}
	
	public override bool AndroidBackBtn()
	{
		// The back button only closes cell text popups that are showing and always reports the key
		// as handled.
		for( int i = 0; i < m_Grid.MaxCellList; ++i )
		{
			CTransformCell pCell = m_Grid.CellListData[i] as CTransformCell;
			if( pCell != null )
			{
				if( pCell.m_Text.activeSelf == true )
				{
					pCell.CloseUI();
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Checks every grid cell for a visible text object. It returns false when the grid has no cell
	/// data yet.
	/// </summary>
	private bool isOpenPopup
	{
		get
		{
			if( m_Grid.CellListData == null )
			{
				return false;
			}

			for( int i = 0; i < m_Grid.MaxCellList; ++i )
			{
				CTransformCell pCell = m_Grid.CellListData[i] as CTransformCell;
				if( pCell != null )
				{
					if( pCell.m_Text.activeSelf == true )
					{
						return true;
					}
				}
			}

			return false;
		}
	}

	public void AddDisplayStack()
	{
		if( isOpenPopup == true )
		{
			return;
		}

		Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.TransformWindow, this );
	}
	
	public void RemoveDisplayStack()
	{
		if( isOpenPopup == true )
		{
			return;
		}
		
		Global.WindowMgr.PopDisplayStack( false, EWINDOW_ID.TransformWindow );
	}

	public override void OnActive( bool bActive ) 
	{
		base.OnActive( bActive );
		if( bActive == true )
		{
			UpdateTransformList();
		}
		else
		{
			// When hidden with a cell popup still open, the stack entry is popped here, because
			// RemoveDisplayStack would skip it in that state.
			if( isOpenPopup == true )
			{
				Global.WindowMgr.PopDisplayStack( false, EWINDOW_ID.TransformWindow );
			}
		}
	}

	void	UpdateTransformList()
	{
		m_Grid.ClearItem();

		List< SBootyDEF > BootyDefList;
		IGlobal.DataMgr.GetBootyList( EBOOTY_TYPE.BOOTYTYPE_TRANSFORM, out BootyDefList );
		if( BootyDefList == null )
		{
			return;
		}

		List< CBooty > BootyList;
		Global.BootyMgr.GetBootyList( EBOOTY_TYPE.BOOTYTYPE_TRANSFORM, out BootyList );

		for( int Index = 0; Index < BootyDefList.Count; ++Index )
		{
			CTransformCellData pCellData = new CTransformCellData();

			pCellData.m_BootyDef = BootyDefList[Index];

			if( BootyList != null )
			{
				for( int InvenIdx = 0; InvenIdx < BootyList.Count; ++InvenIdx )
				{
					// The first owned booty with a matching definition Id is attached. Definitions
					// the player does not own keep a null m_Booty but are still listed.
					if( BootyList[InvenIdx].Def.Value.Id == BootyDefList[Index].Id )
					{
						pCellData.m_Booty = BootyList[InvenIdx];
						break;
					}
				}
			}

			STransformDEF? pTransformDef = IGlobal.DataMgr.GetTransformDef( pCellData.m_BootyDef.Value.Id, 0 );
			if( pTransformDef.HasValue == true )
			{
				// The generic extension entry (race 0, class 0) is tried first. Only if it is
				// missing is the hero-specific one looked up.
				STransformExDEF? pTransformExDef = IGlobal.DataMgr.GetTransformExDef( pTransformDef.Value.ExId, 0, 0 );
				if( pTransformExDef.HasValue == false )
				{
					pTransformExDef = IGlobal.DataMgr.GetTransformExDef( pTransformDef.Value.ExId, Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Class );
				}

				if( pTransformExDef.HasValue == true )
				{
					m_Grid.AddItem( pCellData );
				}
			}
		}

		m_Grid.UpdateAllCellData();
	}

	public	void	UIReset()
	{
		UpdateTransformList();
	}

	public void		OnHelpButtonClick()
	{
		// Setting the tween's target and value to its start colour stops the help button's
		// highlight.
		m_HelpBtn.to	   = m_HelpBtn.from;
		m_HelpBtn.value	   = m_HelpBtn.from;

		if( Global.GameMgr.m_AdviceData.IsFirst( CAdviceData.EADVICE_NAME.EADVICE_NAME_TRANSFORM ) == true )
		{
			// Marks the transform advice as seen the first time help is opened.
			Global.GameMgr.m_AdviceData.FirstLock( CAdviceData.EADVICE_NAME.EADVICE_NAME_TRANSFORM );
		}
		
		if( m_HelpPanel.gameObject.activeSelf == true )
		{
			m_HelpPanel.gameObject.SetActive( false );
		}
		else
		{
			m_HelpPanel.gameObject.SetActive( true );
			Global.ItemMgr.HideToolTip();
		}    
	}
}
