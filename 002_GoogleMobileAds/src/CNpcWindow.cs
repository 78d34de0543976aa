/*
 * Drives the dialogue window shown when the hero talks to an NPC. SetNpc is the entry point: it
 * filters the NPC's function list into main buttons, then opens the window in one of three states.
 * A quest waiting for its reward opens the completion view, a receivable quest the hero qualifies
 * for opens its dialogue, and anything else opens the default greeting. SetWindow hides every
 * panel and then builds the panels for m_NpcWinType, which it sets first. Quest text is a linked
 * chain of pages that the sub buttons step through, and the last page shows rewards and the accept
 * or reward button. Friendship ("communion") mode shows a progress bar and talk or gift lists, and
 * outside callers push new values through SetFriendShip and SetFriendShipChange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// TALK and GIFT tag the entries that SetCommunionTalkWindow and SetCommunionGiftWindow put into
/// m_CommGrid.
/// </summary>
public enum ENPCCOMM_TYPE
{
	START = 0,
	TALK,
	GIFT,
	END
}

public class CNpcWindow : CWindow
{
	//------------------------------------------------------------------
	// 메인 버튼 리스트
	public UnityEngine.GameObject m_MainBtns = null;
	// 서브 버튼 리스트
	public UnityEngine.GameObject m_SubBtns = null;
	// 퀘스트 버튼 리스트
	public UnityEngine.GameObject m_Quest = null;
	// 퀘스트 보상 리스트 및 스프라이트
	public UnityEngine.GameObject m_QuestReward = null;
	// 교감 버튼 리스트 스프라이트
	public UnityEngine.GameObject m_CommProgress = null;
	// 교감 버튼 리스트 스크롤 뷰
	public UnityEngine.GameObject m_CommScroll = null;
	// 아스트라 보상 버튼
	public UnityEngine.GameObject m_AstraRewardBtn = null;
	// 아스트라의 은총 이펙트
	public UnityEngine.GameObject m_AstraRecvEffect = null;
	// 교감 UI 이벤트 ( 쓰다듬다, 속삭이다 )
	public UnityEngine.GameObject m_AstraUIEffect = null;
	// 교감 그리드 타이틀
	public UILabel m_CommTypeName = null;
	// 퀘스트 리스트
	public UIReuseGrid m_QuestGrid;
	// 교감 리스트
	public UIReuseGrid m_CommGrid;
	// 메인버튼
	public CButtonControl[] m_MainButtons = null;
	// 서브버튼
	public CButtonControl[] m_SubButtons = null;
	// 보상 아이콘
	public UISprite[] m_QuestRewardPos = null;
	/// <summary>
	/// Holds one icon per m_QuestRewardPos slot, created in InitWindow; each icon's Data holds its
	/// slot index, which OnRwdClick uses as the index into m_RwdList.
	/// </summary>
	private CIcon2D[] m_QuestRewardIcons;
	// NPC 이름
	public UILabel m_NpcName = null;
	// NPC 대사
	public UILabel m_NpcText = null;
	// NPC 교감 대사
	public UILabel m_NpcAstraText = null;
	// NPC 이미지
	public UI2DSprite m_NpcImage = null;
	//------------------------------------------------------------------
	// 아스트라 수치 게이지
	public TweenSlider m_CommPointExp = null;
	// 아스트라 수치 숫자
	public TweenCountPoint m_CommProgressLabel = null;
	// 보상 변화값 텍스트
	public UILabel m_ChangeFriendshipLabel = null;
	// 보상 변화값 트윈
	public TweenPosition m_FriendshipLabelPos = null;

	// 이펙트 트윈
	public UIPlayTween m_AstraEff = null;
	// 아스트라 아이콘
	public UI2DSprite m_AstraSprite = null;
	// 아스트라 이름
	public UILabel m_AstraLabel = null;
	//------------------------------------------------------------------
	// 메인 버튼 리스트
	private Dictionary<int, ENPC_FUNCTION> m_NpcMainFunction = new Dictionary<int, ENPC_FUNCTION>();
	// 서브 버튼 리스트
	private Dictionary<int, ENPC_SUB_BTNS> m_NpcSubFunction = new Dictionary<int, ENPC_SUB_BTNS>();
	// 텍스트 리스트
	private List<STextList?> m_TextList = new List<STextList?>( );
	// NPC
	private CNpc m_Npc = null;
	// NPC Script
	private SNpcDEF? m_NpcDef = null;
	// 선택한 퀘스트 Info 정보
	private SQuestDEF? m_QuestDef = null;
	// 아스트라 정보	
	private SNpcFriendship? m_FriendShipDef = null;
	// 현재 대사 인덱스
	private int m_CurTextId = 0;
	// 아스트라 수치
	private int m_FriendShip = 0;
	// 남은 수선도
	private ushort m_CashCount = 0;
	// 교감 질문
	private uint m_CommAnwerId = 0;
	// 현재 윈도우 타입 정보
	private ENPC_WIN_TYPE m_NpcWinType = 0;
	// 퀘스트 보상 리스트
	private List<SQuestReward> m_RwdList;
	// 대사 상태 애니메이션 타입
	private short m_CommState = -1;
	// 팝업 오픈 여부
	private bool isOpenPopup = false;
	
	public CNpcWindow()
	{
	}
	
	/// <summary>
	/// Current display state. SetWindow, OnCellClick and ClearQuest set it, and SetCommProgress and
	/// SetQuestTextWindow only act in certain states.
	/// </summary>
	public ENPC_WIN_TYPE NpcWinType
	{
		get
		{
			return m_NpcWinType;
		}
	}
	
	/// <summary>
	/// Returns the value last passed to SetCashCount; nothing else in this class reads or changes
	/// it.
	/// </summary>
	public ushort CashCount
	{
		get
		{
			return m_CashCount;
		}
	}
	
	/// <summary>
	/// The number of m_QuestRewardPos slots fixes how many rewards SetQuestReward can ever show,
	/// because icons are only created here.
	/// </summary>
	protected override void InitWindow()
	{
		// 아이콘 생성및 고정값 설정 ( 보상 ).
		m_QuestRewardIcons = new CIcon2D[ m_QuestRewardPos.Length ];		
		for( int i=0; i < m_QuestRewardPos.Length; ++i)
		{
			m_QuestRewardIcons[ i ] = Global.WindowMgr.CreateIcon2D( m_QuestRewardPos[ i ].gameObject, this, "OnRwdClick" ).GetComponent<CIcon2D>();
			m_QuestRewardIcons[ i ].SetSize( 64, 64 );
			m_QuestRewardIcons[ i ].Createlabel( CBaseIcon.ELABEL.BottomRight, 18 );
			m_QuestRewardIcons[ i ].SetLabelPos( CBaseIcon.ELABEL.BottomRight, new Vector3( 32.0f, -73.0f ), UIWidget.Pivot.Center );
			// Counts use the n0 format, so with an en-US culture a value of 1500 reads as x1,500.
			m_QuestRewardIcons[ i ].SetCountStringFormat( "x{0:n0}" );
			// Slot index kept on the icon so OnRwdClick(Icon) can find the matching m_RwdList
			// entry without searching.
			m_QuestRewardIcons[ i ].Data = i;
		}
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Clears isOpenPopup without popping the display stack, then destroys the dynamic window and
	/// returns true.
	/// </summary>
	public override bool AndroidBackBtn ()
	{
		if (isOpenPopup)
			isOpenPopup = false;

		Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.NpcWindow );
		return true;
	}
	
	public override void OnActive( bool bActive )
	{
		base.OnActive( bActive );
		
		if(true == bActive)
		{
			// Any selection highlight in the left quest window is cleared so it does not stay lit
			// behind the NPC dialogue.
			CLeftQuestWindow window = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
			
			if(null != window)
			{
				window.AllSelectSpriteOff();
			}

			// Stops the hero's movement so it stays still while the dialogue is open.
			Global.HERO.MoveStop();

			EWINDOW_ID[] ewindow = { EWINDOW_ID.NpcWindow, EWINDOW_ID.EWINDOW_ID_WINABLE, EWINDOW_ID.EWINDOW_ID_FORMATION };

			Global.WindowMgr.HideWindowAll( ewindow );
			
			// isOpenPopup keeps the window from being pushed onto the display stack twice if
			// OnActive(true) runs again. The pop happens in OnActive(false) or OnBtnClose,
			// whichever sees the flag set first.
			if(!isOpenPopup)
			{
				isOpenPopup = true;
				Global.WindowMgr.AddDisplayWindow( EWINDOW_ID.NpcWindow, this );
			}
		}
		else
		{		
			// Clears the NPC model that SetNpc placed in the cut-scene manager.
			Global.CutSceneManager.SetNpcModelCutScene(null);
			
			// The base window is only restored when the game is not returning to login.
			if(Global.GameMgr.IsBackLogin == false)
				Global.WindowMgr.ShowBaseWindow();
			if(Global.NoticeMgr.IsNoticeAlarms())
			{
				Global.WindowMgr.ShowWindow(EWINDOW_ID.NoticeWindow, true);
				Global.NoticeMgr.UpdateNoticeAlarm();
			}

			if(isOpenPopup)
			{
				// The flag is cleared before popping, so a later path that also checks isOpenPopup
				// will not pop the stack a second time.
				isOpenPopup = false;
				Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.NONE);
			}

			Global.WindowMgr.DestroyDynamicWindow( EWINDOW_ID.NpcWindow );
			Global.NoticePopupMgr.ShowSystemNoticePopup();
		}
	}
	
	/// <summary>
	/// Resets every panel and the stored answer id, then loads the portrait and cut-scene model.
	/// Functions are added in list order, so their positions in m_NpcMainFunction follow the order
	/// of NpcFuncList. For example, funcs [3, 7] with the contents gate open become buttons 0 and
	/// 1.
	/// </summary>
	public void SetNpc( CNpc Npc, List<SNpcFunc> NpcFuncList )
	{
		m_Npc = Npc;
		m_NpcDef = Npc.m_NpcDef;
		m_NpcMainFunction.Clear();
		
		m_MainBtns.SetActive( false );
		m_SubBtns.SetActive( false );
		m_Quest.SetActive( false );
		m_QuestReward.SetActive( false );
		m_CommProgress.SetActive( false );
		m_CommScroll.SetActive( false );
		m_CommAnwerId = 0;
		
		IGlobal.DataMgr.SetAtlasSprite2D( m_NpcDef.Value.NpcAtlasId, m_NpcImage );
		Global.CutSceneManager.SetNpcModelCutScene(Npc.Unit);
		
		if( NpcFuncList != null )
		{
			for( int i=0; i < NpcFuncList.Count; ++i)
			{
				SNpcFunc? Func = NpcFuncList[ i ];
				
				// Function 1 is dropped when JudgmentQuestFunc returns zero or less for this NPC's
				// script id, so the button only appears when that check finds quest work.
				if( 1 == Func.Value.FuncId)
				{
					if( 0 >= Global.QuestMgr.JudgmentQuestFunc( Npc.m_NpcDef.Value.Id ) )
						continue;
				}
				else if( 7 == Func.Value.FuncId)
				{
					// 아스트라 정보가 있는지 ?
					if( false == Global.ContentsMgr.IsActiveContents( ECONTENTS_LIMIT_TYPE.NPC_RABBO, false, null ) )
						continue;
					
					// Function 7 also loads the friendship definition. Without that definition,
					// SetFriendShip ignores updates and the gift list stays empty.
					m_FriendShipDef = IGlobal.DataMgr.GetNpcFriendship( Func.Value.ListId );
				}
				
				// FuncId is cast straight to ENPC_FUNCTION. AddNpcFunction drops NONE and anything
				// beyond the number of main buttons.
				AddNpcFunction( (ENPC_FUNCTION)Func.Value.FuncId );
			}		
		}
		
		// A quest waiting for its reward takes priority over one that can be received. Both
		// lookups use the NPC's m_Race value.
		ushort RewardQuestId = Global.QuestMgr.IsRewardStandbyNPC( m_Npc.ObjectInfo.m_Race );
		SQuestDEF? WillRecvQuestDef = Global.QuestMgr.IsWillRecvQuestbyNPC( m_Npc.ObjectInfo.m_Race );
		
		if( 0 != RewardQuestId )
		{
			// 보상을 통해 퀘스트을 종료하는 대사창
			m_QuestDef = IGlobal.DataMgr.GetQuestDef( RewardQuestId );
			SetWindow( ENPC_WIN_TYPE.COMPLETE );
		}
		else if( WillRecvQuestDef != null )
		{
			// The level range is inclusive. With MinLev 10 and MaxLev 20, a level-20 hero
			// qualifies and a level-21 hero falls through to DEFAULT. The previous quest must also
			// be complete.
			if( Global.HERO.ObjectInfo.m_Lev >= WillRecvQuestDef.Value.MinLev && 
				Global.HERO.ObjectInfo.m_Lev <= WillRecvQuestDef.Value.MaxLev &&
				Global.QuestMgr.IsCompleteQuest( WillRecvQuestDef.Value.PrevQuestId ) )
			{
				// 퀘스트 시작 대사창 호출
				m_NpcName.text = IGlobal.DataMgr.GetNameText( m_NpcDef.Value.JobNameId ) + " " + IGlobal.DataMgr.GetNameText( m_NpcDef.Value.NameId );
				// The name is set here because OnCellClick does not set it. This path skips
				// SetWindow, so the panels SetNpc hid above stay hidden.
				OnCellClick( WillRecvQuestDef.Value );
			}
			else
				SetWindow( ENPC_WIN_TYPE.DEFAULT );	
		}
		else
			SetWindow( ENPC_WIN_TYPE.DEFAULT );
	}
	
	/// <summary>
	/// Updates are ignored when the NPC has no friendship definition or when NpcId belongs to
	/// another NPC. A CommState below zero keeps the current m_CommState.
	/// </summary>
	public void SetFriendShip(int friendShip, short CommState, uint NpcId)
	{
		if(true == m_FriendShipDef.HasValue)
		{
			if(m_Npc.ObjectIdentity.m_Id == NpcId)
			{
				m_FriendShip = friendShip;
				
				if(-1 < CommState)
					m_CommState = CommState;

				// Updates the bar only while the window is in COMMUNION state, because
				// SetCommProgress returns early otherwise.
				SetCommProgress();

				// 아스트라 수치 및 상태 갱신
				float fProgress = ((float)m_FriendShip / ((float)m_FriendShipDef.Value.Friendship));
				
				// Progress is value over the definition's Friendship. 150 of 200 gives 0.75 and
				// nothing happens, while 200 of 200 gives 1.0 and sends the reward request. If
				// Friendship is 0, float division gives Infinity, so any positive value counts as
				// full.
				if(1.0f <= fProgress)
				{
					OnBtnReward();
				}
				
				// NPC 윈도우가 열려있을때만 갱신한다.
				if(m_NpcWinType == ENPC_WIN_TYPE.COMMUNION)
					SetWindow(ENPC_WIN_TYPE.COMMUNION);
			}
		}
	}
	
	// 아스트라 보상 획득 이펙트 ( 경험치 정보 )
	public void SetRecvAstraEffect(ushort Id, short Amount)
	{
		// 경험치 이펙트가 없다면 획득한 경험치 표시
		SBootyDEF? def = IGlobal.DataMgr.GetBootyDef(Id);
		// Only booty definitions whose Type equals 20 continue. Other types return before the
		// coroutine below is stopped.
		if(true == def.HasValue)
		{
			if(20 != def.Value.Type)
				return;

			// The effect starts with the icon and label hidden. OnRecvAstraEffect shows them later
			// and starts the hide timer.
			m_AstraEff.gameObject.SetActive(true);
			m_AstraEff.Play(true);
			m_AstraSprite.gameObject.SetActive(false);
			m_AstraLabel.gameObject.SetActive(false);
			
			IGlobal.DataMgr.SetAtlasSprite2D((uint)def.Value.ModelId, m_AstraSprite);
			// The label reads as the booty name followed by the amount, for example "Name X5".
			m_AstraLabel.text = string.Format("{0} X{1}", IGlobal.DataMgr.GetNameText(def.Value.NameId), Amount);
		}
		
		// Stops any pending Co_RecvAstraEffect so a timer started for an earlier effect cannot
		// hide the one just started. Unity's string StopCoroutine only stops coroutines started by
		// name, which is why both sides use the string form.
		StopCoroutine("Co_RecvAstraEffect");
	}
	
	/// <summary>
	/// Shows the icon and label prepared by SetRecvAstraEffect, starts the three-second hide timer
	/// and plays sound 9012.
	/// </summary>
	public void OnRecvAstraEffect()
	{
		m_AstraSprite.gameObject.SetActive(true);
		m_AstraLabel.gameObject.SetActive(true);
		
		StartCoroutine("Co_RecvAstraEffect");
		IGlobal.SoundAction.PlaySFX(9012, true);
	}
	
	// 이펙트 타이밍 조절 ( 이펙트 타이밍에 맞춰서 아이콘 및 이펙트 지우기 )
	private IEnumerator Co_RecvAstraEffect()
	{
		// After three seconds only the effect object is deactivated.
		yield return new WaitForSeconds(3);
		m_AstraEff.gameObject.SetActive(false);
	}
	
	public void SetCashCount(ushort CashCount)
	{
		m_CashCount = CashCount;
	}
	
	// 보상 획득 시 보상 변화값 처리
	// 값의 변화값을 표기하는 경우와 보상을 받았을때 변화값 2개에 대한 상황이 있으므로 처리
	public void SetFriendShipChange(bool bRecv, int iChangeValue)
	{		
		// Call this before SetFriendShip stores the new value, because both formulas subtract the
		// old m_FriendShip.
		int iChange = 0;
		
		// The label object is activated even when no change is shown below.
		m_FriendshipLabelPos.gameObject.SetActive(true);
		
		// 아스트라 수치 보상을 획득했을때
		if(true == bRecv)
		{
			// On a reward, the gain wraps past the cap. With cap 200, stored 180 and new value 30,
			// the gain is 200 + 30 - 180 = 50.
			if(true == m_FriendShipDef.HasValue)
				iChange = m_FriendShipDef.Value.Friendship + iChangeValue - m_FriendShip;
		}
		else // 아스트라 수치가 변화는 상황
			iChange = iChangeValue - m_FriendShip;

		// The test is on the incoming value rather than on the computed difference.
		if(0 < iChangeValue)
		{
			m_ChangeFriendshipLabel.text = string.Format("+{0}", iChange);
			
			m_FriendshipLabelPos.gameObject.SetActive(true);
			m_FriendshipLabelPos.PlayForward();

			IGlobal.SoundAction.PlaySFX(9014, false);
		}
	}
	
	// NPC 대화창에 답변표시 ( 코멘트 )
	public void SetCommAnser(bool bUpdateCommCell = false)
	{
		// The communion answer label replaces the normal NPC line.
		if(false == m_NpcAstraText.gameObject.activeSelf)
			m_NpcAstraText.gameObject.SetActive(true);
		
		if(true == m_NpcText.gameObject.activeSelf)
			m_NpcText.gameObject.SetActive(false);
		
		// Shows the text for the id stored by SetCommAnser(uint). SetNpc resets that id to 0, so
		// call the uint overload first.
		m_NpcAstraText.text = string.Format("{0}", IGlobal.DataMgr.GetGameText(m_CommAnwerId));
		
		// Refreshes every communion cell so they can reflect the new answer state.
		if(true == bUpdateCommCell)
			m_CommGrid.UpdateAllCellData();
	}
	
	// 교감 대화 ID
	public void SetCommAnser(uint Id)
	{
		// Only stores the id; the bool overload displays it.
		m_CommAnwerId = Id;
	}
	
	// 변화값 재생 확인
	public bool IsFriendshipChangePlay()
	{
		// Returns false only while the tween sits at its start position, so it also returns true
		// once the tween has finished at its end position.
		if(m_FriendshipLabelPos.value == m_FriendshipLabelPos.from)
			return false;
			
		return true;
	}
	
	// 변화값 초기화
	public void ReSetFriendShipChange()
	{
		// Does nothing until the tween has reached its end. A call made mid-play leaves the label
		// running.
		if(m_FriendshipLabelPos.value == m_FriendshipLabelPos.to)
		{
			m_FriendshipLabelPos.ResetToBeginning();
			m_FriendshipLabelPos.gameObject.SetActive(false);
		}
	}
	
	// NPC 기능  ( 퀘스트, 스크립트 ? )
	private void AddNpcFunction( ENPC_FUNCTION Function )
	{
		// Caps the functions at the number of main buttons; for example, with three buttons a
		// fourth function is dropped.
		if(m_NpcMainFunction.Count >= m_MainButtons.Length)
			return;
		
		if(Function == ENPC_FUNCTION.NONE)
			return;
		
		// Using Count as the key keeps the keys contiguous from 0, matching the button indices
		// that SetMainBtns and OnBtnMain iterate.
		m_NpcMainFunction.Add( m_NpcMainFunction.Count, Function );
	}
	
	// NPC하고 연계되어 있는 퀘스트 정보
	private void SetNpcQuest()
	{
		// Lists the quests this NPC can hand out now. Each filter below skips a quest, and the
		// survivors go to m_QuestGrid.
		m_QuestGrid.ClearItem(true);
		List<SQuestDEF> l = IGlobal.DataMgr.GetQuestDefNPC(m_NpcDef.Value.Id);
		if(l != null)
		{
			for(int i = 0; i < l.Count; ++i)
			{
				// 종족 ID와 맞는 퀘스트만 출력
				if(Global.HERO.ObjectInfo.m_Race != l[i].Race
					&& l[i].Race != 0)
					continue;
				
				if(l[i].RepeatType == 1)
					continue;
				
				// 보상을 받을 수 있는 상태면 넘김
				if(Global.QuestMgr.IsRewardStandby(l[i].Id))
					continue;
				
				// 이미 완료한 퀘스트면 넘김
				if(Global.QuestMgr.IsCompleteQuest(l[i].Id))
					continue;
				
				// 이미 받은 퀘스트면 넘김
				if(Global.QuestMgr.IsActiveQuest(l[i].Id))
					continue;
				
				// 이전 퀘스트 조건이 있으면 체크
				if(l[i].PrevQuestId != 0)
				{
					// 이전 퀘스트 완료 조건이 없으면 넘김
					if(!Global.QuestMgr.IsCompleteQuest(l[i].PrevQuestId))
						continue;
				}
				
				// 내 레벨이 퀘스트 레벨 범위를 벗어나면 넘김
				if(Global.HERO.ObjectInfo.m_Lev < l[i].MinLev || Global.HERO.ObjectInfo.m_Lev > l[i].MaxLev)
					continue;
				
				// 리스트에 퀘스트 등록
				AddQuest(l[i]);
			}
		}
		
		// If no quest qualifies, this falls back to DEFAULT. Because this runs inside
		// SetWindow(DIALOGUE), SetWindow re-enters and m_NpcWinType ends as DEFAULT.
		if(m_QuestGrid.MaxCellData == 0)
		{
			// 퀘스트가 없으면 기본 스크립트로
			m_Quest.SetActive(false);
			SetWindow(ENPC_WIN_TYPE.DEFAULT);
		}
		
	}
	
	
	private void AddQuest(SQuestDEF Def)
	{
		// Wraps the quest definition in a grid cell so the quest grid can list it.
		CNcpQuestCellData Data = new CNcpQuestCellData();
		Data.m_QuestId = Def.Id;
		Data.m_Def = Def;
		m_QuestGrid.AddItem(Data, true);
	}
	
	// NPC 메인 버튼 세팅
	private void SetMainBtns()
	{
		for(int i = 0; i < m_MainButtons.Length; ++i)
		{
			if( true == m_NpcMainFunction.ContainsKey(i))
			{
				ENPC_FUNCTION Function;
				Function = m_NpcMainFunction[i];
				// The label text id is 1400 plus the enum value, so a function with value 3 reads
				// interface text 1403.
				string msg = IGlobal.DataMgr.GetInterFaceText( (uint)(1400 + Function) );
				m_MainButtons[i].SetText( msg );
				m_MainButtons[i].gameObject.SetActive( true );
			}
			else
			{
				m_MainButtons[i].gameObject.SetActive( false );
			}
		}
		
		// The button group is shown whenever the button array is non-empty, even if no function
		// was added.
		if(0 != m_MainButtons.Length)
			m_MainBtns.SetActive(true);
	}
	
	// NPC 보상 버튼 세팅
	private void SetTextSubBtns()
	{
		// Paging layout: index 0 is NEXT, 1 is PREV and 2 is SKIP. This needs at least three sub
		// buttons, and rebuilding the map keeps OnBtnSub in step with the labels.
		m_NpcSubFunction.Clear();
		m_SubButtons[0].gameObject.SetActive(true);
		m_SubButtons[0].SetText(602);
		m_NpcSubFunction.Add(0, ENPC_SUB_BTNS.NEXT);
		
		m_SubButtons[1].gameObject.SetActive(true);
		m_SubButtons[1].SetText(601);
		m_NpcSubFunction.Add(1, ENPC_SUB_BTNS.PREV);
		
		m_SubButtons[2].gameObject.SetActive(true);
		m_SubButtons[2].SetText(603);
		m_NpcSubFunction.Add(2, ENPC_SUB_BTNS.SKIP);
		
		m_SubBtns.SetActive(true);
	}
	
	// 버튼 컨트롤 
	private void SetQuestAcceptSubBtns(bool bPrev)
	{
		// Final-page layout for an accepted quest. PREV appears only when earlier pages exist
		// (bPrev), and button 2 is hidden.
		m_NpcSubFunction.Clear();
		m_SubButtons[0].gameObject.SetActive(true);
		m_SubButtons[0].SetText(604);
		m_NpcSubFunction.Add(0, ENPC_SUB_BTNS.QUEST_ACCEPT);
		
		if(true == bPrev)
		{
			m_SubButtons[1].gameObject.SetActive(true);
			m_SubButtons[1].SetText(601);
			m_NpcSubFunction.Add(1, ENPC_SUB_BTNS.PREV);
		}
		else
		{
			// Button 1 is hidden and has no map entry, so OnBtnSub ignores it.
			m_SubButtons[1].gameObject.SetActive(false);				
		}
		
		m_SubButtons[2].gameObject.SetActive(false);
		
		m_SubBtns.SetActive(true);
	}
	
	// 버튼 컨트롤 
	// 보상버튼
	private void SetQuestCompleteSubBtns()
	{
		// All sub buttons are hidden first, so only the reward button at index 0 remains usable.
		m_NpcSubFunction.Clear();
		
		for(int i = 0; i < m_SubButtons.Length; ++i)
			m_SubButtons[i].gameObject.SetActive(false);
		
		// 보상받기 버튼
		m_SubButtons[0].gameObject.SetActive(true);
		m_SubButtons[0].SetText( 605 );
		m_NpcSubFunction.Add(0, ENPC_SUB_BTNS.QUEST_REWARD );
		
		m_SubBtns.SetActive(true);
	}
	
	// 교감 NPC 에 대한 정보 및 초기화
	// 보상 버튼 초기화
	// 교감 버튼 초기화
	// 교감 창으로 넘어감
	private void SetCommunionWindow()
	{
		// Runs from SetWindow after m_NpcWinType is already COMMUNION, which SetCommProgress below
		// needs in order to act.
		m_NpcSubFunction.Clear();
		
		// 보상 버튼 끄기, 교감 끄기, 아스트라 버튼 끄기
		m_NpcText.gameObject.SetActive(false);
		
		// NPC 정보 출력및 변수 초기화
		m_NpcAstraText.gameObject.SetActive(true);
		
		m_CommProgress.SetActive( true );
		
		m_SubBtns.SetActive(false);

		SetCommProgress();
		
		// NPC 정보 가져오기
		// 텍스트
		SNpcFriendshipInfo? affinityInfo = IGlobal.DataMgr.GetNpcFriendshipInfo(m_NpcDef.Value.Id);
		if(affinityInfo.HasValue)
		{
			m_NpcAstraText.text = IGlobal.DataMgr.GetGameText(affinityInfo.Value.friendshipTalkId);
		}
		
		// m_CommState starts at -1, so any state other than 0, including that initial one, opens
		// the gift list.
		if(m_CommState == 0)
		{
			// 교감 리스트 호출
			SetCommunionTalkWindow();
		}
		else
		{
			// 선물 리스트 호출
			SetCommunionGiftWindow();
		}
	}

	/// <summary>
	/// Without a friendship definition, the bar and counter reset to zero. Otherwise, a full ratio
	/// shows only the reward button, and a partial ratio tweens from the bar's current value to the
	/// new one.
	/// </summary>
	private void SetCommProgress()
	{
		// 호출하면 강제로 리셋하는 문제점으로 인해 대화 상태일때만 실행시킨다.
		if(ENPC_WIN_TYPE.COMMUNION != m_NpcWinType)
			return;

		// 아스트라 수치값이 있다면 갱신하고 상태값 추가 갱신
		m_CommPointExp.gameObject.SetActive(false);
		m_AstraRewardBtn.SetActive(false);
		
		if(false == m_FriendShipDef.HasValue)
		{
			m_CommPointExp.gameObject.SetActive(true);
			m_CommPointExp.value = 0;
			m_CommPointExp.ResetToBeginning();
			m_CommProgressLabel.value = 0;
			m_CommProgressLabel.ResetToBeginning();
		}
		else
		{
			float fProgress = ((float)m_FriendShip / ((float)m_FriendShipDef.Value.Friendship));
			
			if(1.0f <= fProgress)
			{
				// 아스트라 수치가 가득 차면 보상 버튼 표시
				m_AstraRewardBtn.SetActive(true);
			}
			else
			{
				m_CommPointExp.gameObject.SetActive(true);
				// from takes the displayed value, and ResetToBeginning then sets value back to it.
				// The counter below therefore starts from the old ratio too.
				m_CommPointExp.from = m_CommPointExp.value;
				m_CommPointExp.to = fProgress;
				m_CommPointExp.ResetToBeginning();		
				m_CommPointExp.PlayForward();

				// The counter works in percent. Moving from 0.4 to 0.75 counts from 40 to 75.
				m_CommProgressLabel.from = m_CommPointExp.value * 100;
				m_CommProgressLabel.to = fProgress * 100;
				m_CommProgressLabel.ResetToBeginning();			
				m_CommProgressLabel.PlayForward();
			}
		}
	}
	
	// 퀘스트 수행시 블루스타와 보상 유물 세팅 ( 클레멘테라 브리드 허용 수치 7개 )
	private void SetQuestReward()
	{
		m_QuestReward.SetActive(true);
		// Loads rewards by the quest's PostRewardId and the hero's class. The list is kept for
		// OnRwdClick.
		m_RwdList = IGlobal.DataMgr.GetQuestRewardList( m_QuestDef.Value.PostRewardId, Global.HERO.ObjectInfo.m_Class );
		
		// All slots are hidden first, so slots left over from a longer earlier list do not stay
		// visible.
		for(int i = 0; i < m_QuestRewardIcons.Length; ++i)
		{
			m_QuestRewardIcons[ i ].gameObject.SetActive( false );
			m_QuestRewardPos[ i ].gameObject.SetActive( false );
		}
		
		for(int i = 0; i < m_RwdList.Count; ++i)
		{
			// Rewards beyond the number of slots are not shown.
			if(i >= m_QuestRewardIcons.Length)
				break;
			
			// 리스트만큼 보상 비주얼 출력 ( 아이템 , 포인터 , 블루 스타, 유물 )
			m_QuestRewardIcons[ i ].gameObject.SetActive( true );
			m_QuestRewardPos[ i ].gameObject.SetActive( true );
			switch((EQUEST_REWARDTYPE)m_RwdList[ i ].Type)
			{
			case EQUEST_REWARDTYPE.EXP:
				// 경험치
				m_QuestRewardIcons[ i ].SetBackSprite( EICON_SPRITE_ID.ICONCUSTOM_EXPERIENCE );
				m_QuestRewardIcons[ i ].SetCount( m_RwdList[ i ].Value );
				break;
			case EQUEST_REWARDTYPE.POINT:
				// 포인트
				m_QuestRewardIcons[ i ].SetPointSprite( (EPOINT_TYPE)m_RwdList[ i ].ObjectId );
				m_QuestRewardIcons[ i ].SetCount( m_RwdList[ i ].Value );
				break;
			case EQUEST_REWARDTYPE.ITEM:
				// 아이템
				SItemDEF? _item = IGlobal.DataMgr.GetItemDef( m_RwdList[ i ].ObjectId );
				
				// If the item definition is missing, the slot stays active but receives no new
				// content.
				if( true == _item.HasValue )
					m_QuestRewardIcons[ i ].SetItem( _item, m_RwdList[ i ].Value, true );
				break;
			case EQUEST_REWARDTYPE.SCENARIO:
			case EQUEST_REWARDTYPE.HONOR:
			case EQUEST_REWARDTYPE.HERO_EXP:
			case EQUEST_REWARDTYPE.C_EXP:
			case EQUEST_REWARDTYPE.DISPATCHSLOT:
				// These reward types are not shown as icons, so their slot is hidden again.
				m_QuestRewardIcons[ i ].gameObject.SetActive( false );
				m_QuestRewardPos[ i ].gameObject.SetActive( false );
				break;
			case EQUEST_REWARDTYPE.BOOTY:
				SBootyDEF? booty = IGlobal.DataMgr.GetBootyDef( m_RwdList[ i ].ObjectId );
				
				if( true == booty.HasValue )
				{
					m_QuestRewardIcons[ i ].SetBooty( booty, m_RwdList[ i ].Value );
				}	
				break;
			default:
				m_QuestRewardIcons[ i ].gameObject.SetActive( false );
				m_QuestRewardPos[ i ].gameObject.SetActive( false );
				Debug.Log( "[ Type : " + m_RwdList[ i ].Type + " ] : That does not support Type." );
				break;
			}
		}
	}
	
	// 보상 본품 UI 출력
	public void OnRwdClick( CBaseIcon Icon )
	{
		// Data is the slot index set in InitWindow, and m_RwdList is only filled by
		// SetQuestReward. Reward types other than the four below do nothing on click.
		int I = (int)Icon.Data;
		
		// 아이템인가
		if(EQUEST_REWARDTYPE.ITEM == (EQUEST_REWARDTYPE)m_RwdList[ I ].Type)
		{
			SItemDEF? _item = IGlobal.DataMgr.GetItemDef( m_RwdList[ I ].ObjectId );
			
			if( false == _item.HasValue )
				return;
			
			Global.ItemMgr.ShowSimpleToolTip( _item, false );
		}
		// 유물인가
		else if(EQUEST_REWARDTYPE.BOOTY == (EQUEST_REWARDTYPE)m_RwdList[ I ].Type)
		{
			SBootyDEF? _booty = IGlobal.DataMgr.GetBootyDef( m_RwdList[ I ].ObjectId );
			
			if( false == _booty.HasValue )
				return;
			
			Global.BootyMgr.ShowToolTip( _booty );
		}
		// 포인트
		else if(EQUEST_REWARDTYPE.POINT == (EQUEST_REWARDTYPE)m_RwdList[ I ].Type)
		{
			// Point tooltips receive the point type from ObjectId and the amount widened to long.
			CCurrencyManager.ShowToolTip( (EPOINT_TYPE)m_RwdList[ I ].ObjectId, (long)m_RwdList[ I ].Value );
		}
		// EXP 물음표 처리
		else if(EQUEST_REWARDTYPE.EXP == (EQUEST_REWARDTYPE)m_RwdList[ I ].Type)
		{
			CCurrencyManager.ShowToolTipExp( (long)m_RwdList[ I ].Value );
		}
	}
	
	// 선택한 버튼에 대한 출력 UI 
	private void SetWindow(ENPC_WIN_TYPE Type)
	{
		// NPC 스크립트 정보가 있을때만
		if(false == m_NpcDef.HasValue)
			return;
		
		//  버튼 정보 초기화
		m_MainBtns.SetActive( false );
		// Every panel is hidden before the new state builds its own panels, so states never
		// overlap.
		m_SubBtns.SetActive( false );
		m_QuestReward.SetActive( false );
		m_NpcText.gameObject.SetActive( false );
		m_NpcAstraText.gameObject.SetActive( false );
		m_Quest.SetActive( false );
		m_CommProgress.SetActive( false );
		m_CommScroll.SetActive( false );
		m_AstraRewardBtn.SetActive(false);
		// Set before dispatch, because SetQuestTextWindow and SetCommProgress check it.
		m_NpcWinType = Type;
		
		switch(Type)
		{
		case ENPC_WIN_TYPE.DIALOGUE:
			SetQuestAcceptWindow();
			break;
		case ENPC_WIN_TYPE.COMPLETE:
			SetQuestCompleteWindow();
			break;
		case ENPC_WIN_TYPE.COMMUNION:
			SetCommunionWindow();
			break;
			// 기본 
		case ENPC_WIN_TYPE.DEFAULT:
			// The heading joins the job name and the NPC name with a space.
			m_NpcName.text = IGlobal.DataMgr.GetNameText( m_NpcDef.Value.JobNameId ) + " " + IGlobal.DataMgr.GetNameText( m_NpcDef.Value.NameId );
			m_NpcText.text = IGlobal.DataMgr.GetGameText(m_NpcDef.Value.TalkId);
			m_NpcText.gameObject.SetActive(true);
			
			SetMainBtns();
			
			break;		
		}
	}
	
	// 퀘스트 바로 받을 수있는 NPC
	private void SetQuestAcceptWindow()
	{
		m_Quest.SetActive(true);
		// SetNpcQuest may switch the window back to DEFAULT when no quest qualifies.
		SetNpcQuest();
	}
	
	// 퀘스트 완료
	private void SetQuestCompleteWindow()
	{
		// Used only for the COMPLETE state; m_QuestDef must already hold the quest to finish.
		m_NpcName.text = IGlobal.DataMgr.GetNameText( m_NpcDef.Value.JobNameId ) + " " + IGlobal.DataMgr.GetNameText( m_NpcDef.Value.NameId );
		SetQuestTextWindow();
	}
	
	// 완료 QUEST 혹은 수락 가능 QUEST 에 대한 WINDOW 호출 셋팅
	private void SetQuestTextWindow()
	{
		// Only DIALOGUE and COMPLETE have text chains, and m_QuestDef must hold a value for
		// either.
		if( m_NpcWinType != ENPC_WIN_TYPE.DIALOGUE && 
			m_NpcWinType != ENPC_WIN_TYPE.COMPLETE )
			return;

		m_CurTextId = 0;
		m_TextList.Clear();
		
		uint NextTalkId = 0;
		
		// 퀘스트 수락에 대한 텍스트를 출력할때
		if(ENPC_WIN_TYPE.DIALOGUE == m_NpcWinType)
			NextTalkId = m_QuestDef.Value.AcceptTextId;
		// 퀘스트 완료에 대한 텍스트를 출력할때
		else if(ENPC_WIN_TYPE.COMPLETE == m_NpcWinType)
			NextTalkId = m_QuestDef.Value.ComplateTextId;
		
		// Follows LinkId until it reaches 0 or a missing entry. For example, start 100 links to
		// 101, which links to 0, giving two pages.
		while(0 != NextTalkId)
		{
			// 텍스트를 받아서 리스트만큼 출력할수 있게 작업
			STextList? TL = IGlobal.DataMgr.GetGameTextList( NextTalkId );
			if(true == TL.HasValue)
			{
				m_TextList.Add( TL );
				NextTalkId = TL.Value.LinkId;
			}
			else
				break;
		}
		
		// With an empty chain the text stays hidden, but the paging buttons below still appear and
		// do nothing.
		if(0 != m_TextList.Count)
		{
			m_NpcText.gameObject.SetActive(true);		
			m_NpcText.text = m_TextList[ m_CurTextId ].Value.Text;
		}
        
		// 리스트가 1일때 보상,버튼, 값 세팅
		if(1 == m_TextList.Count)
		{
			SetQuestReward();
			
			if( ENPC_WIN_TYPE.DIALOGUE == m_NpcWinType)
				SetQuestAcceptSubBtns(false);
			else if( ENPC_WIN_TYPE.COMPLETE == m_NpcWinType)
				SetQuestCompleteSubBtns();
		}
		else
			SetTextSubBtns();
	}
	
	// 스킵 
	private void SetSkipText()
	{
		if(0 != m_TextList.Count)
		{
			// Skip jumps to the last page and shows the same final layout as reaching it with
			// Next, including PREV.
			m_CurTextId = m_TextList.Count - 1;
			m_NpcText.text = m_TextList[ m_CurTextId ].Value.Text;
		}
		
		SetQuestReward();
		
		if(ENPC_WIN_TYPE.DIALOGUE == m_NpcWinType)
			SetQuestAcceptSubBtns(true);
		else if(ENPC_WIN_TYPE.COMPLETE == m_NpcWinType)
			SetQuestCompleteSubBtns();
	}
	
	// 다음 대화창
	private void SetNextText()
	{
		// With three pages, Next moves from 0 to 1 and only changes text; moving from 1 to 2 also
		// shows rewards and the final buttons.
		if(m_CurTextId < m_TextList.Count - 1)
		{
			m_CurTextId += 1;
			m_NpcText.text = m_TextList[ m_CurTextId ].Value.Text;
		}
		
		if(m_CurTextId == m_TextList.Count - 1)
		{
			SetQuestReward();
			
			if(ENPC_WIN_TYPE.DIALOGUE == m_NpcWinType)
				SetQuestAcceptSubBtns(true);
			else if(ENPC_WIN_TYPE.COMPLETE == m_NpcWinType)
				SetQuestCompleteSubBtns();
		}
	}
	
	// 이전 대화창 ( 보상 항목 해제 )
	private void SetPrevText()
	{
		// On page 0 nothing happens. Leaving the last page hides the rewards and restores the
		// paging buttons.
		if(m_CurTextId > 0)
		{
			if(m_CurTextId == m_TextList.Count - 1)
			{
				m_QuestReward.SetActive(false);
				SetTextSubBtns();
			}
			
			m_CurTextId -= 1;
			m_NpcText.text = m_TextList[ m_CurTextId ].Value.Text;
		}
	}
	
	// 교감 버튼을 누른 상태에서 출력될 UI 리스트 ( 선물 / 대화 )

	// 대화
	private void SetCommunionTalkWindow()
	{
		m_SubBtns.SetActive(false);
		
		// 스크롤바 출력, 리스트 비우기
		m_CommScroll.SetActive(true);
		
		// ClearItem and AddItem both pass false, and a single UpdateAllCellData refreshes the grid
		// at the end.
		m_CommGrid.ClearItem(false);

		m_CommTypeName.text = IGlobal.DataMgr.GetInterFaceText(611);
		
		// 교감 리스트 만들기 ( 쓰다듬기 , 귓속말 )
		for(int i = 1; i < 4; ++i)
		{
			CNpcCommonData commData = new CNpcCommonData();
			commData.m_CommType = ENPCCOMM_TYPE.TALK;
			commData.m_TalkType = (ENPC_COMM_TALKTYPE)i;
			commData.m_NpcId = m_Npc.ObjectIdentity.m_Id;
			commData.m_NpcScriptId = m_NpcDef.Value.Id;
			
			m_CommGrid.AddItem(commData, false);
		}
		
		m_CommGrid.UpdateAllCellData();
	}
	
	// 선물
	private void SetCommunionGiftWindow()
	{
		m_SubBtns.SetActive(false);

		// 스크롤바 출력, 리스트 비우기
		m_CommScroll.SetActive(true);
		
		m_CommGrid.ClearItem(false);

		m_CommTypeName.text = IGlobal.DataMgr.GetInterFaceText(612);
		
		// Without a friendship definition or gift list, the grid stays empty apart from its title.
		if(false == m_FriendShipDef.HasValue)
			return;

		// 선물 리스트 보기
		List<SNpcFriendshipGift> l = null;
		l = IGlobal.DataMgr.GetNpcFriendshipGiftList(m_FriendShipDef.Value.GiftId);	
		
		if(null == l)
			return;
		
		// List 보여줌
		for(int i = 0; i < l.Count; ++i)
		{
			CNpcCommonData commData = new CNpcCommonData();
			commData.m_CommType = ENPCCOMM_TYPE.GIFT;
			commData.m_TalkType = ENPC_COMM_TALKTYPE.NONE;
			commData.m_NpcId = m_Npc.ObjectIdentity.m_Id;
			commData.m_NpcScriptId = m_NpcDef.Value.Id;
			commData.m_GiftData = l[i];

			m_CommGrid.AddItem(commData, false);
		}
		
		m_CommGrid.UpdateAllCellData();
	}
	
	// 가능한 퀘스트 리스트 중에 선택했을경우
	public void OnCellClick(SQuestDEF Def)
	{
		// Sets the state directly instead of going through SetWindow, so only the quest list is
		// hidden. DIALOGUE must be set before SetQuestTextWindow, whose check would otherwise
		// return.
		m_QuestDef = Def;
		
		m_Quest.SetActive(false);
		
		m_NpcWinType = ENPC_WIN_TYPE.DIALOGUE;	
		
		SetQuestTextWindow();
	}
	
	// 닫기
	public void OnBtnClose()
	{
		// The stack pop happens here only when OnActive(true) pushed this window and no other path
		// has popped it yet.
		if(isOpenPopup)
		{
			isOpenPopup = false;
			Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.NpcWindow);
		}
		
		SetActiveWindow(false);
		Global.NoticePopupMgr.ShowSystemNoticePopup();

		// Calls ActiveWindow for the guide window whenever guide data exists.
		if (Global.GameMgr.m_GuideData != null)
			Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow, false);
	}
	
	public void OnBtnMain(CButtonControl Btn)
	{
		//메인 기능 버튼 세팅
		for(int i = 0; i < m_MainButtons.Length; ++i)
		{
			// Maps the pressed button back to its index. Buttons without a stored function do
			// nothing.
			if(m_MainButtons[ i ] == Btn && true == m_NpcMainFunction.ContainsKey(i))
			{
				MainFunction(m_NpcMainFunction[i]);
			}
		}
	}
	
	// 서브 기능
	public void OnBtnSub(CButtonControl Btn)
	{
		for(int i = 0; i < m_SubButtons.Length; ++i)
		{
			// Only buttons present in m_NpcSubFunction respond, so hidden or unassigned buttons
			// are ignored.
			if(m_SubButtons[i] == Btn && true == m_NpcSubFunction.ContainsKey( i ))
			{
				SubFunction(m_NpcSubFunction[ i ]);
			}
		}
	}
	
	// 아스트라 레벨 변경시 보상을 보여주기 위한 버튼
	public void OnBtnReward()
	{
		
		// Skipped while the NPC network lock is held. SetFriendShip also calls this once the bar
		// is full.
		if(false == Global.NetworkMgr.IsNetLock(ENET_LOCK.NPC))
			Global.NetworkMgr.ReqNpcFriendshipReward(m_Npc.ObjectIdentity.m_Id);
	}
	
	// 반환값 없이 버튼에 따른 기능만 수행
	public void MainFunction( ENPC_FUNCTION Function )
	{
		// 메인 버튼 기능
		switch(Function)
		{
		// Function values not listed in this switch, including those cast from FuncId in SetNpc,
		// fall through with no effect.
		case ENPC_FUNCTION.SHOP:
			// 상점
			Global.NetworkMgr.ReqNpcShopItemList(m_Npc.GetId(), 0);
			break;
		case ENPC_FUNCTION.DIALOGUE:
			// 대화
			SetWindow(ENPC_WIN_TYPE.DIALOGUE);
			break;
		case ENPC_FUNCTION.FRIENDSHIP:
			// 교감
			SetWindow(ENPC_WIN_TYPE.COMMUNION);
			break;
		case ENPC_FUNCTION.WARE_HOUSE:
			{
				// 창고 열기
				CHeroMenuWindow window = Global.WindowMgr.GetDynamicWindow< CHeroMenuWindow >( EWINDOW_ID.HeroMenuWindow );
				
				if(window != null)
				{
					// Activates the hero menu if it is inactive, then opens the warehouse for this
					// NPC's object id.
					if(window.IsActive() == false)
					{
						window.SetActiveWindow(true);
					}
					
					window.OnShowWarehouse(m_Npc.ObjectIdentity.m_Id);
				}
				
				break;
			}
		}
	}
	
	public void SubFunction( ENPC_SUB_BTNS Function )
	{
		// 서브 버튼 기능
		switch(Function)
		{
		case ENPC_SUB_BTNS.CLOSE:
			// 닫기
			SetActiveWindow(false);
			break;
		case ENPC_SUB_BTNS.PREV:
			// 이전
			SetPrevText();
			break;
		case ENPC_SUB_BTNS.NEXT:
			// 다음
			SetNextText();
			break;
		case ENPC_SUB_BTNS.SKIP:
			// 스킵 (건너뛰기)
			SetSkipText();
			break;
		case ENPC_SUB_BTNS.QUEST_ACCEPT:
			// 퀘스트 수락
			if(false == Global.NetworkMgr.IsNetLock(ENET_LOCK.QUEST))
			{
				// 대화 윈도우 내부를 더블클릭 알고리즘으로 하기위해 여기서 처리
				Global.WindowMgr.WaitingWindow.Play(true, true);
				// m_QuestDef must hold a value; it is set by OnCellClick, SetNpc or ClearQuest
				// before these buttons appear.
				Global.NetworkMgr.ReqAddQuest(m_QuestDef.Value.Id);
			}
			break;
		case ENPC_SUB_BTNS.QUEST_REWARD:
			// 퀘스트 보상
			if(false == Global.NetworkMgr.IsNetLock(ENET_LOCK.QUEST))
			{
				// 대화 윈도우 내부를 더블클릭 알고리즘으로 하기위해 여기서 처리
				Global.WindowMgr.WaitingWindow.Play(true, true);
				Global.NetworkMgr.ReqQuestReward(m_QuestDef.Value.Id);
			}
			break;
		case ENPC_SUB_BTNS.COMMUNION_GIFT:
			// 교감 선물
			SetCommunionGiftWindow();
			break;
		case ENPC_SUB_BTNS.COMMUNION_TALK:
			// 교감 대화
			SetCommunionTalkWindow();
			break;
		}     
	}
	
	// 퀘스트 닫힘
	public void ClearQuest()
	{
		// 이전 퀘스트가 끝났으니 제거함
		if(false == m_QuestDef.HasValue)
			return;
		
		// After a quest closes, a quest waiting for its reward at this NPC takes priority.
		// Otherwise the next quest in the chain can open, and if neither applies the window
		// closes.
		ushort RewardQuestId = Global.QuestMgr.IsRewardStandbyNPC( m_Npc.ObjectInfo.m_Race );
		// Fetched even when NextQuestId is 0, but only read when it is non-zero.
		SQuestDEF? QuestDef = IGlobal.DataMgr.GetQuestDef( m_QuestDef.Value.NextQuestId );		
		
		if(RewardQuestId != 0)
		{
			m_QuestDef = IGlobal.DataMgr.GetQuestDef(RewardQuestId);
			SetWindow( ENPC_WIN_TYPE.COMPLETE );
		} 
		else
		{
			if(m_QuestDef.Value.NextQuestId != 0 && Global.QuestMgr.IsCompleteQuest(m_QuestDef.Value.Id))
			{
				// The next quest opens here only if its OrderNpcId equals this NPC's m_Race and
				// the hero meets its level range and previous quest.
				if(QuestDef.HasValue && QuestDef.Value.OrderNpcId == m_Npc.ObjectInfo.m_Race)
				{
					if(Global.HERO.ObjectInfo.m_Lev >= QuestDef.Value.MinLev && 
						Global.HERO.ObjectInfo.m_Lev <= QuestDef.Value.MaxLev &&
						Global.QuestMgr.IsCompleteQuest( QuestDef.Value.PrevQuestId )
						)
					{
						m_NpcWinType = ENPC_WIN_TYPE.DIALOGUE;
						// 퀘스트 시작 수락 대사창 호출
						OnCellClick(QuestDef.Value);
						
						// Hides every reward slot after the dialogue is built, including slots
						// that a single-page dialogue just filled.
						for(int i = 0; i < m_QuestRewardPos.Length; ++i)
							m_QuestRewardPos[ i ].gameObject.SetActive(false);
					}
					else
						SetActiveWindow(false);
				}
				else
					SetActiveWindow(false);
			}
			else
			{
				// The window stays open only when the quest can still be received from this NPC;
				// otherwise it closes.
				if(!Global.QuestMgr.IsWillRecvQuest(m_QuestDef.Value.Id) ||
					m_QuestDef.Value.OrderNpcId != m_Npc.ObjectInfo.m_Race)
				{
					SetActiveWindow(false);
				}	
			}
		}
	}
	
	public bool SetTimer( float Timer, System.Action< bool > TimerCall )
	{
		// Replaces any running timer. The interval and callback are read when Co_Timer starts, and
		// the method always returns true.
		m_Timer = Timer;
		m_TimerCall = TimerCall;
		
		StopCoroutine("Co_Timer");
		StartCoroutine("Co_Timer");
		return true;
	}
	
	public bool ResetTimer(bool bCallBack = true)
	{
		// Gives the pending callback a final call with false before the timer is cleared.
		if ( bCallBack && m_TimerCall != null )
		{
			m_TimerCall( false );
		}
		
		StopCoroutine("Co_Timer");
		m_Timer = 0f;
		m_TimerCall = null;
		return true;
	}
	
	System.Action< bool > m_TimerCall;
	float m_Timer = 0f;
	
	IEnumerator Co_Timer()
	{
		// The wait object is built once, so changing m_Timer has no effect until SetTimer restarts
		// the coroutine.
		WaitForSeconds Wait = new WaitForSeconds( m_Timer );
		
		// Repeats until stopped, calling the callback with true after each interval.
		while(true)
		{
			yield return Wait;
			
			if( m_TimerCall != null )
			{
				m_TimerCall( true );
			}
		}
	}
	
	public UnityEngine.Vector3 GetGuideUIPos()
	{
		// Uses the first sub button's Background sprite and logs an error with Vector3.zero when
		// it is missing.
		Transform background = m_SubButtons[ 0 ].transform.Find( "Background" );
		if ( background == null )
		{
			Debug.LogError( "FindChild...Backgound == null" );
			return Vector3.zero;
		}
		
		UISprite uiwidget = background.GetComponent<UISprite>();
		if ( uiwidget == null )
		{
			Debug.LogError( "GetComponent<UISprite>() == null" );
			return Vector3.zero;
		}
		
		UISprite bg = background.GetComponent<UISprite>();
		
		// Assumes the guide window is active, since its block area is used without a check.
		// Returns the sprite's bounds centre relative to that area.
		CGuideWindow guideWindow = Global.WindowMgr.GetActiveWindow< CGuideWindow >( EWINDOW_ID.GuideWindow );
		
		return bg.CalculateBounds( guideWindow.m_BlockArea.transform ).center;
	}	
}
