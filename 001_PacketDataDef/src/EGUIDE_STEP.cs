using UnityEngine;

/// <summary>
/// Every step is numbered implicitly from None at 0, so inserting or reordering a step shifts the
/// value of every step after it.
/// </summary>
public enum EGUIDE_STEP
{
	/// <summary>
	/// None is 0 and so is the default step.
	/// </summary>
	None,

	/// <summary>
	/// The begin steps and the quest steps form one run, and Guide_End sits within it rather than
	/// at the end of the enum.
	/// </summary>
	Guide_Begin,				///< 가이드 시작!!
	Guide_NPCTalk_Start,		///< NPCTalk부터 시작!! (근거리)
	Guide_NPCTalk_OpenBtn,		///< NPC대화창 열기
	Guide_NPCTalk_Next,			///< NPC대화창 넘기기

	Quest_None,					///< 퀘스트 가이드 시작
	Quest_Disable,				///< 퀘스트 가이드 일시정지!!
	Quest_OnOffLeftQuestWindow, ///< 계속하려면 왼쪽 [진행중인 퀘스트]를 눌러주세요.
	Quest_LeftWindow,			///< 왼쪽 퀘스트창 열림
	Quest_NpcTalk,				///< NPC 대화창 
	Quest_Move_Map,				///< 맵이동 열려야함
	Quest_Load_Map,				///< 맵이동 로딩중
	Quest_Move_Map_UseItem,		///< 맵이동 열려야함 (아이템)
	Quest_UseItem,				///< 아이템사용하여맵이동
	Quest_LeftWindowWillRecvQuest,	///< 왼쪽에 [받을수있는퀘스트]가 있을 경우
	Quest_WaitLimitLevel,			///< 퀘스트 가능 레벨 대기중
	/// <summary>
	/// Guide_End is not the highest step, so the navigation steps and every tutorial after them
	/// have values greater than it.
	/// </summary>
	Guide_End,						///< 가이드 끝
	Quest_Navigation_Start,			///< 네비게이션으로 퀘스트 진행하기 시작
	Quest_Navigation_NpcTalk,		///< 네비게이션으로 퀘스트 진행하기 NPC 대화
	Quest_Navigation_NpcTalk_End,	///< 네비게이션으로 퀘스트 진행하기 NPC 대화 끝
	Quest_Navigation_close,			///< 네비게이션으로 기존 퀘스트 어떤건지 확인
	/// <summary>
	/// From here on each tutorial is a block of steps in a fixed order: start, NPC talk, NPC talk
	/// end, menu button, the screen's own steps, then close.
	/// </summary>
	Equipment_Start,				///< 장비 장착 시작
	Equipment_UI_GuideNPCTalk,		///< 장비 장착 엔피시대화
	Equipment_UI_GuideNPCTalk_End,	///< 장비 장착 엔피시대화엔드
	Equipment_UI_HomeButton,		///< 장비 장착 캐릭터메뉴 선택
	Equipment_UI_Inventory_Open,	///< 장비 장착 인벤토리 오픈
	Equipment_UI_Inventory_Click_EquipItem,		///< 장비 장착 인벤토리 장비 아이템 클릭
	Equipment_UI_Inventory_Tooltip_Click_EquipButton, 	///< 장비 장착 인벤토리 툴팁 장착버튼 클릭
	Equipment_UI_Inventory_Close,		///< 장비 장착 인벤창 닫기
	QuickSlot_Start,		///< 퀵슬롯 등록 시작
	QuickSlot_UI_GuideNPCTalk,		///< 퀵슬롯 등록 엔피시대화
	QuickSlot_UI_GuideNPCTalk_End,	///< 퀵슬롯 등록 엔피시대화엔드
	QuickSlot_UI_HomeButton,		///< 퀵슬롯 등록 캐릭터메뉴 선택
	QuickSlot_UI_Inventory_Open,	///< 퀵슬롯 등록 인벤토리 오픈
	QuickSlot_UI_Inventory_Click_PotionItem,		///< 퀵슬롯 등록 인벤토리 포션 아이템 클릭
	QuickSlot_UI_Inventory_Tooltip_Click_QuickSlotButton, 	///< 퀵슬롯 등록 인벤토리 툴팁 퀵슬롯 등록 버튼 클릭
	QuickSlot_UI_Inventory_Close,		///< 퀵슬롯 등록 인벤창 닫기
	/// <summary>
	/// The skill block has more screen steps than the other tutorials, so its close step comes
	/// later relative to its start.
	/// </summary>
	LearnSkill_Start,		///< 스킬 배우기
	LearnSkill_UI_GuideNPCTalk,		///< 스킬 배우기 엔피시대화
	LearnSkill_UI_GuideNPCTalk_End,	///< 스킬 배우기 엔피시대화엔드
	LearnSkill_UI_HomeButton,		///< 스킬 배우기 홈버튼
	LearnSkill_UI_Skill_Open,		///< 스킬 배우기 스킬창 오픈
	LearnSkill_UI_Skill_Click_ActiveSkill,		///< 스킬 배우기 액티브스킬 클릭
	LearnSkill_UI_Skill_Click_LearnSkillButton,		///< 스킬 배우기 스킬배우기 클릭
	LearnSkill_UI_Skill_Click_MsgBox_OK_Button,		///< 스킬 배우기 메세지박스 OK 누르기
	LearnSkill_UI_Skill_Click_EditQuickSlotButton,		///< 스킬 배우기 버튼누르기
	LearnSkill_UI_Skill_Click_ActiveSkill2,		///< 스킬 배우기 스킬 슬롯1번 누르기
	LearnSkill_UI_Skill_Click_Empty_QuickSlotButton,		///< 스킬 배우기 스킬창에 끌어다 놓기
	LearnSkill_UI_Skill_OKButton,		///< 스킬 배우기 스킬창 OK버튼 클릭
	LearnSkill_UI_Skill_Close,		///< 스킬 배우기 스킬창 닫기

	Item_Enhanced_Start,		///< 강화 하기
	Item_Enhanced_GuideNPCTalk,		///< 강화 하기 엔피시대화
	Item_Enhanced_GuideNPCTalk_End,	///< 강화 하기 엔피시대화엔드
	Item_Enhanced_HomeButton,		///< 강화 하기 홈버튼
	Item_Enhanced_UI_Inventory_EquipButton,		///< 강화 하기 인벤토리 장비버튼
	Item_Enhanced_UI_Inventory_EquipButton_Wait,		///< 강화 하기 인벤토리 장비버튼 끝까지 누르기!!
	Item_Enhanced_UI_Inventory_Click_Item,		///< 강화 하기 강화 할 아이템 선택
	Item_Enhanced_UI_EnhancedButton,		///< 강화 하기 강화버튼
	Item_Enhanced_UI_EnhancedEnd,		///< 강화 하기 강화 끝
	Item_Enhanced_UI_Close,		///< 강화 하기 닫기

	Item_Decompose_Start,		///< 분해 하기
	Item_Decompose_GuideNPCTalk,		///< 분해 하기 엔피시대화
	Item_Decompose_GuideNPCTalk_End,	///< 분해 하기 엔피시대화엔드
	Item_Decompose_HomeButton,		///< 분해 하기 홈버튼
	Item_Decompose_UI_Inventory_EquipButton,		///< 분해 하기 인벤토리 장비버튼
	Item_Decompose_UI_Inventory_EquipButton_Wait,		///< 분해 하기 인벤토리 장비버튼 끝까지 누르기!!
	Item_Decompose_UI_Inventory_Click_Item,		///< 분해 하기 분해 할 아이템 선택
	Item_Decompose_UI_DecomposeButton,		///< 분해 하기 분해버튼
	Item_Decompose_UI_DecomposeEnd,		///< 분해 하기 분해 끝
	Item_Decompose_UI_Close,		///< 분해 하기 닫기

	Wing_Start,		///< 날개 획득 시작
	Wing_GuideNPCTalk,		///< 날개 획득 엔피시대화
	Wing_GuideNPCTalk_End,	///< 날개 획득 엔피시대화엔드
	Wing_HomeButton,		///< 날개 획득 캐릭터메뉴 선택
	Wing_UI_Open,		///< 날개창 열기
	Wing_UI_End,		///< 날개창 완료
	Wing_UI_Close,		///< 날개창 닫기

	/// <summary>
	/// Territory goes straight from UI open to close, with no end step of its own.
	/// </summary>
	Territory_Start,			/// 영지전으로 모험 하기 시작
	Territory_GuideNPCTalk,		/// NPC대화 하세요
	Territory_GuideNPCTalk_End,	/// NPC대화 끝
	Territory_HomeButton,		/// 홈버튼 선택 영지전 누르기
	Territory_UI_Open,			/// 영지전  UI 노출
	Territory_UI_Close,			/// 영지전 UI 닫기

	Dungeon_Start,				///< 던전 목록 열기 시작
	Dungeon_GuideNPCTalk,		///< 던전 목록 열기 대화 시작
	Dungeon_GuideNPCTalk_End,   ///< 던전 목록 열기 대화 끝
	Dungeon_HomeButton,			///< 홈버튼 선택 던전 누르기
	Dungeon_UI_Open,			///< 던전 UI 보여주기
	Dungeon_UI_End,				///< 던전 UI 안내 끝
	Dungeon_UI_Close,			///< 던전 UI 닫기

	Event_Dungeon_Start,		///< 이벤트 던전 목록 열기 시작
	Event_Dungeon_GuideNPCTalk,		///< 이벤트 던전 목록 열기 대화 시작
	Event_Dungeon_GuideNPCTalk_End,   ///< 이벤트 던전 목록 열기 대화 끝
	Event_Dungeon_HomeButton,	///< 이벤트 던전 홈버튼
	Event_Dungeon_UI_Open,		///< 이벤트 던전 UI 보여주기
	Event_Dungeon_UI_End,		///< 이벤트 던전 UI 안내 끝
	Event_Dungeon_UI_Close,		///< 이벤트 던전 닫기

	Astra_Start,				///< 아스트라 시작
	Astra_GuideNPCTalk,			///< 아스트라 대화 시작
	Astra_GuideNPCTalk_End,		///< 아스트라 대화 끝
	Astra_HomeButton,			///< 홈버튼 선택 아스트라 누르기
	Astra_UI_Open,				///< 아스트라 UI 보여주기
	Astra_UI_End,				///< 아스트라 안내 끝
	Astra_UI_Close,				///< 아스트라창 닫기

	Item_Craft_Start,				///< 아이템제조 시작
	Item_Craft_GuideNPCTalk,		///< 아이템제조 대화 시작
	Item_Craft_GuideNPCTalk_End,	///< 아이템제조 대화 끝
	Item_Craft_HomeButton,			///< 홈버튼 선택 아이템제조 누르기
	Item_Craft_UI_Open,				///< 아이템제조 UI 보여주기
	Item_Craft_UI_End,				///< 아이템제조 안내 끝
	Item_Craft_UI_Close,			///< 아이템제조 닫기

	/// <summary>
	/// The transform and link button blocks use a button step where the other tutorials use their
	/// menu button step.
	/// </summary>
	Trans_Button_Start,
	Trans_Button_UI_GuideNPCTalk,
	Trans_Button_UI_GuideNPCTalk_End,
	Trans_Button_UI_Button,
	Trans_Button_UI_End,
	Trans_Button_UI_Close,

	Link_Button_Start,					///< 링크버튼 scene2다이얼 타입 보여주기
	Link_Button_UI_GuideNPCTalk,		///< 링크버튼 말출력
	Link_Button_UI_GuideNPCTalk_End,	///< 링크버튼 scene2다이얼 끄기
	Link_Button_UI_Button,				///< 링크버튼 다음버튼누르기
	Link_Button_UI_End,					///< 링크버튼 다음씬으로 이동
	Link_Button_UI_Close,

	Monster_Collect_Start,
	Monster_Collect_GuideNPCTalk,
	Monster_Collect_GuideNPCTalk_End,
	Monster_Collect_HomeButton,			///< 몬스터장부
	Monster_Collect_UI_Open,			///< 몬스터장부 보여주기
	Monster_Collect_UI_End,				///< 몬스터장부 다끝
	Monster_Collect_UI_Close,			///< 몬스터장부 닫기

	/// <summary>
	/// Pet goes from UI open to close, with no end step of its own.
	/// </summary>
	Pet_Start,							///< 펫선택
	Pet_GuideNPCTalk,
	Pet_GuideNPCTalk_End,
	Pet_HomeButton,						///< 홈버튼
	Pet_UI_Open,						///< 펫창 보여주기
	Pet_UI_Close,						///< 펫창 닫기

	/// <summary>
	/// Descent is the last block, so a new tutorial added after it does not renumber any existing
	/// step.
	/// </summary>
	Descent_Collect_Start,
	Descent_Collect_GuideNPCTalk,
	Descent_Collect_GuideNPCTalk_End,
	Descent_Collect_HomeButton,			///< 방어구 장부
	Descent_Collect_UI_Open,			///< 방어구 장부 보여주기
	Descent_Collect_UI_End,				///< 방어구 장부 다끝
	Descent_Collect_UI_Close,			///< 방어구 장부 닫기,
	STEP_24,
	STEP_32,
	STEP_27,
	STEP_35,
	STEP_48,
	STEP_58,
	STEP_68,
	STEP_40,
	STEP_93,
	STEP_86,
	STEP_73,
	STEP_100,
	STEP_80,
	STEP_53,
	STEP_63,
	STEP_107,
	STEP_126,
	STEP_133,
	STEP_139,
	STEP_25,
	STEP_33,
	STEP_28,
	STEP_36,
	STEP_82,
	STEP_49,
	STEP_59,
	STEP_69,
	STEP_41,
	STEP_94,
	STEP_87,
	STEP_101,
	STEP_74,
	STEP_54,
	STEP_64,
	STEP_108,
	STEP_81,
	STEP_127,
	STEP_134,
	STEP_140,
	EGUIDE_ITEM_DECOMPOSE_2_UI_INVEN_USE_4,
	EGUIDE_MOVE_UI_INVEN_USE_4,
	EGUIDE_ITEM_ENHANCED_2_UI_INVEN_USE_4,
	EGUIDE_ITEM_COMPOSE_2_UI_INVENTORY_3,
	EGUIDE_ITEM_POLISHING_2_UI_INVEN_USE_4,
	EGUIDE_ITEM_POLISHING_4_UI_INVENTORY_USE_6,
	EGUIDE_ITEM_POLISHING_6_UI_INVENTORY_USE_6,
	EGUIDE_ITEM_QUICK_ITEM_SHOP_2_REFORGE_4,
	DUNGEON_HELP_CLICK,
	DUNGEON_HELP_EXIT,
	MAIN_QUEST_227_239,
	MAIN_QUEST_240_251,
	MAIN_QUEST_307_317,
	MAIN_QUEST_318_336,
	MAIN_QUEST_337_345,
	MAIN_QUEST_497_508,
	STEP_128,
	STEP_129,
	EGUIDE_STEP_57,
	EGUIDE_STEP_67,
	EGUIDE_STEP_141,
	EGUIDE_STEP_109,
	EGUIDE_STEP_142,
	EGUIDE_STEP_110,
	eGUIDE_TRANSFORM_BTN,
	eGUIDE_TRANSFORM_BTN_OPEN,
	STEP_43,
	// The guide window walks each guide's steps by +1 from its _START (or the older _Start above) to its _END and tells the
	// guides apart by these ranges, so each block stays whole and the blocks follow in the order CGuideWindow.NextStep tests them.
	EQUIP_START,
	EQUIP_NPC_TALK,
	EQUIP_HOME,
	EQUIP_MENU,
	EQUIP_INVENTORY,
	EQUIP_ITEM_INFO,
	EQUIP_CLOSE,
	EQUIP_END,
	QUICKSLOT_NPC_TALK,
	QUICKSLOT_HOME,
	QUICKSLOT_MENU,
	QUICKSLOT_INVENTORY,
	QUICKSLOT_ITEM_INFO,
	QUICKSLOT_CLOSE,
	QUICKSLOT_END,
	SKILL_NPC_TALK,
	SKILL_HOME,
	SKILL_MENU,
	SKILL_SELECT,
	SKILL_MSGBOX,
	SKILL_LEARN,
	SKILL_SLOT_TAB,
	SKILL_SLOT_SELECT,
	SKILL_SLOT_SET,
	SKILL_SLOT_SET2,
	SKILL_END,
	ENHANCE_START,
	ENHANCE_NPC_TALK,
	ENHANCE_HOME,
	ENHANCE_MENU,
	ENHANCE_TAB,
	ENHANCE_TAB_SELECT,
	ENHANCE_INVENTORY,
	ENHANCE_WORKSHOP,
	ENHANCE_CLOSE,
	ENHANCE_END,
	DECOMPOSE_NPC_TALK,
	DECOMPOSE_HOME,
	DECOMPOSE_MENU,
	DECOMPOSE_TAB,
	DECOMPOSE_TAB_SELECT,
	DECOMPOSE_INVENTORY,
	DECOMPOSE_WORKSHOP,
	DECOMPOSE_CLOSE,
	DECOMPOSE_END,
	WING_NPC_TALK,
	WING_HOME,
	WING_MENU,
	WING_NPC_TALK2,
	WING_WINDOW,
	WING_END,
	TERRITORY_NPC_TALK,
	TERRITORY_HOME,
	TERRITORY_MENU,
	TERRITORY_NPC_TALK2,
	TERRITORY_END,
	DUNGEON_NPC_TALK,
	DUNGEON_HOME,
	DUNGEON_MENU,
	DUNGEON_NPC_TALK2,
	DUNGEON_WINDOW,
	DUNGEON_END,
	EVENTDUNGEON_NPC_TALK,
	EVENTDUNGEON_HOME,
	EVENTDUNGEON_MENU,
	EVENTDUNGEON_NPC_TALK2,
	EVENTDUNGEON_WINDOW,
	EVENTDUNGEON_END,
	ASTRA_NPC_TALK,
	ASTRA_HOME,
	ASTRA_MENU,
	ASTRA_NPC_TALK2,
	ASTRA_WINDOW,
	ASTRA_END,
	CRAFT_NPC_TALK,
	CRAFT_HOME,
	CRAFT_MENU,
	CRAFT_NPC_TALK2,
	CRAFT_WINDOW,
	CRAFT_END,
	QUESTNAVI_START,
	QUESTNAVI_NPC_TALK,
	QUESTNAVI_CLICK,
	QUESTNAVI_END,
	TRANS_START,
	TRANS_NPC_TALK,
	TRANS_BUTTON,
	TRANS_NPC_TALK2,
	TRANS_WINDOW,
	TRANS_END,
	LINK_START,
	LINK_NPC_TALK,
	LINK_BUTTON,
	LINK_NPC_TALK2,
	LINK_WINDOW,
	LINK_END,
	MONSTERCOLLECT_NPC_TALK,
	MONSTERCOLLECT_HOME,
	MONSTERCOLLECT_MENU,
	MONSTERCOLLECT_NPC_TALK2,
	MONSTERCOLLECT_WINDOW,
	MONSTERCOLLECT_END,
	PET_NPC_TALK,
	PET_HOME,
	PET_MENU,
	PET_NPC_TALK2,
	PET_END,
	DESCENT_START,
	DESCENT_NPC_TALK,
	DESCENT_HOME,
	DESCENT_MENU,
	DESCENT_NPC_TALK2,
	DESCENT_WINDOW,
	DESCENT_END,
	BASIC_START,
	BASIC_NPC_TALK,
	BASIC_END,
	QUEST,
	QUEST_SELECT,
	QUEST_HIDE,
	QUEST_LEVEL_LIMIT,
	QUEST_LEFT_WINDOW_OPEN,
	QUEST_MAP_MOVE,
	QUEST_CLICK,
	QUEST_MOVE_TO_TARGET,
	QUEST_PROGRESS,
	QUEST_TARGET_ACTION,
	QUEST_RECEIVE,
	QUEST_END,
	STEP_75,
	STEP_76,
	STEP_ASTRA_GUIDE_HELP,
	STEP_ASTRA_GUIDE_CLOSE,
	STEP_3008_HERO_EQUIP_OPTION,
	STEP_3011_HERO_EQUIP_SETTING,
	STEP_3018_HERO_EQUIPOPTION_ARROW,
	STEP_3028_HERO_REFORGE_OPTIONARROW,
	eLeftQuestSelectQuest = QUESTNAVI_CLICK,	// the left quest window's name for the quest-navigation guide's click step
}
