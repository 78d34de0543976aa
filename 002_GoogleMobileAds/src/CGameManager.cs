/*
 * Boots the client, drives its per-frame loop and tears session state down again. Awake keeps only
 * the first instance in Global.GameMgr and destroys any later copy. It then loads options, advice
 * data and language text. Start sets up the window manager and packet parser, keeps the object
 * across scene loads and loads the game config. Update pumps received packets and the network, and
 * turns Escape or IsOpenBackWindow into back handling that depends on the scene, with m_bExit
 * stopping a second confirm box. ClearGame, BackToLogin and ExitSelect reset the global managers
 * in a fixed order before loading another scene.
 */
using System.Collections.Generic;
using PacketDataDef;
using UnityEngine;
using System;

public class CGameManager : MonoBehaviour
{
    /// <summary>
    /// Awake copies this into GlobalValue and GlobalLocal before anything else reads the locale.
    /// </summary>
    [HideInInspector]
    public ELOCAL m_Locale;
    /// <summary>
    /// Only GOOGLE and TSTORE start and end Global.IgawMgr sessions (Start, pause, resume, quit)
    /// and set FirstLoginInGame in BackToLogin.
    /// </summary>
    public EPAYMENT_STORE m_StoreType;
    /// <summary>
    /// When true, GetIPAndPort parses m_Addr instead of reading m_ConServerInfo.
    /// </summary>
    public bool m_DevServer = false;
    /// <summary>
    /// Comma-separated "ip:port" entries. Each entry needs a colon and an integer port, or
    /// Int32.Parse in GetIPAndPort throws.
    /// </summary>
    public string m_Addr = "127.0.0.1:10100";
    /// <summary>
    /// Index of the server handed out last. -1 means none yet, so GetIPAndPort picks the first one
    /// at random. Both server sources share this one index.
    /// </summary>
    private int m_AddrId = -1;
    /// <summary>
    /// Number of candidates seen by the latest GetIPAndPort call; 0 until the first call.
    /// </summary>
    private int m_AddrIdCnt = 0;

    /// <summary>
    /// Taken from this GameObject in Awake if not assigned. Update shows or hides it to follow
    /// m_FPS.
    /// </summary>
    public CFPS m_FpsComponent = null;
    public bool m_FPS;

    public CMiniDump m_MiniDump = null;

    public bool m_DebugWindow;
    public bool m_DebugNGUI;
    public bool m_FileLog = false;

    /// <summary>
    /// Set while back handling is under way or a quit box is open. While it is set, another Escape
    /// only pops the display stack.
    /// </summary>
    private bool m_bExit = false;
    /// <summary>
    /// When set and data is loaded, Escape is ignored. The property can only write it; SkipGuide
    /// clears it.
    /// </summary>
    private bool m_bLockESC = false;
    public bool LockESC
    {
        set { m_bLockESC = value; }
    }

    /// <summary>
    /// Set by BackToLogin; here only the setter clears it.
    /// </summary>
    private bool m_bIsBackLogin = false;
    public bool IsBackLogin
    {
        get { return m_bIsBackLogin; }
        set { m_bIsBackLogin = value; }
    }

    /// <summary>
    /// Holds the argument of the latest BackToLogin call.
    /// </summary>
    private bool m_bIsBackLoginWebView = false;
    public bool IsBackLoginWebView
    {
        get { return m_bIsBackLoginWebView; }
    }

    /// <summary>
    /// Set to true by BackToLogin and never reset in this class.
    /// </summary>
    private bool m_bIsHideLogo = false;
    public bool IsHideLogo
    {
        get { return m_bIsHideLogo; }
    }

    private string m_URL = null;
    private string m_DownView;

    public string DownView
    {
        get { return m_DownView; }
        set { m_DownView = value; }
    }
    public string URL
    {
        get { return m_URL; }
        set { m_URL = value; }
    }

    /// <summary>
    /// When the app last went to the background, or launch time. A resume measures elapsed time
    /// from here.
    /// </summary>
    private DateTime m_PauseTime;

    public SGameOption m_Option = new SGameOption();
    [HideInInspector]
    public SGameOption m_BackupOption = new SGameOption();
    /// <summary>
    /// Assigns the current option value to m_BackupOption, the same step Awake performs once
    /// options are loaded.
    /// </summary>
    public void SaveBackupGameOption()
    {
        m_BackupOption = m_Option;
    }

    /// <summary>
    /// Guide progress for the current character, built in LoadCharacterData. It is set back to null
    /// once the guide is complete or skipped, so null means no guide is running.
    /// </summary>
    public CGuideData m_GuideData = null;

    /// <summary>
    /// Awake resets this to 0.
    /// </summary>
    public ulong m_UserIdx = 0;

    /// <summary>
    /// Filled by SetIPAndPort. With m_DevServer false it must be set and non-empty before
    /// GetIPAndPort is called.
    /// </summary>
    public List<SConnectServerInfo> m_ConServerInfo = null;

    public CAdviceData m_AdviceData = new CAdviceData();

    public CGameConfig m_GameConfig = new CGameConfig();

    public string m_Token = string.Empty;

    public bool m_RunInBackground = false;

    void Awake()
    {
        GlobalValue.Loacle = m_Locale;

        GlobalLocal.Loacle = m_Locale;
        GlobalLocal.StoreType = m_StoreType;

        // Only the first manager survives. A duplicate destroys its GameObject and returns before
        // any of the set-up below can run a second time.
        if (Global.GameMgr == null)
        {
            Global.GameMgr = this;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        // The plugin managers are initialised only when GlobalLocal.InitPlugins is set.
        if (GlobalLocal.InitPlugins)
        {
            Global.IgawMgr.Init();
            Global.TnkAdMgr.Init();
        }

        // Gives the resume check in OnApplicationPause a baseline even before any pause has
        // happened.
        m_PauseTime = DateTime.Now;

        GlobalValue.InitCommonLayerMaskField();

        if (m_FpsComponent == null)
        {
            m_FpsComponent = GetComponent<CFPS>();
        }

        if (m_MiniDump == null)
        {
            m_MiniDump = GetComponent<CMiniDump>();
        }

        // Order matters: camera defaults first, then saved data loads over them, then shader
        // support is checked, and the backup is taken from the loaded values.
        m_Option.CameraDefault();
        m_Option.LoadData();
        m_Option.CheckShaderSupport();
        m_BackupOption = m_Option;

        m_AdviceData.LoadData();

        // The resolution is worked out after loading. Start runs it again if ResolutionIdx is
        // still -1.
        m_Option.CalcResolution();

        // A child "GCM" object with CGCM is created only when Global.GCM is not set yet. Being
        // parented here, it shares this object's lifetime.
        if (Global.GCM == null)
        {
            GameObject newGO = new GameObject("GCM");
            newGO.AddComponent<CGCM>();
            newGO.transform.parent = this.transform;
        }

        m_UserIdx = 0;
       
        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming.
        Screen.sleepTimeout = -1;

        AndroidKeyboardManager.Install();

        // The language must be chosen before the patch text list is loaded, because that list is
        // loaded for the selected language.
        GlobalLocal.SetSelectLanguage(m_Option.Language);

        IGlobal.DataMgr.LoadPatchTextList(GlobalLocal.SelectLanguage);
    }

	// Use this for initialization
	void Start ()
    {
        // -1 means Awake's calculation chose no resolution, so it is tried again.
        if (m_Option.ResolutionIdx == -1)
        {
            UnityEngine.Debug.Log("Start Resolution");
            m_Option.CalcResolution();
        }

        m_Option.CheckSystem();
        
        // The window manager and receive parser are initialised here, before the first Update uses
        // them.
        Global.WindowMgr.Init();

        Global.RecvParser.Init();
       
        // Keeps the manager, and the GCM child made in Awake, alive across scene loads.
        DontDestroyOnLoad(this);

        if (m_DebugNGUI)
        {
            UnityEngine.Debug.LogWarning("--------------------------------------------------------------------");
            UnityEngine.Debug.LogWarning("[CHECK..............Enable -> NGUI Debug Mode ................CHECK]");
            UnityEngine.Debug.LogWarning("--------------------------------------------------------------------");
            this.gameObject.AddComponent<NGUIDebug>();
        }

        if (m_DebugWindow)
        {
            UnityEngine.Debug.LogWarning("--------------------------------------------------------------------");
            UnityEngine.Debug.LogWarning("[CHECK..............Enable -> Debug Window    ................CHECK]");
            UnityEngine.Debug.LogWarning("--------------------------------------------------------------------");
            // Every Unity log message's text is sent to the debug window from now on; the handler
            // is never removed.
            CDebugWindow DebugWindow = Global.WindowMgr.GetDynamicWindow<CDebugWindow>(EWINDOW_ID.DebugWindow);
            Application.logMessageReceived += (condition, stackTrace, type) => DebugWindow.AddLog(condition);
        }

        switch (m_StoreType)
        {
            case EPAYMENT_STORE.GOOGLE:
            case EPAYMENT_STORE.TSTORE:
                Global.IgawMgr.StartSession();
                break;
        }

        // Init must come before LoadData.
        m_GameConfig.Init();
        m_GameConfig.LoadData();
    }

    void OnApplicationQuit()
    {
        // Raised before disconnecting and clearing friends, so code those calls run can already
        // see the app is quitting.
        GlobalValue.IsApplicationQuit = true;
        
        Global.NetworkMgr.Disconnect();

        Global.FriendMgr.EndWriteBlockList();
        Global.FriendMgr.Clear();

        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.GOOGLE:
            case EPAYMENT_STORE.TSTORE:
                Global.IgawMgr.EndSession();
                break;
        }
        // The config is saved last, after the network and friend state are closed.
        if (m_GameConfig != null)
            m_GameConfig.Save();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Going to the background: record the time, end the analytics session and tell the server.
        if(pauseStatus)
        {
            m_PauseTime = DateTime.Now;

            switch (Global.GameMgr.m_StoreType)
            {
                case EPAYMENT_STORE.GOOGLE:
                case EPAYMENT_STORE.TSTORE:
                    Global.IgawMgr.EndSession();
                    break;
            }

            Global.NetworkMgr.SynApplicationState((int)EApplicationState.EAPPSTATE_BACKGROUND);
        }
        else
        {
            // On resume the server hears "foreground" first. Then the time away picks the branch:
            // over 600000 ms (10 minutes) quits, over 300000 ms (5 minutes) returns to login from
            // the game or select scene, and anything shorter returns to login only if the
            // connection dropped. Example: 7 minutes away is 420000 ms, which takes the middle
            // branch.
            Global.NetworkMgr.SynApplicationState((int)EApplicationState.EAPPSTATE_FOREGROUND);
           
            DateTime NowTime = DateTime.Now;

            if ((NowTime - m_PauseTime).TotalMilliseconds > 600000d)
            {
                AppliactionQuit();
            }
            else if ((NowTime - m_PauseTime).TotalMilliseconds > 300000d)
            {
                if (Global.SceneMgr.IsGameScene() || Global.SceneMgr.IsSelectScene())
                {
                    Global.ChannelMgr.BackToLogin();
                }
            }
            else
            {
                if (!Global.NetworkMgr.IsConnected)
                {
                    if (Global.SceneMgr.IsGameScene() || Global.SceneMgr.IsSelectScene())
                    {
                        Global.ChannelMgr.BackToLogin();
                    }
                }
            }
            // The session restart runs after whichever branch above was taken.
            switch (Global.GameMgr.m_StoreType)
            {
                case EPAYMENT_STORE.GOOGLE:
                case EPAYMENT_STORE.TSTORE:
                    Global.IgawMgr.StartSession();
                    break;
            }
        }
    }
    /// <summary>
    /// Other code can set this so the next Update acts as if Escape was pressed; Update clears it.
    /// </summary>
    public bool IsOpenBackWindow { get; set; }
    void Update()
    {
        // The parser is updated before the network, and the network gets CSyncTimer's delta in
        // milliseconds.
        uint deltaMilliSecond = CSyncTimer.g_Instance.DeltaTime;
        Global.RecvParser.Update();
        Global.NetworkMgr.Update(deltaMilliSecond);


        // Comparing m_FPS with the component's enabled state means ShowFps or HideFps is called
        // only when they differ.
        if (m_FpsComponent != null)
        {
            if (m_FPS && !m_FpsComponent.enabled)
                m_FpsComponent.ShowFps();
            if (!m_FPS && m_FpsComponent.enabled)
                m_FpsComponent.HideFps();
        }
        // An asset bundle error is shown once as a popup and then cleared, so later frames don't
        // show it again.
        if (!string.IsNullOrEmpty(IGlobal.AssetBundleMgr.GetErrorText()))
        {
            string szText = IGlobal.AssetBundleMgr.GetErrorText();
            Global.NoticeMgr.AddPopUpNotice(szText);
            IGlobal.AssetBundleMgr.ClearErrorText();
        }

        if (UnityEngine.Input.GetKeyDown(KeyCode.Escape)
            || IsOpenBackWindow)
        {
            IsOpenBackWindow = false;
            // Two paths. With data loaded, interface texts and scene-aware handling are used.
            // Before that, patch texts and a plain quit box are used.
            if (IGlobal.DataMgr.m_bIsLoad)
            {
                if (m_bLockESC)
                    return;

                // A second press while a back action is pending only pops the display stack.
                if (m_bExit)
                {
                    Global.WindowMgr.PopDisplayStack(true, EWINDOW_ID.NONE);
                    return;
                }

                // Set before branching. Each branch that leaves no box open clears it again.
                m_bExit = true;

                // Outside the game scene: the select scene uses the select window's back button,
                // an open server select window goes back to login, and anything else asks to quit.
                if (!Global.SceneMgr.IsGameScene())
                {
                    if (Global.SceneMgr.IsSelectScene())
                    {
                        m_bExit = false;
                        CSelectWindow window = Global.WindowMgr.GetActiveWindow<CSelectWindow>(EWINDOW_ID.SelectWindow);
                        if (window != null)
                            window.OnBackBtnClick();
                    }
                    else
                    {
                        CServerSelectWindow window = Global.WindowMgr.GetActiveWindow<CServerSelectWindow>(EWINDOW_ID.ServerSelectWindow);
                        if (window != null)
                        {
                            m_bExit = false;
                            window.OnBtnBackToLogin();
                        }
                        else
                        {
                            // The callback puts the waiting window back to its default depth,
                            // quits on OK and clears m_bExit either way.
                            CMsgBox msgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(103), EMSG_BOX_STYLE.MBS_OKCANCEL, Global.WindowMgr.GetMsgBoxDefWindow(),
                            delegate(bool bResult)
                            {
                                if (Global.WindowMgr.WaitingWindow != null)
                                    Global.WindowMgr.WaitingWindow.SetDeflutDepth();

                                if (bResult)
                                    AppliactionQuit();

                                m_bExit = false;
                            });
                            // Puts the waiting window one depth below the box, so the box draws
                            // above it.
                            if (Global.WindowMgr.WaitingWindow != null)
                                Global.WindowMgr.WaitingWindow.SetDepth(msgBox.GetDepth() - 1);
                        }
                    }
                }
                else
                {
                    // In a dungeon, the leave prompt appears only if the options menu is closed
                    // and popping the display stack returns true. Arena and other dungeons use
                    // texts 743 and 744. OK escapes; cancel reopens the guide window if guide data
                    // exists.
                    if (Global.InDungeonMgr.IsInDun)
                    {
                        m_bExit = false;
                        if (!Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WND_MENU_INDUN_OPTION)
                            && Global.WindowMgr.PopDisplayStack(true, EWINDOW_ID.NONE))
                        {
                            string szText;
                            if (Global.InDungeonMgr.Arena.IsArena)
                                szText = IGlobal.DataMgr.GetInterFaceText(743);
                            else
                                szText = IGlobal.DataMgr.GetInterFaceText(744);

                            Global.WindowMgr.CreateMsgBox(
                                szText,
                                EMSG_BOX_STYLE.MBS_OKCANCEL,
                                 Global.WindowMgr.GetMsgBoxDefWindow(),
                                 delegate(bool bResult)
                                 {
                                     if (bResult)
                                     {
                                         Global.InDungeonMgr.EscapeGame();
                                     }
                                     else
                                     {
                                         if (Global.GameMgr.m_GuideData != null)
                                             Global.WindowMgr.ActiveWindow(EWINDOW_ID.GuideWindow);
                                     }
                                 });
                        }
                    }
                    else
                    {
                        // In the field, a screenshot mode goes back to mode 0 with the base window
                        // and camera zoom restored. Failing that, quick battle UI is toggled off.
                        // Failing that, a successful pop toggles the system menu: created if
                        // inactive, destroyed if active.
                        m_bExit = false;
                        if (!Global.WindowMgr.IsActiveWindow(EWINDOW_ID.WND_MENU_INDUN_OPTION))
                        {
                            if (Global.WindowMgr.ScreenModeIdex != 0)
                            {
                                Global.WindowMgr.SetScreenShotMode(0);
                                Global.WindowMgr.ShowBaseWindow();
                                if (Global.CurrentCamera != null)
                                    Global.CurrentCamera.SetZoomOption();
                            }
                            else
                            {
                                if (CSystemMenuWindow.s_bQuickBattleMode)
                                {
                                    CSystemMenuWindow.SetOnOffQuickBattleUIMode();
                                }
                                else
                                {
                                    if (Global.WindowMgr.PopDisplayStack(true, EWINDOW_ID.NONE))
                                    {
                                        if (Global.WindowMgr.GetActiveWindow<CSystemMenuWindow>(EWINDOW_ID.SystemMenuWindow) == null)
                                        {
                                            Global.WindowMgr.GetDynamicWindow<CSystemMenuWindow>(EWINDOW_ID.SystemMenuWindow);
                                        }
                                        else
                                        {
                                            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SystemMenuWindow);
                                        }
                                    }
                                }
                            }
                            m_bExit = false;
                        }
                    }
                }
            }
            else
            {
                if (m_bExit)
                {
                    Global.WindowMgr.PopDisplayStack(true, EWINDOW_ID.NONE);
                    return;
                }

                // Records whether a non-Notice web view was hidden, so Cancel can show it again.
                bool bWeb = false;
                CWebNoticeWindow WebWindow = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
                if (WebWindow != null && WebWindow.IsActive())
                {
                    if (WebWindow.WebType != EWEB_TYPE.Notice)
                        bWeb = true;
                    WebWindow.CloseWebView(false);
                    WebWindow.SetActiveWindow(false);
                }

                m_bExit = true;
                // Before data is loaded, the box uses patch text, and the callback clears m_bExit
                // before acting.
                CMsgBox msgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetPatchText(103), EMSG_BOX_STYLE.MBS_OKCANCEL, Global.WindowMgr.GetMsgBoxDefWindow(),
                    delegate(bool bResult)
                    {
                        if (Global.WindowMgr.WaitingWindow != null)
                            Global.WindowMgr.WaitingWindow.SetDeflutDepth();

                        m_bExit = false;
                        if (bResult)
                        {
                            AppliactionQuit();
                        }
                        else
                        {
                            if (bWeb)
                            {
                                CWebNoticeWindow window = Global.WindowMgr.GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
                                if (window != null)
                                {
                                    window.ShowWebView();
                                    window.SetActiveWindow(true);
                                }
                            }
                        }
                    });
                if (Global.WindowMgr.WaitingWindow != null)
                    Global.WindowMgr.WaitingWindow.SetDepth(msgBox.GetDepth() - 1);

                // The Yes and No labels are replaced with patch texts 138 and 139 when the buttons
                // carry a CButtonControl.
                CButtonControl btnControl = msgBox.m_YesButton.GetComponent<CButtonControl>();
                if (btnControl != null)
                    btnControl.SetText(IGlobal.DataMgr.GetPatchText(138));
                btnControl = msgBox.m_NoButton.GetComponent<CButtonControl>();
                if (btnControl != null)
                    btnControl.SetText(IGlobal.DataMgr.GetPatchText(139));
            }
        }   //IsOpenBackWndow
    }
    
    /// <summary>
    /// Called by the resume timeout and by both quit confirm boxes.
    /// </summary>
    public void AppliactionQuit()
    {
        Application.Quit();
    }
    /// <summary>
    /// BGM keeps playing when the current field is 1, or when going from field 2 to field 1.
    /// Otherwise it stops, e.g. current 2 and loading 3. SFX always stops, then the hero is cleared
    /// and the loading window opens.
    /// </summary>
    public void StartLoadLevel()
    {
        bool bHide = true;
        if (Global.SceneMgr.CurrentFieldID == 1)
        {
            bHide = false;
        }
        if (Global.SceneMgr.CurrentFieldID == 2 && Global.SceneMgr.LoadingFieldID == 1)
        {
            bHide = false;
        }

        if (bHide == true)
            IGlobal.SoundAction.StopBGM();

        IGlobal.SoundAction.StopSFX();

        if (Global.HERO != null)
            Global.HERO.LoadLevelClear();
        Global.WindowMgr.OpenLoadingWindow();
    }

    /// <summary>
    /// Returns the id stored in config.txt, creating and storing one on the first run.
    /// </summary>
    public string GetUserId()
    {
        Util.CConfigFile ConfigFile = new Util.CConfigFile("config.txt");
        string szUserId = ConfigFile.ReadStringFromFile();
        // A null read means there is no stored id, so this is treated as a first run: a new GUID
        // is saved, guide and advice data are flagged for reset, and the push options are written
        // with defaults (the account type stays: the guest sign-in that asks for the id saved it).
        if (szUserId == null)
        {
            // Concatenating with "" gives the GUID's standard hyphenated string form.
            szUserId = Guid.NewGuid() + "";
            ConfigFile.WriteStringToFile(szUserId);
            // The next LoadCharacterData uses this flag to reset that character's guide.
            m_bClearGuideData = true;
            AdviceReset();

            m_Option.SaveDataUseGCM(true, false);
            m_Option.SaveDataUseGCMRegID(string.Empty);
        }
        return szUserId;
    }
    /// <summary>
    /// Deleting config.txt makes the next GetUserId take the first-run path.
    /// </summary>
    public void ClearUserId()
    {
        Util.CConfigFile ConfigFile = new Util.CConfigFile("config.txt");
        ConfigFile.DeleteFile();
    }

    public void SetIPAndPort(List<SConnectServerInfo> ConnList)
    {
        m_ConServerInfo = ConnList;
    }
    /// <summary>
    /// Hands out servers round robin. The first call picks a start with Random.Range(0, count - 1),
    /// whose int maximum is exclusive, so one entry gives 0. With three entries the start is 0 or
    /// 1, and later calls step modulo 3, e.g. 1, 2, 0, 1.
    /// </summary>
    public SConnectServerInfo GetIPAndPort()
    {
        if (m_DevServer)
        {
            String[] ipSplit = m_Addr.Split(',');

            m_AddrIdCnt = ipSplit.Length;
            if (m_AddrId < 0)
                m_AddrId = UnityEngine.Random.Range(0, m_AddrIdCnt - 1);
            else
                m_AddrId = (m_AddrId + 1) % m_AddrIdCnt;

            String[] IpAndPort = ipSplit[m_AddrId].Split(':');

            SConnectServerInfo Connection;
            Connection.Ip = IpAndPort[0];
            Connection.Port = Int32.Parse(IpAndPort[1]);

            return Connection;
        }
        else
        {
            m_AddrIdCnt = m_ConServerInfo.Count;
            if (m_AddrId < 0)
                m_AddrId = UnityEngine.Random.Range(0, m_AddrIdCnt - 1);
            else
                m_AddrId = (m_AddrId + 1) % m_AddrIdCnt;

            return m_ConServerInfo[m_AddrId];
        }
    }

    /// <summary>
    /// Count recorded by the latest GetIPAndPort call, 0 before any call.
    /// </summary>
    public int GetIPAndPortCnt()
    {
        return m_AddrIdCnt;
    }

    private bool m_bClearGuideData = false;

    /// <summary>
    /// Also callable from the Inspector context menu. If advice data is missing it is created and
    /// loaded before being reset.
    /// </summary>
    [ContextMenu("AdviceReset")]
    public void AdviceReset()
    {
        if (m_AdviceData == null)
        {
            m_AdviceData = new CAdviceData();
            m_AdviceData.LoadData();
        }

        m_AdviceData.ReSet();
    }

    /// <summary>
    /// GlobalValue.CharacterIdx must be set first, because the guide key is "GD_" plus that index.
    /// A pending guide clear is applied after loading, and a completed guide is then dropped. The
    /// friend block list and character options are reloaded for this character.
    /// </summary>
    public void LoadCharacterData(ulong CharacterIdx)
    {
        GlobalValue.CharacterIdx = CharacterIdx;

        CServerSelectWindow.WriteLastConnectChaIdx(CharacterIdx);

        m_GuideData = new CGuideData("GD_" + GlobalValue.CharacterIdx);
        m_GuideData.LoadData();
        if (m_bClearGuideData)
        {
            m_bClearGuideData = false;
            m_GuideData.Reset();
        }

        CheckGuideComplete();

        Global.FriendMgr.Clear();
        Global.FriendMgr.LoadBlockList(CharacterIdx);

        if (Global.GameMgr.m_GameConfig != null)
        {
            Global.GameMgr.m_GameConfig.m_CharacterOption.Init(CharacterIdx);
            Global.GameMgr.m_GameConfig.m_CharacterOption.LoadData();
        }
    }
    public void LoadServerData(ulong ServerIdx)
    {
        GlobalValue.ServerIdx = ServerIdx;
    }

    /// <summary>
    /// Stores -1 under the "Language" preference key.
    /// </summary>
    [ContextMenu("LanguageReset")]
    public void LanguageReset()
    {
        PlayerPrefs.SetInt("Language", -1);
    }

    /// <summary>
    /// Stores -1 as the account type and empties the social link.
    /// </summary>
    [ContextMenu("AccountIDReset")]
    public void AccountIDReset()
    {
        PlayerPrefs.SetInt("AccountType", -1);
        PlayerPrefs.SetString("SocialLink", string.Empty);
    }

    /// <summary>
    /// With no guide data and no character chosen (index 0), this logs a warning and does nothing.
    /// Otherwise it builds guide data for the current character without loading it, resets it, and
    /// resets any open guide window.
    /// </summary>
    [ContextMenu("GuideReset")]
    public void GuideReset()
    {
        if (m_GuideData == null)
        {
            if (GlobalValue.CharacterIdx == 0)
            {
                UnityEngine.Debug.LogWarning("Check System");
                return;
            }

            m_GuideData = new CGuideData("GD_" + GlobalValue.CharacterIdx);
        }

        m_GuideData.Reset();
        if (Global.WindowMgr != null)
        {
            CGuideWindow guideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
            if (guideWindow != null) guideWindow.Reset();
        }
    }

    /// <summary>
    /// Drops completed guide data, so null afterwards means no guide is running.
    /// </summary>
    public void CheckGuideComplete()
    {
        if (m_GuideData != null && m_GuideData.GuideComplete)
            m_GuideData = null;
    }

    /// <summary>
    /// Needs m_GuideData to be set and a guide def to exist at GetGuideMax, since Value throws on a
    /// null nullable. It marks that id complete and drops the guide data.
    /// </summary>
    public void SkipGuide()
    {
        if (m_bLockESC)
            m_bLockESC = false;

        SGuideDef? NextDef = IGlobal.DataMgr.GetGuideDef((ushort)IGlobal.DataMgr.GetGuideMax());
        m_GuideData.SaveCompleteGuide(NextDef.Value.Id);
        m_GuideData = null;
    }

    /// <summary>
    /// Auto hunting stops before the hero halts and is deleted; the select and view models are
    /// removed as well.
    /// </summary>
    public void ClearHeroModel(string Log)
    {
        if (!string.IsNullOrEmpty(Log))
            UnityEngine.Debug.Log("ClearHeroModel Call - " + Log);
        if (Global.HERO != null)
        {
            if (Global.HERO.ObjectState.IsAutoHunting && Global.HERO.AutoManager != null)
            {
                Global.HERO.AutoManager.StopAutoHunting();
            }
            Global.HERO.MoveStop();
            Global.ObjectMgr.DeleteObject(Global.HERO.GetObjectType(), Global.HERO.GetId());
        }
        Global.SelectMgr.DeleteModel();
        if (Global.ViewCharacter != null)
        {
            Global.ViewCharacter.DeleteModel();
            Global.ViewCharacter.DeletePetModel();
        }
    }

    /// <summary>
    /// Order: models and objects are removed, then windows are closed or hidden, then the global
    /// managers are reset.
    /// </summary>
    public void ClearGame(string Log)
    {
        //clear Memory ------------------------
        ClearHeroModel(Log);
        Global.ObjectMgr.DeleteModelAll(false);
        Global.ObjectMgr.RemoveAllObjects();
        Global.ObjectMgr.RemoveCharacterMonsterAll();
        Global.PartyMgr.ClearParty();

        CMapWindow mapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if (mapWindow != null) mapWindow.Close(true);

        CSystemMsgWindow systemMsgWindow = Global.WindowMgr.GetActiveWindow<CSystemMsgWindow>(EWINDOW_ID.SystemMsgWindow);
        if (systemMsgWindow != null) systemMsgWindow.Clear();

        CGuideWindow guideWindow = Global.WindowMgr.GetActiveWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
        if (guideWindow != null) Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.GuideWindow);

        Global.WindowMgr.HideWindowAll(null);
        Global.WindowMgr.DestroyBaseWindow();

        //외부 멤버 초기화
        Global.ChatMgr.DeleteBookmarkUserList();
        Global.QuestMgr.Init();
        Global.ChannelMgr.Init();
        Global.ChatMgr.Init();
        Global.TerritoryMgr.Init();
        Global.InDungeonMgr.Reset();
        Global.CashShopMgr.Init();

        //clear friend BlackList
        Global.FriendMgr.Clear();

        //clear Notice
        Global.NoticePopupMgr.Init();

        Global.FacebookMgr.InitFaceBook();
    }

    /// <summary>
    /// Clears the session and loads the character select scene.
    /// </summary>
    public void ExitSelect()
    {
        ClearGame("ExitSelect");
        Global.SceneMgr.LoadLevel_Scene((ushort)EMainScene.MAINSCENE_SELECT);
    }

    /// <summary>
    /// The flags are set before disconnecting and clearing. BGM is cleared only when leaving a
    /// scene other than select, and the asset bundle load type is reset before the login scene
    /// loads.
    /// </summary>
    public void BackToLogin(bool IsBackLoginWebView = true)
    {
        m_bIsBackLoginWebView = IsBackLoginWebView;
        m_bIsHideLogo = true;
        m_bIsBackLogin = true;
        Global.SelectMgr.IsExitSelect = true;
        Global.NetworkMgr.Disconnect();
        ClearGame("ExitSelect");

        switch (Global.GameMgr.m_StoreType)
        {
            case EPAYMENT_STORE.GOOGLE:
            case EPAYMENT_STORE.TSTORE:
                Global.IgawMgr.FirstLoginInGame = true;
                break;
        }

        if (!Global.SceneMgr.IsSelectScene())
        {
            IGlobal.SoundAction.ClearBGM();
        }
        IGlobal.AssetBundleMgr.ClearLoadType();
        Global.SceneMgr.LoadLoginScene();
    }
	
    /// <summary>
    /// The argument is unused; this applies -1 (never sleep) again.
    /// </summary>
    public void SetTimeOut(string data)
    {
        Screen.sleepTimeout = -1;
    }

    /// <summary>
    /// OK stores NightPush 2 and Cancel stores 1. Each shows an info box, then saves the GCM option
    /// with its current UseGCM. The labels are replaced only if the box was created.
    /// </summary>
    public void SetNightPush()
    {
        CMsgBox msgBox = Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12083), EMSG_BOX_STYLE.MBS_OKCANCEL,  null,
        delegate(bool br)
        {
            if (br == true)
            {
                Global.GameMgr.m_Option.NightPush = 2;
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12084), EMSG_BOX_STYLE.MBS_OK, null, null);
            }
            else
            {
                Global.GameMgr.m_Option.NightPush = 1;
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(12085), EMSG_BOX_STYLE.MBS_OK, null, null);
            }
            Global.GameMgr.m_Option.SaveDataUseGCM(Global.GameMgr.m_Option.UseGCM);
        });
        if (msgBox != null)
        {
            CButtonControl btnControl = msgBox.m_YesButton.GetComponent<CButtonControl>();
            if (btnControl != null)
                btnControl.SetText(IGlobal.DataMgr.GetInterFaceText(12086));
            btnControl = msgBox.m_NoButton.GetComponent<CButtonControl>();
            if (btnControl != null)
                btnControl.SetText(IGlobal.DataMgr.GetInterFaceText(12087));
        }
    }
}
