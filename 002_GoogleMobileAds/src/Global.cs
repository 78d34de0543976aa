/*
 * Static registry that hands out game-wide managers in two ways. Properties with setters hold
 * whatever a caller assigns and return null until then: HERO, SceneMgr, CurrentCamera, GameMgr,
 * ObjectMgr, MiniMap, DynamicPoolMgr, GCM, autoQuality and CameraAction. Getter-only properties
 * build their manager with new on first read and return that same instance on every later read,
 * with no way to replace or clear it through the property. GPG also calls Init on its new
 * instance. The backing fields are static protected, so a subclass can reach them without going
 * through the properties.
 */
using Navigation;

public class Global
{
	// HOST
	static protected CSceneManager g_SceneManager = null;
	/// <summary>
	/// This is set from outside. CGooglePG's achievement callback checks it for null before reading
	/// the hero level.
	/// </summary>
	static protected CHero g_Hero = null;
	static protected CCameraFollow g_Camera = null;
	static protected CIAPManager g_IAPManager = null;
	static protected AutoQuality g_AutoQuality = null;

	static protected CItemManager g_ItmeManager = null;
	static protected CBootyManager g_BootyManager = null;
	static protected CEffectManager g_EffectManager = null;
	/// <summary>
	/// This field has no lazy creation. Reads such as GameMgr.m_Locale or GameMgr.m_StoreType
	/// depend on a caller having assigned it first.
	/// </summary>
	static protected CGameManager g_GameManager = null;
	static protected CObjectManager g_ObjectManager = null;
	static protected CSkillManager g_SkillManager = null;
	static protected CSlotManager g_SlotManager = null;
	static protected CWindowManager g_WindowManager = null;
	static protected CInfluenceManager g_InfluenceManager = null;
	static protected CRecvParser g_RecvParser = null;
	static protected CNaviMap g_NaviMap = null;
	static protected DynamicPoolManager g_DynamicPoolManager = null;
	static protected CMinimap g_Minimap = null;
	static protected CQuestManager g_QuestManager = null;
	static protected CChatManager g_ChatManager = null;
	static protected CInDungeonManager g_InDungeonManager = null;
	static protected CSelectManager g_SelectManager = null;
	static protected CGuildManager g_GuildManager = null;
	static protected CAchieveManager g_AchieveManager = null;
	static protected CCutSceneManager g_CutSceneManager = null;
	static protected CTerritoryManager g_TerritoryManager = null; // NTB 무한 대전
	static protected CAttenanceManager g_AttendanceManager = null; // NTB 출석 이벤트
	static protected CPostManager g_PostManager = null;
	static protected CPartyManager g_PartyManager = null;
	static protected CViewCharacter g_ViewCharacter = null;
	static protected CFriendManager g_FriendManager = null;
	static protected CNoticeManager g_NoticeManager = null;
	static protected CContentsManager g_ContentsManager = null;
	static protected CObjectParts g_ObjectParts = null;
	static protected CAccountManager g_AccountManager = null;
	static protected CGCM g_GCM = null;
	static protected CVipManager g_VipManager = null;
	static protected CEventManager g_EventManager = null;
	static protected CCashShopManager g_CashShopManager = null;
	static protected CRestExpManager g_RestExpManager = null;
	static protected CFacebookManager g_FacebookManager = null;
	static protected CTnkAdManager g_TnkAdManageer = null;
	static protected CChannelManager g_ChannelManager = null;
	static protected CCountryMark g_CountryMark = null;
	static protected CCameraAction g_CameraAction = null;
	static protected CFieldMoveManager g_FieldMoveManager = null;
	static protected CInputManager g_InputManager = null;
	static protected CNetworkManager g_NetworkManager = null;
	static protected CIgawokrsManager g_IgaworkManager = null;
	static protected CSystemNoticePopupManager g_SystemNoticePopupManager = null;

	/// <summary>
	/// This is a plain flag, false until set, and its accessor has no side effects.
	/// </summary>
	static protected bool g_IsLoading = false;

	/// <summary>
	/// This is filled by the GPG getter, which constructs the object and also initializes it.
	/// </summary>
	static protected CGooglePG g_GooglePG = null;

	/// <summary>
	/// The getter returns null until something assigns the hero, for example before a character is
	/// loaded.
	/// </summary>
	static public CHero HERO
	{
		set { g_Hero = value; }
		get { return g_Hero; }
	}

	static public CSceneManager SceneMgr {
		get	{ return g_SceneManager; }
		set	{g_SceneManager = value; }
	}

	static public CCameraFollow CurrentCamera
	{
		set { g_Camera = value; }
		get { return g_Camera; }
	}

	/// <summary>
	/// CGooglePG and CIAPCulture read locale, store type and game config through this property
	/// without a null check.
	/// </summary>
	static public CGameManager GameMgr
	{
		set {g_GameManager = value;}
		get { return g_GameManager; }
	}

	static public CObjectManager ObjectMgr
	{
		set {g_ObjectManager = value;}
		get { return g_ObjectManager; }
	}

	static public CMinimap MiniMap
	{
		set {g_Minimap = value;}
		get { return g_Minimap; }
	}

	static public DynamicPoolManager DynamicPoolMgr
	{
		set {g_DynamicPoolManager = value;}
		get { return g_DynamicPoolManager; }
	}

	static public bool IsLoading
	{
		set { g_IsLoading = value; }
		get { return g_IsLoading; }
	}

	static public CGCM GCM
	{
		set { g_GCM = value; }
		get { return g_GCM; }
	}

	static public AutoQuality autoQuality
	{
		set { g_AutoQuality = value; }
		get { return g_AutoQuality; }
	}

	/// <summary>
	/// The first read constructs CItemManager; every later read returns the same object.
	/// </summary>
	static public CItemManager ItemMgr
	{
		get
		{
			if( g_ItmeManager == null )
			{
				g_ItmeManager = new CItemManager();
			}
			return g_ItmeManager;
		}
	}

	static public CBootyManager BootyMgr
	{
		get
		{
			if(g_BootyManager == null)
			{
				g_BootyManager = new CBootyManager();
			}
			return g_BootyManager;
		}
	}

	static public CFieldMoveManager FieldMoveMgr
	{
		get
		{
			if(g_FieldMoveManager == null)
			{
				g_FieldMoveManager = new CFieldMoveManager();
			}
			return g_FieldMoveManager;
		}
	}

	static public CInputManager InputMgr
	{
		get
		{
			if(g_InputManager == null)
			{
				g_InputManager = new CInputManager();
			}
			return g_InputManager;
		}
	}

	static public CEffectManager EffectMgr
	{
		get
		{
			if( g_EffectManager == null )
			{
				g_EffectManager = new CEffectManager();
			}
			return g_EffectManager;
		}
	}

	static public CSkillManager SkillMgr
	{
		get
		{
			if( g_SkillManager == null )
			{
				g_SkillManager = new CSkillManager();
			}
			return g_SkillManager;
		}
	}

	static public CSlotManager SlotMgr
	{
		get
		{
			if( g_SlotManager == null )
			{
				g_SlotManager = new CSlotManager();
			}
			return g_SlotManager;
		}
	}

	/// <summary>
	/// Because it is created on demand, payment and achievement callbacks that call CreateMsgBox or
	/// WaitingWindow never get null here.
	/// </summary>
	static public CWindowManager WindowMgr
	{
		get
		{
			if( g_WindowManager == null )
			{
				g_WindowManager = new CWindowManager();
			}
			return g_WindowManager;
		}
	}

	static public CInfluenceManager InfluenceMgr
	{
		get
		{
			if(g_InfluenceManager == null)
			{
				g_InfluenceManager = new CInfluenceManager();
			}
			return g_InfluenceManager;
		}
	}

	// NTB 무한 대전
	static public CTerritoryManager TerritoryMgr
	{
		get
		{
			if(g_TerritoryManager == null)
			{
				g_TerritoryManager = new CTerritoryManager();
			}
			return g_TerritoryManager;
		}
	}
	static public CAttenanceManager AttendanceMgr
	{
		get
		{
			if(g_AttendanceManager == null)
			{
				g_AttendanceManager = new CAttenanceManager();
			}
			return g_AttendanceManager;
		}
	}
	
	static public CPostManager PostMgr
	{
		get
		{
			if( g_PostManager == null )
			{
				g_PostManager = new CPostManager();
			}
			return g_PostManager;
		}
	}

	static public CPartyManager PartyMgr
	{
		get
		{
			if( g_PartyManager == null )
			{
				g_PartyManager = new CPartyManager();
			}
			return g_PartyManager;
		}
	}

	static public CViewCharacter ViewCharacter
	{
		get
		{
			if( g_ViewCharacter == null )
			{
				g_ViewCharacter = new CViewCharacter();
			}
			return g_ViewCharacter;
		}
	}

	static public CFriendManager FriendMgr
	{
		get
		{
			if( g_FriendManager == null )
			{
				g_FriendManager = new CFriendManager();
			}
			return g_FriendManager;
		}
	}

	/// <summary>
	/// Unlike most neighbours, this one is never created here and stays null until assigned.
	/// </summary>
	static public CCameraAction CameraAction
	{
		get
		{
			return g_CameraAction;
		}
		set
		{
			g_CameraAction = value;
		}
	}

	/// <summary>
	/// CIAPCulture's purchase and restore requests, and its cancel requests, all go through this
	/// one lazily made instance.
	/// </summary>
	static public CNetworkManager NetworkMgr
	{
		get
		{
			if( g_NetworkManager == null )
			{
				g_NetworkManager = new CNetworkManager();
			}
			return g_NetworkManager;
		}
	}

	static public CRecvParser RecvParser
	{
		get
		{
			if( g_RecvParser == null )
			{
				g_RecvParser = new CRecvParser();
			}
			return g_RecvParser;
		}
	}

	static public CNaviMap NaviMap
	{
		get
		{
			if( g_NaviMap == null )
			{
				g_NaviMap = new CNaviMap();
			}
			return g_NaviMap;
		}
	}

	static public CObjectParts ObjectParts
	{
		get
		{
			if( g_ObjectParts == null )
			{
				g_ObjectParts = new CObjectParts();
			}
			return g_ObjectParts;
		}
	}

	// @IAP
	static public CIAPManager IAPManager
	{
		get
		{
			if (g_IAPManager == null)
			{
				g_IAPManager = new CIAPManager();
			}
			return g_IAPManager;
		}
	}

	/// <summary>
	/// The first read constructs CGooglePG and calls its Init, which creates the GooglePG
	/// GameObject. Because that uses the Unity API, the first read belongs on Unity's main thread.
	/// </summary>
	static public CGooglePG GPG
	{
		get
		{
			if(g_GooglePG == null)
			{
				g_GooglePG = new CGooglePG();
				g_GooglePG.Init();
			}
			return g_GooglePG;
		}
	}

	/// <summary>
	/// Reading this property creates the manager. Code that only needs to know whether it exists
	/// should use IsAccountManager instead.
	/// </summary>
	static public CAccountManager AccountManager
	{
		get
		{
			if(g_AccountManager == null)
			{
				g_AccountManager = new CAccountManager();
			}
			return g_AccountManager;
		}
	}

	/// <summary>
	/// This returns false until AccountManager has been read at least once, and it never creates
	/// the manager itself.
	/// </summary>
	static public bool IsAccountManager
	{
		get
		{
			if(g_AccountManager == null)
			{
				return false;
			}
			return true;
		}
	}

	static public CQuestManager QuestMgr
	{
		get
		{
			if(g_QuestManager == null)
			{
				g_QuestManager = new CQuestManager();
			}
			return g_QuestManager;
		}
	}

	static public CChatManager ChatMgr
	{
		get
		{
			if(g_ChatManager == null)
			{
				g_ChatManager = new CChatManager();
			}
			return g_ChatManager;
		}
	}

	static public CInDungeonManager InDungeonMgr
	{
		get
		{
			if(g_InDungeonManager == null)
			{
				g_InDungeonManager = new CInDungeonManager();
			}
			return g_InDungeonManager;
		}
	}

	static public CSelectManager SelectMgr
	{
		get
		{
			if(g_SelectManager == null)
			{
				g_SelectManager = new CSelectManager();
			}
			return g_SelectManager;
		}
	}

	static public CGuildManager GuildMgr
	{
		get
		{
			if(g_GuildManager == null)
			{
				g_GuildManager = new CGuildManager();
			}
			return g_GuildManager;
		}
	}

	static public CAchieveManager AchieveMgr
	{
		get
		{
			if(g_AchieveManager == null)
			{
				g_AchieveManager = new CAchieveManager();
			}
			return g_AchieveManager;
		}
	}

	static public CCutSceneManager CutSceneManager
	{
		get
		{
			if(g_CutSceneManager == null)
			{
				g_CutSceneManager = new CCutSceneManager();
			}
			return g_CutSceneManager;
		}
	}

	static public CNoticeManager NoticeMgr
	{
		get
		{
			if(g_NoticeManager == null)
			{
				g_NoticeManager = new CNoticeManager();
			}
			return g_NoticeManager;
		}
	}

	static public CContentsManager ContentsMgr
	{
		get
		{
			if(g_ContentsManager == null)
			{
				g_ContentsManager = new CContentsManager();
			}
			return g_ContentsManager;
		}
	}

	static public CVipManager VipMgr
	{
		get
		{
			if(g_VipManager == null)
			{
				g_VipManager = new CVipManager();
			}
			return g_VipManager;
		}
	}

	static public CEventManager EventMgr
	{
		get
		{
			if(g_EventManager == null)
			{
				g_EventManager = new CEventManager();
			}
			return g_EventManager;
		}
	}

	static public CCashShopManager CashShopMgr
	{
		get
		{
			if(g_CashShopManager == null)
			{
				g_CashShopManager = new CCashShopManager();
			}
			return g_CashShopManager;
		}
	}

	static public CRestExpManager RestExpMgr
	{
		get
		{
			if(g_RestExpManager == null)
			{
				g_RestExpManager = new CRestExpManager();
			}
			return g_RestExpManager;
		}
	}

	/// <summary>
	/// Even though the field and property names differ, this lazily creates and caches the same way
	/// as the others.
	/// </summary>
	static public CSystemNoticePopupManager NoticePopupMgr
	{
		get
		{
			if(g_SystemNoticePopupManager == null)
			{
				g_SystemNoticePopupManager = new CSystemNoticePopupManager();
			}
			return g_SystemNoticePopupManager;
		}
	}

	static public CIgawokrsManager IgawMgr
	{
		get
		{
			if(g_IgaworkManager == null)
			{
				g_IgaworkManager = new CIgawokrsManager();
			}
			return g_IgaworkManager;
		}
	}

	/// <summary>
	/// The backing field name is spelled differently from the property; both refer to the same
	/// single instance.
	/// </summary>
	static public CTnkAdManager TnkAdMgr
	{
		get
		{
			if(g_TnkAdManageer == null)
			{
				g_TnkAdManageer = new CTnkAdManager();
			}
			return g_TnkAdManageer;
		}
	}

	static public CFacebookManager FacebookMgr
	{
		get
		{
			if(g_FacebookManager == null)
			{
				g_FacebookManager = new CFacebookManager();
			}
			return g_FacebookManager;
		}
	}

	static public CChannelManager ChannelMgr
	{
		get
		{
			if(g_ChannelManager == null)
			{
				g_ChannelManager = new CChannelManager();
			}
			return g_ChannelManager;
		}
	}

	/// <summary>
	/// This is the last lazily created manager. Like the others, it is never released, so it lives
	/// for the rest of the program.
	/// </summary>
	static public CCountryMark CountryMark
	{
		get
		{
			if(g_CountryMark == null)
			{
				g_CountryMark = new CCountryMark();
			}
			return g_CountryMark;
		}
	}
}
