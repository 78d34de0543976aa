using UnityEngine;

/// <summary>
/// Windows are grouped by Begin/End markers, so a window's group follows from its position; add new
/// windows inside the right pair.
/// </summary>
public enum EWINDOW_ID
{
    NONE,
    /// <summary>
    /// Main group: screens shown before entering the game.
    /// </summary>
    Main_UI_Begin,

    WebNoticeWindow,            //로그인 웹 업데이트창
    SelectWindow,               //캐릭터 선택창
    CreateWindow,               //채릭터 생성창
    DebugWindow,
    Main_UI_End,

    /// <summary>
    /// Base group: HUD windows that remain on screen during play.
    /// </summary>
    Base_UI_Begin,
    BottomWindow,
    HeroStateWindow,
    TargetWindow,
    RightTopWindow,
    MapWindow,
    TimerWindow,
    LoadingWindow,
    LeftQuestWindow,
    LeftPartyWindow,
    GearscoreWindow,
    ChatWindow,
    SkirmishStateWindow,     //데일리던전 쟁탈전(필드).
    SkirmishWindow,
    GuildWarStateWindow,     //복합 길드전(필드).
    BattleWindow,            //배틀 존 창
    Base_UI_End,

    /// <summary>
    /// Popups layered on top of the base HUD.
    /// </summary>
    PopUp_Base_UI_Begin,
    NoticeWindow,
    NoticeListWindow,

    SystemMsgWindow,         // 보상별 chat창.
    RevivalWindow,
    PopUp_Base_UI_End,

    /// <summary>
    /// Full system windows opened from menus.
    /// </summary>
    System_UI_Begin,
    InventoryWindow,         
    EquipmentWindow,
    HeroStatusWindow,
    NpcWindow,               
    NpcStoreWindow,
    FilterWindow,
    HeroMenuWindow,
    QuestWindow,
    MailBoxWIndow,
    TransformWindow,         //변신(정령).
    SkilllearnWindow,        //기술.
    ItemWorkshopWindow,

    InsDungeonWindow,        //난이도 선택창.즉 일일던전 리스트.
    DungeonEnterWindow,
    DungeonReadyWindow,
    DungeonWindow,
    GuildWindow,
    AchieveWindow,
	WingWindow,				//날개.
    AstraWindow,             //성운체계(신체).
    PetWindow,               //에고 신극(주).
    AstraDramaticWindow,     //성운/운명석
    TerritoryWindow,         //영지
    MakingWindow,
    AlchemyWindow,
    BossRankingWindow,       //보스(필드) 랭킹.
    GameOptionWindow,

    InviteWindow,
    MessengerWindow,
    ArenaWindow,             //아레나 파티대기전.
    ShopWindow,
    ArenaResultWindow,       //현장 목격(주).
    TOSWindow,               //이용약관(필드).
    EventWindow,             //출석체크(필드).
    RankWindow,              //랭킹(필드).

    WarehouseWindow,
    PlayerViewWindow,        //유저정보.
    RaceChangeWindow,
    BiddingWindow,           //경매.
    MonsterCollectWindow,    //몬스터 도감.
    GrowthInfoWindow,        //성장도.
    System_UI_End,

    /// <summary>
    /// System popups shown above the system windows.
    /// </summary>
    PopUp_System_UI_Begin,
    ServerSelectWindow,
    CharacterInfoWindow,

    DirectorWindow,          //연출관련 UI.
    GameToolTip,       

    GuideWindow,             //가이드 북(주) . 이전 - TutorialWindow.
    ItemWorkshopMenuWindow,
    ItemInfoWindow,
    PopUpNoticeWindow,
    PopUpMenuWindow,         // 팝업메뉴.(주)
    LinkSystemWindow,

    GuildBossWindow,         //길드보스(주).

    CashShopEventWindow,     //캐쉬상점이벤트(필드-주변용).
    EventAchieveWindow,      //이벤트 업적

    SystemMenuWindow,        //메뉴창(주)
    ChannelWindow,           //채널변경(주)
    RestExpWindow,           //휴식경험치(주)
    SiegeWindow,             //공성전(메인)(주)

    LanguageSelectWindow,   //언어 설정
    CountrySelectWindow,    //언어별 국가 설정
    SelectLoginWindow,

    PopUp_System_UI_End,
    /// <summary>
    /// Max sits before the message box group, so anything counted with Max leaves out message boxes
    /// and every id after it.
    /// </summary>
    Max,

    /// <summary>
    /// Message box group; its ids are above Max.
    /// </summary>
    MsgBox_UI_Begin,
    MsgBox,
    MsgBox3,
    MsgBoxCustom,
    MsgBoxEditor,
    MsgBoxEditCheck,
    MsgBoxCheckBox,
    MsgBoxPoint,
    MsgBoxTime,
    MsgCashShopbox,          // 캣쉬 구매 확인창
    MsgSystemNoticeBox,      // 시스템 공지 확인창
    NumberBox,
    TextBox,
    MsgBox_UI_End,
    /// <summary>
    /// These ids come after MsgBox_UI_End and after Max, so a range check on any group leaves them
    /// out.
    /// </summary>
    GuildContribWindow,
    GuildManagementWindow,

    MonsterCollectPopupWindow,  //몬스터 도감.(주)

    WindowEffectConsign,    //위탁창 (주술서 제작용 버튼 이펙트 추가 UI임)

    BookMark,
    MsgBoxLeftUp,
    ATTEND,
    ATTEND_REWARD,
    AUTOPLAY,
    BG,
    BuffBar,
    CHAT_CONTROLS,
    Calculator,
    CashItemBox,
    ChannelMove,
    DATABASEWINDOW,
    DYNAMIC_AD_POSTBOX,
    DYNAMIC_EVENT_OFFERWALL,
    DempAstraRePackageBuy,
    DupStateCountDown,
    DupStateExit,
    DurabilityPopup,
    EWINDOW_ID_BESTRANKING_WINDOW,
    EWINDOW_ID_DIALOGUE,
    EWINDOW_ID_FORMATION,
    EWINDOW_ID_MAP_BTN,
    EWINDOW_ID_POTION_ALARM,
    EWINDOW_ID_TOOLTIP_BOOTY,
    EWINDOW_ID_TUTORIAL_SHADE,
    EWINDOW_ID_UI_COMPASS,
    EWINDOW_ID_UI_MONSTER_LEVELUP,
    EWINDOW_ID_WINABLE,
    EWI_QUESTALARM,
    FeverBar,
    GAMEMENU,
    GUILD_WAR_OBSERVER,
    GUILD_WAR_VIEW,
    GuildLeave,
    GuildRecommend,
    INDUNSTART,
    ITEM_BOX,
    ITEM_PICKER,
    LEFT_REMAINDER_SELECTABLE,
    MAIN,
    MESSAGE_BOX,
    MOB_DEAD,
    MarketItemList,
    MarketItemRegi,
    Mission,
    MsgBoxForcedTermination,
    ODTOOLTIPQUICKSLOT,
    PARTY_TOWER_DEFENSE,
    ProfileInfoKFM,
    QUICKSLOT,
    ServerRenewal,
    ShowCase,
    TRADE,
    WID_GUILD_RECRUIT,
    WINDOW_ARENA_TIMER,
    WINDOW_ID_BATTLESTAT,
    WINDOW_ID_INDUNMAPTOP,
    WINDOW_ID_MINIMAP_FULLVIEW,
    WINDOW_ID_SIEGE_WAR_INFO,
    WND_MENU_INDUN_OPTION,
    WORLD_MAP,
    WindowEffectPet,
    eWINDOW_PARTYINFO,
    eWINDOW_PARTYMATCH,
    eWINDOW_TOP_INFO,
    // CWindowManager's group bounds (GetDynamicWindow, PopDisplayStack and their numbered comments)
    GameStart = Main_UI_Begin,
    CharEquipment_Ring2 = Main_UI_End,
    MsgBoxRight = Base_UI_Begin,
    MsgBoxCenter = PopUp_Base_UI_End,
    MsgBigger = System_UI_Begin,
    PosibleAuth = System_UI_End,
    MsgItemBox = PopUp_System_UI_Begin,
    BlockDialob = Max,
    ServerMissClient = MsgBox_UI_End,
    BaseInterface = BottomWindow,   // the field's HUD that ShowBaseWindow shows: joystick, quick slots, auto, exp
    BaseMenu = RightTopWindow,      // the field's menu buttons: hero menu, channel, system menu, post, shop, notice
    NoticeAlarm = NoticeListWindow, // the alarm panel (CNoticeListWindow) that closing the hero menu or character info shows
    NOTICE_ALARM_WINDOW = NoticeListWindow,
    DialogBlock = HeroStateWindow,  // the hero's HP/MP bars, made by InitBaseWindow and shown by ShowBaseWindow (its PK picker closes on the back key)
}

public enum EMainRightTopWindowResetType
{
    /// <summary>
    /// Ways to reset the right top window: to its defaults, after a sent request, or by resetting
    /// visibility.
    /// </summary>
    EINIT_Default,
    EINIT_ReqSend,
    EINIT_ReSetVisible,
}
