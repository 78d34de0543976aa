/*
 * Builds and keeps up a slide-in side panel that lists the hero's quests in a reusable grid.
 * LoadQuest merges quests from the quest manager with quests that can still be accepted, groups
 * them by quest type, and adds one CLeftQuestData cell per quest in type order. The update and
 * remove methods then patch single cells and refresh the grid. m_QuestIdx, mirrored in
 * Global.QuestMgr.iSelectId, marks the highlighted quest, and a once-per-second coroutine clears
 * that highlight when the hero stops automatic movement or hunting. MoveWindow and CloseWIndow
 * drive the TweenPosition, OnTweenFinshed swaps backgrounds when a tween ends, and the guide
 * methods locate and wire cell buttons for the guide window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PacketDataDef;

public class CLeftQuestWindow : CWindow
{
	/// <summary>
	/// True while the panel is open or opening. It is set in InitWindow and on every forward play,
	/// cleared only in CloseWIndow, and the parameterless MoveWindow toggles on it.
	/// </summary>
	private bool m_bOnOff;
	
	public bool OnOff { get { return m_bOnOff; } }

	public TweenPosition m_WindowBack;
	public UIReuseGrid m_Grid;
	
	public UISprite Background1;
	public UISprite Background2;
	
	/// <summary>
	/// Id of the highlighted quest, with 0 meaning none. AddLWinQuest compares each new cell
	/// against it, so it must be set before the grid is filled.
	/// </summary>
	private UInt16 m_QuestIdx;
	
	/// <summary>
	/// Starts the panel in the open state without animating: the tween is disabled and parked at
	/// factor 1, its end position. The party panel is asked to move out, as every opening path of
	/// MoveWindow also does.
	/// </summary>
	protected override void InitWindow()
	{
		m_bOnOff = true;
		
		if( m_WindowBack.enabled != false )
		{
			m_WindowBack.enabled = false;
			m_WindowBack.tweenFactor = 1.0f;
		}
		// Stopping by name only affects coroutines started by name, which is how SelectSpriteOn
		// starts this one.
		StopCoroutine( "Coroutine_LeftQuestSelect" );
		
	
		m_Grid.InitData( null );
				
		Background1.gameObject.SetActive( false );
		Background2.gameObject.SetActive( true );
	
		CLeftPartyWindow wnd = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>( EWINDOW_ID.LeftPartyWindow );
		if( wnd != null )
			wnd.MoveWindow(false);
	}
	
	public override void OnActive( bool bActive ) 
	{
		Clear( bActive );
		// The selection is read from the manager before LoadQuest runs, so AddLWinQuest can preset
		// the flag on the matching cell.
		m_QuestIdx = Global.QuestMgr.iSelectId;
								
		if ( bActive ) 
		{
			LoadQuest();
			// The highlight is restored only for a nonzero id whose quest is still active;
			// otherwise AllSelectSpriteOff also resets the manager's id to 0.
			if( 0 != m_QuestIdx && Global.QuestMgr.IsActiveQuest(m_QuestIdx) )
			{
				SelectSpriteOn(m_QuestIdx );
			}
			else
			{
				AllSelectSpriteOff();
			}
		}
	}
	
	private void Clear( bool bActive )
	{
		StopCoroutine( "Coroutine_LeftQuestSelect" );
		m_Grid.ClearItem( bActive );
	}
	
	/// <summary>
	/// Full rebuild from the managers; UpdateLWindQuest falls back to this when the quest it was
	/// given has no cell yet.
	/// </summary>
	public void UpdateLeftQuest()
	{
		this.GridClear();
		this.LoadQuest();
	}
	
	void LoadQuest()
	{
		// 진행중인 퀘스트 + 완료한 퀘스트 + 접수 가능한 퀘스트 모두 포함해서 보여줘야함.
		// 진행중인 퀘스트 + 완료한 퀘스트 <= QuestMgr 에서 처리
	
		// 진행중인 퀘스트 , 완료한 퀘스트 - 타입별로 모음
		List<List<CQuest>> questList = Global.QuestMgr.GetQuestList();			
		// Groups quests by type while keeping their order within each type; the display loop below
		// walks these groups in enum order.
		Dictionary<EQUEST_TYPE, List<CQuest> > TypeList = new Dictionary<EQUEST_TYPE, List<CQuest> >();
		if( questList != null && TypeList != null )
		{
			for( int i=0; i<questList.Count; i++ )
			{
				for( int j=0; j<questList[i].Count; j++ )
				{
					// Entries without a definition are skipped because the definition's Type is
					// the grouping key.
					if( !questList[i][j].m_QuestDef.HasValue )
						continue;
					
					if( !TypeList.ContainsKey( (EQUEST_TYPE)questList[i][j].m_QuestDef.Value.Type ) )
						TypeList.Add( (EQUEST_TYPE)questList[i][j].m_QuestDef.Value.Type, new List<CQuest>() );				
					TypeList[(EQUEST_TYPE)questList[i][j].m_QuestDef.Value.Type].Add( questList[i][j] );
				}
			}
		}				
	
		// 접수 가능 퀘스트
		List<SCompleteQuest> willRecvQuestList = Global.QuestMgr.GetWillRecvList();		
		if( willRecvQuestList != null && TypeList != null )
		{
			// 접수가능 퀘스트에서 타입별로 필터
			for( int i=0; i<willRecvQuestList.Count; i++ )
			{
				SQuestDEF? def = IGlobal.DataMgr.GetQuestDef( willRecvQuestList[i].QuestId );
				SQuestProcess? process = IGlobal.DataMgr.GetQuestProcess( willRecvQuestList[i].QuestId );
				if( !def.HasValue )
					continue;				
				if( !process.HasValue )
					continue;
				// 길드 속해있는지 확인 필요
				if( def.Value.Type == (int)EQUEST_TYPE.GUILD_QUEST && Global.GuildMgr.GuildId == 0 )
					continue;
				
				// Quests that can be accepted are turned into new CQuest objects with Progress 0.
				// State becomes 1 only when the hero's level lies within MinLev..MaxLev inclusive
				// and the previous quest is complete; otherwise it stays 0. Example: with MinLev
				// 10 and MaxLev 20, level 10 gives 1, while level 21 gives 0.
				CQuest newQuest = new CQuest();
				newQuest.m_QuestID = willRecvQuestList[i].QuestId;
	
				// 퀘스트 정보 만들어줌
				SYN_QUEST_INFO questInfo = new SYN_QUEST_INFO();
				questInfo.State = 0;				
				// 최소 레벨이상, 최대 레벨이하, 이전 퀘스트 완료 상태라면 받을 수 있게 표시함.
				if( Global.HERO.ObjectInfo.m_Lev >= def.Value.MinLev && Global.HERO.ObjectInfo.m_Lev <= def.Value.MaxLev && Global.QuestMgr.IsCompleteQuest( def.Value.PrevQuestId ) )
					questInfo.State = 1;
				
				questInfo.Progress = 0;
				questInfo.QuestId = willRecvQuestList[i].QuestId;				
				newQuest.m_QuestInfo = questInfo;
				newQuest.m_QuestDef = def;
				newQuest.m_QuestProcess = process;
				
				if( !TypeList.ContainsKey( (EQUEST_TYPE)newQuest.m_QuestDef.Value.Type ) )
					TypeList.Add( (EQUEST_TYPE)newQuest.m_QuestDef.Value.Type, new List<CQuest>() );
				TypeList[(EQUEST_TYPE)newQuest.m_QuestDef.Value.Type].Add( newQuest );
			}		
		}

		// 퀘스트 그리드에 추가
		if( TypeList != null )
		{
			// 타입별로
			for( EQUEST_TYPE i=EQUEST_TYPE.MAIN_QUEST; i<=EQUEST_TYPE.EVENT_QUEST_1; ++i )
			{
				if( TypeList.ContainsKey( i ) == true )
				{
					for( int j=0; j<TypeList[i].Count; ++j )
					{
		                CQuest data = TypeList[i][j];
						
						if (data == null)
							continue;
	
						SQuestDEF? def = data.m_QuestDef;
						if( !def.HasValue )
							continue;				

						SQuestProcess? processData = data.m_QuestProcess;
						if( !processData.HasValue )
	                        continue;
	
						string strQName = IGlobal.DataMgr.GetGameText(data.m_QuestDef.Value.NameId);
						string strQExplain = IGlobal.DataMgr.GetGameText(data.m_QuestDef.Value.QuestExplainId);
	                    // Example: Progress 3 with SubjectValue 10 gives "[#3/10]".
	                    string strQProgress = string.Format("[#{0}/{1}]", data.m_QuestInfo.Value.Progress, data.m_QuestProcess.Value.SubjectValue);
	                    
	                    // Here the process ItemId is passed as it is; the LeftWindowUpdate
	                    // overloads pass it only when SubjectType is 7.
	                    AddLWinQuest( data.m_QuestDef.Value.Id, strQName, strQExplain, strQProgress, (EQUEST_STATE)data.m_QuestInfo.Value.State, data.m_QuestProcess.Value.ItemId, (EQUEST_TYPE)data.m_QuestDef.Value.Type);
					}
				}
			}
		}
		
		// Cells are added with the second AddItem argument false, and the grid is refreshed once
		// here after all of them are in.
		m_Grid.UpdateAllCellData();
		
		Global.QuestMgr.NpcQuestState();
	}
	
	public void GridClear()
	{
		StopCoroutine( "Coroutine_LeftQuestSelect" );
		m_Grid.ClearItem( true );
	}
	
	/// <summary>
	/// Linear scan over the grid's data entries; returns the first cell whose id matches, or null.
	/// </summary>
	public CLeftQuestData GetGridData( UInt16 Id )
	{
		for( int i=0; i<m_Grid.MaxCellData; ++i )
		{
			CLeftQuestData data = m_Grid.GetCellData( i ) as CLeftQuestData;
			if( Id == data.m_QuestIdx )
			{
				return data;
			}
		}
		return null;
	}
	
	/// <summary>
	/// The slide object is inactive only after a closing tween has finished (see OnTweenFinshed).
	/// At that point m_bOnOff is false, so the toggle reopens the panel.
	/// </summary>
	public void RecoveryQuestGridPos()
	{
		if( m_WindowBack.gameObject.activeSelf == false )
			this.MoveWindow();
	}
	
	
	public void MoveWindow()
	{
		// The toggle is ignored while this window's own GameObject is inactive.
		if( gameObject.activeSelf == false )
			return;

		// 열려있는 경우
		if( m_bOnOff == true )
        {
            this.CloseWIndow();
        }
        else if(m_bOnOff == false)
		{	
			CLeftPartyWindow wnd = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>( EWINDOW_ID.LeftPartyWindow );
			if( wnd != null )
				wnd.MoveWindow(false);

			// Reactivated first because OnTweenFinshed hides it at the end of a close, and a
			// hidden object would not show the forward tween.
			m_WindowBack.gameObject.SetActive( true );
			m_bOnOff = true;
			m_WindowBack.PlayForward();		
		}
	}
	
	
	/// <summary>
	/// Explicit open or close. Unlike the toggle, it does not check whether this GameObject is
	/// active.
	/// </summary>
	public void MoveWindow(bool bState)
	{
		// 열려는 상태인 경우
		if( bState == true )
		{
			CLeftPartyWindow wnd = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>( EWINDOW_ID.LeftPartyWindow );
			if( wnd != null )
				wnd.MoveWindow(false);
				
			// Like the toggle, this shows the slide object again, since closing hides it.
			m_WindowBack.gameObject.SetActive( true );
			m_bOnOff = true;
			m_WindowBack.PlayForward();		
		}
		else
		{
			this.CloseWIndow();
		}
	}
	
	
	/// <summary>
	/// Only starts the reverse tween; the slide object is hidden later, in OnTweenFinshed, once the
	/// tween reaches its start.
	/// </summary>
	public void CloseWIndow()
	{
		m_bOnOff = false;
		m_WindowBack.PlayReverse();
	}
	
	
    /// <summary>
    /// Appends one cell per call and does not look for an existing cell with the same id; the scans
    /// below act on the first match only.
    /// </summary>
    public void AddLWinQuest(System.UInt16 QuestIdx, string QuestName, string QuestExplain, string QuestProgress, EQUEST_STATE EState, UInt16 useItemId, EQUEST_TYPE Type)
	{
		CLeftQuestData cell = new CLeftQuestData();
		cell.m_QuestIdx = QuestIdx;
		// 퀘스트 타입 넣어준다
		cell.m_QuestType = Type;
		if( m_QuestIdx == QuestIdx )
		{
			cell.m_bSelectSprite = true;
		}
		else
		{
			cell.m_bSelectSprite = false;
		}
		cell.m_QuestName = QuestName;
		cell.m_QuestExplain = QuestExplain;
		cell.m_QuestProgress = QuestProgress;

		cell.m_State = EState;
		
		cell.m_UseItemId = useItemId;

		m_Grid.AddItem( cell, false );	
	}
	
	/// <summary>
	/// Removes the first cell carrying the id and reports whether one was found; the grid is
	/// refreshed either way.
	/// </summary>
	public bool RemoveWindQuest( System.UInt16 QuestIdx )
	{
		bool bRet = false;
		for( int i=0; i<m_Grid.MaxCellData; ++i )
		{
			CLeftQuestData data = m_Grid.GetCellData( i ) as CLeftQuestData;
			if( data.m_QuestIdx == QuestIdx )
			{
				m_Grid.RemoveItem( data, false );
				
				bRet = true;
				break;
			}
		}
		
		m_Grid.UpdateAllCellData();
		return bRet;
	}

    /// <summary>
    /// Updates the first matching cell in place, while the UseItemId and Type arguments are not
    /// stored. A state change drops that cell's highlight. When no cell matches, the whole list is
    /// rebuilt, which also picks up newly listed quests.
    /// </summary>
    public void UpdateLWindQuest(System.UInt16 QuestIdx, string QuestName, string QuestExplain, string QuestProgress, EQUEST_STATE EState, UInt16 UseItemId, EQUEST_TYPE Type)
	{
		bool bFind = false;
		for( int i=0; i<m_Grid.MaxCellData; ++i )
		{
			CLeftQuestData data = m_Grid.GetCellData( i ) as CLeftQuestData;
			if( data.m_QuestIdx == QuestIdx )
			{
				bFind = true;	
				if( data.m_State != EState )
				{
					if( data.m_bSelectSprite == true )
						data.m_bSelectSprite = false;
				}

				data.m_QuestName = QuestName;
				data.m_QuestExplain = QuestExplain;
				data.m_QuestProgress = QuestProgress;

				data.m_State = EState;
	
				break;
			}
		}
		
		if( bFind == false )
			this.UpdateLeftQuest();
		else
			m_Grid.UpdateAllCellData();
	}
	
    /// <summary>
    /// Returns without effect if the quest or any of its definition, process or info parts is
    /// missing. State 4 removes the quest's cell; any other state rebuilds its texts and hands them
    /// to UpdateLWindQuest.
    /// </summary>
    public void LeftWindowUpdate(CQuest QData)
	{
		if( QData == null )
			return;

		if( !QData.m_QuestDef.HasValue )
			return;
		
		if( !QData.m_QuestProcess.HasValue )
			return;

		if( !QData.m_QuestInfo.HasValue )
			return;


		// 해결된 경우 리무브
		if( QData.m_QuestInfo.Value.State == 4 )
		{
			RemoveWindQuest( QData.m_QuestID );
		}
		else
		{
			string strUpdate = string.Empty;
			string strIndicate = IGlobal.DataMgr.GetGameText(QData.m_QuestDef.Value.NameId);
			strUpdate = strUpdate + strIndicate;
			string strQExplain = IGlobal.DataMgr.GetGameText(QData.m_QuestDef.Value.QuestExplainId);
			// The denominator comes from a fresh process lookup by the definition's ProcessId, not
			// from QData.m_QuestProcess.
			string strQProgress = string.Format("[#{0}/{1}]", QData.m_QuestInfo.Value.Progress, IGlobal.DataMgr.GetQuestProcess( QData.m_QuestDef.Value.ProcessId ).Value.SubjectValue );
			UInt16 useItemId = 0;
			// For any other subject type the item id passed on is 0.
			if( QData.m_QuestProcess.Value.SubjectType == 7 )// 수집 아이템인경우
				useItemId = QData.m_QuestProcess.Value.ItemId;
				
			UpdateLWindQuest( QData.m_QuestID, strUpdate, strQExplain, strQProgress, (EQUEST_STATE)QData.m_QuestInfo.Value.State, useItemId, (EQUEST_TYPE)QData.m_QuestDef.Value.Type);
		}		
			
	}

    /// <summary>
    /// Same steps as the CQuest overload but on the separate parts; the cell key is the
    /// definition's Id.
    /// </summary>
    public void LeftWindowUpdate(SYN_QUEST_INFO? InfoData, SQuestDEF? QuestData, SQuestProcess? QuestProcessData)
	{
		if( !InfoData.HasValue )
			return;

		if( !QuestData.HasValue )
			return;

		if( !QuestProcessData.HasValue )
			return;

		// 해결된 경우 리무브
		if( InfoData.Value.State == 4 )
		{
			RemoveWindQuest( QuestData.Value.Id );
		}
		else
		{
			string strUpdate = string.Empty;
			string strIndicate = IGlobal.DataMgr.GetGameText(QuestData.Value.NameId);
			strUpdate = strUpdate + strIndicate;
			string strQExplain = IGlobal.DataMgr.GetGameText(QuestData.Value.QuestExplainId);
			string strQProgress = string.Format("[#{0}/{1}]", InfoData.Value.Progress, IGlobal.DataMgr.GetQuestProcess( QuestData.Value.ProcessId ).Value.SubjectValue );
			UInt16 useItemId = 0;
			if( QuestProcessData.Value.SubjectType == 7 )// 수집 아이템인경우
				useItemId = QuestProcessData.Value.ItemId;
				
			UpdateLWindQuest( QuestData.Value.Id, strUpdate, strQExplain, strQProgress, (EQUEST_STATE)InfoData.Value.State, useItemId, (EQUEST_TYPE)QuestData.Value.Type);
		}		
			
	}
	
	
	/// <summary>
	/// Clears the selection both locally and in the quest manager and unflags any highlighted
	/// cells. The grid is refreshed only if at least one flag actually changed, and the watcher
	/// coroutine is stopped.
	/// </summary>
	public void AllSelectSpriteOff()
	{
		m_QuestIdx = 0;
		Global.QuestMgr.iSelectId = 0;
		
		int iCount = 0;
		for( int i=0; i<m_Grid.MaxCellData; ++i )
		{
			CLeftQuestData data = m_Grid.GetCellData( i ) as CLeftQuestData;
			if (data.m_bSelectSprite == true)
			{
				data.m_bSelectSprite = false;
				iCount++;
			}
		}
		
		if( 0 < iCount )
		{
			m_Grid.UpdateAllCellData();
		}
		StopCoroutine( "Coroutine_LeftQuestSelect" );
	}	
	
	/// <summary>
	/// Flags every cell with this id and clears the rest, then starts the watcher. Each call starts
	/// another instance, and the by-name StopCoroutine calls elsewhere stop all of them.
	/// </summary>
	public void SelectSpriteOn( UInt16 QuestIdx )
	{
		m_QuestIdx = QuestIdx;
		Global.QuestMgr.iSelectId = m_QuestIdx;

		for( int i=0; i<m_Grid.MaxCellData; ++i )
		{
			CLeftQuestData data = m_Grid.GetCellData( i ) as CLeftQuestData;
			if (QuestIdx == data.m_QuestIdx)
			{
				data.m_bSelectSprite = true;
			}
			else
			{
				data.m_bSelectSprite = false;
			}
		}
		
		m_Grid.UpdateAllCellData();

		StartCoroutine( "Coroutine_LeftQuestSelect" );
	}	
	
	/// <summary>
	/// The first check runs as soon as the coroutine starts and then once a second, reusing one
	/// WaitForSeconds. The highlight survives only while the hero is auto-hunting, auto-moving,
	/// moving to a quest map or waiting on an auto quest. Once none of these holds, or there is no
	/// hero, the selection is cleared and the loop ends.
	/// </summary>
	IEnumerator Coroutine_LeftQuestSelect()
	{
		WaitForSeconds Wait = new WaitForSeconds( 1.0f );
		while( true )
		{
			if( Global.HERO != null )
			{
				// 높은 우선순위 이동이 아니라면
				if( Global.HERO.ObjectState.IsAutoHunting != true 
					&& Global.HERO.ObjectState.IsAutoMove != true 
					&& Global.HERO.AutoManager.QuestMapMove != true
                    && Global.HERO.AutoManager.AutoQuestWait != true)
				{
					AllSelectSpriteOff();
					yield break;
				}
			}
			else
			{
				AllSelectSpriteOff();
				yield break;
			}
			yield return Wait;
		}
	}	
	
	/// <summary>
	/// Tells which end the tween reached by comparing its value with from. At from, the closed end,
	/// it hides the slide object and shows Background1; at the other end it shows Background2.
	/// </summary>
	public void OnTweenFinshed()
	{
		if( m_WindowBack.value == m_WindowBack.from )
		{
			m_WindowBack.gameObject.SetActive( false );
			Background1.gameObject.SetActive( true );
			Background2.gameObject.SetActive( false );
		}
		else
		{
			Background1.gameObject.SetActive( false );
			Background2.gameObject.SetActive( true );
		}
	}
	
	
	public void  OnBtnOnOff(  )
	{
		MoveWindow();
	}
	
	
	//관리자 연동.
	
	public UnityEngine.Vector3 GetGuideUIPos(UInt16 QuestID, bool ItemIcon)
	{
		// Searches the live cell components rather than the data entries. When the guide window is
		// active it returns the centre of the item icon or "Back" sprite bounds, taken relative to
		// the guide window's m_BlockArea. Without the guide window it returns the world position,
		// and Vector3.zero when no cell or widget is found.
		UIReuseScrollViewCell[] CellData = m_Grid.CellListData;
		for (int i = 0; i < m_Grid.MaxCellList; ++i)
		{
			CLeftQuestCell data = CellData[i].GetComponent<CLeftQuestCell>();
			if (data == null)
				continue;
			if (data.m_QuestIdx != QuestID)
				continue;

			if (ItemIcon == true)
			{
				CGuideWindow guideW = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
				if (guideW != null)
				{
					UIWidget widget = data.m_ItemIcon.GetComponentInChildren<UIWidget>();
                    return widget.CalculateBounds(guideW.m_BlockArea.transform).center;
				}
				else
					Debug.LogWarning("GuideW is null 1");

				UIWidget widget2 = data.m_ItemIcon.GetComponentInChildren<UIWidget>();
				if (widget2 != null)
					return widget2.transform.position;
				Debug.LogWarning("LQW... widget is null");
				return Vector3.zero;
			}
			else
			{
                // Each cell's highlight target is its child object named "Back".
                Transform back = data.transform.Find("Back");
                if ( back != null)
				{
					CGuideWindow guideW = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
					if (guideW != null)
					{
						UISprite widget = back.GetComponent<UISprite>();
						if (widget != null)
						{
                            return widget.CalculateBounds(guideW.m_BlockArea.transform).center;
						}
						else
							return widget.transform.position;
					}
					else
						Debug.LogWarning("GuideW is null 2");

					UISprite widget2 = back.GetComponent<UISprite>();
					if (widget2 != null)
						return widget2.transform.position;
					Debug.LogWarning("LQW... UISprite is null");
					return Vector3.zero;
				}
			}

		}
		return Vector3.zero;
	}

	public Vector3 GetGuideUIPosOnOff()
	{
		// Find
		Transform button = this.transform.Find("Container/Btn/LeftWinOnOffBtn");
		if( button == null )
		{
			Debug.LogError( "Btn/LeftWinOnOffBtn == null" );
			return Vector3.zero;
		}			
		
		// GuideWindow가 Clipping 영역 갱신
		CGuideWindow guideW = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);

		// 로컬좌표를 Clipping 영역 안의 좌표로 변환후 리턴
		UIWidget widget = button.GetComponentInChildren<UIWidget>();
		// This path uses the guide window directly, so the guide window has to be active when it
		// is called.
		return widget.CalculateBounds(guideW.m_BlockArea.transform).center;
	}

	// 관리자가 EnableGuide 할 경우 가이드 클릭 됬을 경우 가이드에 알려 다음 스탭으로 넘어가게 기능 추가
	public bool EnableGuide(EGUIDE_STEP step, UInt16 QuestId, MonoBehaviour target, out GameObject go, out UIWidget widget)
	{
		// 기본 세팅
		widget = null;
		// Both outputs are reset first, so every false return leaves them null. Only the
		// eLeftQuestSelectQuest step is handled: it returns the Back widget and the button
		// GameObject of the first visible cell showing QuestId. Every other step returns false.
		go = null;

		// -------------------------------------------------
		// 버튼에 델리게이트 붙이는 작업 여기선 하지 않는다.
		// 왜냐하면 LeftQuestWindowCell 은 동적으로 생성되고 계속 갱신 되기 때문에
		// 항상 델리게이트 가 붙어 있어야 하기 때문에 CLeftQuestWindowCell 안에 넣었다.
		// 관리자에서는 단지 3개의 인자만 활성화 시켜 주고 사용할 수 있게만 하면 된다.
		// -------------------------------------------------
		switch (step)
		{
			case EGUIDE_STEP.eLeftQuestSelectQuest:
				{
					//
					// LeftQuest 창에서 어떤 퀘스트가 리스트에 있으면 그 것을 가이드 해준다. 
					//

					UIReuseScrollViewCell[] CellData = m_Grid.CellListData;
					for (int i = 0; i < m_Grid.MaxCellList; ++i)
					{
						CLeftQuestCell data = CellData[i].GetComponent<CLeftQuestCell>();
						if (data == null)
							continue;
						if (data.m_QuestIdx != QuestId)
							continue;

						UIButton button = data.GetComponent<UIButton>();
						if (button != null)
						{
							// 버튼의 Back 스프라이트를 가이드
							Transform trans = button.transform.Find("Back");
							if (trans == null)
							{
								Debug.LogError("FindChild() == null");
								return false;
							}
							widget = trans.GetComponent<UIWidget>();
							go = button.gameObject;
							return true;
						}
					}
				}
				break;
		}

		return false;
	}

	/// <summary>
	/// Performs a click on the first visible cell showing QuestId, then tells the guide window
	/// about it if that window is active.
	/// </summary>
	public void GuideClickQuest(UInt16 QuestId)
	{
		UIReuseScrollViewCell[] CellData = m_Grid.CellListData;
		for (int i = 0; i < m_Grid.MaxCellList; ++i)
		{
			CLeftQuestCell data = CellData[i].GetComponent<CLeftQuestCell>();
			if (data == null)
				continue;
			if (data.m_QuestIdx != QuestId)
				continue;
			// 클릭함.
			data.OnBtnClick();

			// 관리자에게 알려줌.
			CGuideWindow guide = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
			if (null != guide && guide.IsActive())
			{
				guide.OnClickLeftWinodw(data);
			}
			break;
		}
	}

	// FunctionName : 그리드에 Cell 이 눌렸을 때 호출 하는 함수명을 넘겨 준다.
	// cellItemFunctionName :  CLeftQuestCell 안의 아이템 Icon 버튼 함수 명
	// OnOffFunctionName : OnOff 버튼 함수 명
	public void EnableGuide(MonoBehaviour target, string FunctionName, string cellItemFunctionName, string OnOffFunctionName)
	{
		// get button
		Transform trans = this.transform.Find("Container/Btn/LeftWinOnOffBtn");
		// Appends EventDelegates for the target's named methods to the on/off button and to each
		// visible cell's button and item icon button, with the cell as the first parameter. That
		// means the cell methods must take one parameter. Nothing is replaced, so every call adds
		// more handlers; DisableGuide removes them.
		if (trans == null)
		{
			Debug.LogError("Btn/LeftWinOnOffBtn == null");
			return;
		}
		UIButton button = trans.GetComponent<UIButton>();

		// add EventDelegate
		EventDelegate ev = new EventDelegate( target, OnOffFunctionName );
		button.onClick.Add(ev);

		//
		// 리스트안의 CellData 버튼을 찾아 델리게이트에 연결 시켜 준다
		// 
		UIReuseScrollViewCell[] CellData = m_Grid.CellListData;
		for (int i = 0; i < m_Grid.MaxCellList; ++i)
		{
			CLeftQuestCell data = CellData[i].GetComponent<CLeftQuestCell>();
			if (data == null)
				continue;
			UIButton componnet = data.GetComponent<UIButton>();
			if (componnet != null)
			{
				// EventDelegate 함수에 이 버튼을 파라메타로 넣어줌
				ev = new EventDelegate(target, FunctionName);
				ev.parameters[0].value = data;
				componnet.onClick.Add(ev);
			}

			UIButton itemButton = data.m_ItemIcon.transform.GetComponentInChildren<UIButton>();
			if (itemButton != null)
			{
				ev = new EventDelegate(target, cellItemFunctionName);
				ev.parameters[0].value = data;
				itemButton.onClick.Add(ev);
			}
		}
	}
	
	public void DisableGuide()
	{
		//
		// 이전에 붙인 EventDelegate 를 제거하는 작업
		//
		Transform trans = this.transform.Find("Container/Btn/LeftWinOnOffBtn");
		if (trans == null)
		{
			Debug.LogError("Btn/LeftWinOnOffBtn == null");
			return;
		}
		UIButton button = trans.GetComponent<UIButton>();
		if (button != null)
		{
			// Only the entry at index 1 is removed, the slot EnableGuide's delegate takes on a
			// button that already had one handler; a list of one entry is left alone.
			if (1 < button.onClick.Count)
				button.onClick.RemoveAt(1);
		}

		//
		// 리스트에 반복되는 곳에 단서 버튼을 찾는다
		// 
		UIReuseScrollViewCell[] CellData = m_Grid.CellListData;
		if (CellData != null)
		{
			for(int i = 0; i < CellData.Length; ++i)
			{
				CLeftQuestCell data = CellData[i].GetComponent<CLeftQuestCell>();
				if (data == null)
					continue;
				UIButton componnet = data.GetComponent<UIButton>();
				if (componnet != null)
				{
					if (1 < componnet.onClick.Count)
						componnet.onClick.RemoveAt(1);
				}

				UIButton itemButton = data.m_ItemIcon.transform.GetComponentInChildren<UIButton>();
				if (itemButton != null)
				{
					if (1 < itemButton.onClick.Count)
						itemButton.onClick.RemoveAt(1);
				}
			}
		}
	}

	

}
