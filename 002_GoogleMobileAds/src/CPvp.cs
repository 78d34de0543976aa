/*
 * Tracks the client's state for a PvP dungeon match: whether PvP is active, the local team id, and
 * a table of teammates keyed by character index. The login and load callbacks and the Wait, Begin,
 * Run, End and Destroy phase methods switch m_IsPvp on or off and show, hide or destroy the
 * skirmish, chat, map and party windows for each phase. Each phase also resets the idle-input
 * timer that CheckPvpInput polls. Within this class only BeginState and RunState arm that timer,
 * because a PvpInputTime of zero turns the check off. UpdateTeamMember fills the teammate table,
 * and IsTeamMember, SetPvpTeamIcon and SetHeroDie read it.
 */
using System.Collections.Generic;
using UnityEngine;


public class CPvp
{
    /// <summary>
    /// Seconds with no mouse, touch or joystick input before CheckPvpInput shows a warning. The
    /// third warning ends the session.
    /// </summary>
    private float m_InputCheckTime = 70.0f;

    private bool m_IsPvp = false;
    private bool m_IsPvpRequest = false;
    /// <summary>
    /// Time.time of the last input seen. A value of 0 turns the idle check off.
    /// </summary>
    private float m_PvpInputTime = 0.0f;
    /// <summary>
    /// Number of idle warnings shown since the last phase reset. When it reaches 3, CheckPvpInput
    /// logs out of the dungeon.
    /// </summary>
    private int m_InputCheckCount = 0;
    /// <summary>
    /// Cast to EPVP_TEAM in SetPvpTeamIcon to pick the name-card icon.
    /// </summary>
    private ushort m_TeamID = 0;
    /// <summary>
    /// Created on first use by UpdateTeamMember, so it is null until the first teammate arrives.
    /// Keyed by PVPTEAMMEMBER_INFO.Idx.
    /// </summary>
    private Dictionary<ulong, PacketDataDef.PVPTEAMMEMBER_INFO> m_TeamMember;

    public CPvp()
    {
        
    }

    public bool IsPvp { get { return m_IsPvp; } }
    public bool IsPvpRequest { get { return m_IsPvpRequest; } set { m_IsPvpRequest = value; } }

    public ushort TeamID { get { return m_TeamID; } set { m_TeamID = value; } }
    public float PvpInputTime { get { return m_PvpInputTime; } set { m_PvpInputTime = value; } }

    /// <summary>
    /// Empties the teammate table without discarding it. The idle timer and warning count are left
    /// as they are.
    /// </summary>
    public void Init()
    {
        m_IsPvp = false;
        m_IsPvpRequest = false;
        m_TeamID = 0;
        DeleteTeamMember();
    }

    /// <summary>
    /// Marks PvP as active but leaves the idle check off (time 0) until BeginState or RunState
    /// stamps a time.
    /// </summary>
    public void AnsLoginInDun()
    {
        m_IsPvp = true;

        PvpInputTime = 0.0f;
        m_InputCheckCount = 0;
    }

    public void AnsLoginSession()
    {
        m_IsPvp = false;   
    }

    public void EndLoadPvp()
    {
        m_IsPvp = true;

        PvpInputTime = 0.0f;
        m_InputCheckCount = 0;
    }

    /// <summary>
    /// Destroys the skirmish window so that a later match builds a new one.
    /// </summary>
    public void EndLoadSession()
    {
        m_IsPvp = false;
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SkirmishWindow);
    }

    /// <summary>
    /// Chat switches to team mode in any PvP dungeon. Only dungeons of the infinite sub-type also
    /// get the state window and an opened map.
    /// </summary>
    public void WaitState()
    {        
        m_IsPvp = true;

        // 거점점령
        Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_ID_MINIMAP_FULLVIEW);

        // The definition can be null. Both checks below test for null before reading SubType.
        SIndunDEF? kIndunInfoDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
        if (kIndunInfoDef != null && kIndunInfoDef.Value.SubType == (int)EDUNGEON_TYPE.DUNGEON_TYPE_INFINITE)
        {
            CSkirmishStateWindow StateWindow = Global.WindowMgr.GetDynamicWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
            if (StateWindow != null && !StateWindow.IsActive())
                StateWindow.SetActiveWindow(true);
        }

        CChatWindow pChatWindow = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (pChatWindow != null)
            pChatWindow.SetTeamMode(true);

        if (kIndunInfoDef != null && kIndunInfoDef.Value.SubType == (int)EDUNGEON_TYPE.DUNGEON_TYPE_INFINITE)
        {
            // Open Map
            CMapWindow MapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);

            if (MapWindow != null)
                MapWindow.OnBtnOpenMap();
        }

        PvpInputTime = 0.0f;
        m_InputCheckCount = 0;
    }

    /// <summary>
    /// Uses an auto item, shows the start banner, then arms the idle check by stamping the current
    /// time.
    /// </summary>
    public void BeginState()
    {
        Global.HERO.AutoManager.AutoUseItem();

        // Show Start
        CSkirmishWindow Window = Global.WindowMgr.GetDynamicWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
        if (Window != null)
        {
            if( !Window.IsActive() )
                Window.SetActiveWindow( true );

            Window.ShowStart();
        }
  
        // A non-zero stamp enables CheckPvpInput. The player then has 70 seconds from here to give
        // input.
        PvpInputTime = Time.time;
        m_InputCheckCount = 0;
    }

    /// <summary>
    /// Hides the start banner, slides the state window, and restamps the timer so the idle period
    /// counts from the start of the fight.
    /// </summary>
    public void RunState(float RunTime)
    {
        // Hide Start
        CSkirmishWindow Window = Global.WindowMgr.GetActiveWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
        if (Window != null)
        {
            Window.HideStart();
        }   

        CSkirmishStateWindow StateWindow = Global.WindowMgr.GetActiveWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
        if (StateWindow != null)
        {
            StateWindow.MoveWindow(true);
        }

        PvpInputTime = Time.time;
        m_InputCheckCount = 0;
    }

    /// <summary>
    /// Stops auto hunting, turns off the player view and tears down the enter and view windows
    /// before the result screen shows the rewards and team info.
    /// </summary>
    public void EndState(SIndunDEF? Def, bool Result, float TimeOut, PacketDataDef.INDUNREWARD_INFO[] Info, PacketDataDef.PVPINDUNTEAM_INFO[] TeamInfo)
    {
        if (Global.HERO != null) Global.HERO.AutoManager.StopAutoHunting();

        if (Global.HERO != null) Global.HERO.ObjectState.IsPlayerView = false;

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.DungeonEnterWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.PlayerViewWindow);
        Global.WindowMgr.HideWindow(EWINDOW_ID.MapWindow);

        CSkirmishWindow Window = Global.WindowMgr.GetDynamicWindow<CSkirmishWindow>(EWINDOW_ID.SkirmishWindow);
        if (Window != null)
        {
            if( !Window.IsActive() )
                Window.SetActiveWindow( true );

            Window.ShowResult_Pvp(Def,Result, Info, TeamInfo);
        }        

        // Zero turns off the idle check, so no logout can happen while results are on screen.
        PvpInputTime = 0.0f;
        m_InputCheckCount = 0;
    }

    /// <summary>
    /// Also called by CheckPvpInput just before it forces a logout.
    /// </summary>
    public void DestroyState()
    {
        DeleteTeamMember();

        // 채팅창 그룹 제거
        CChatWindow pChatWindow = Global.WindowMgr.GetDynamicWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (pChatWindow != null)
            pChatWindow.SetTeamMode(false);

        if (Global.HERO != null)
            Global.HERO.ObjectState.IsPlayerView = false;

        // 파티 윈도우 제거
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.LeftPartyWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SkirmishStateWindow);
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.PlayerViewWindow);

        PvpInputTime = 0.0f;
        m_InputCheckCount = 0;
    }    

    // Team Member
    public void UpdateTeamMember(PacketDataDef.PVPTEAMMEMBER_INFO Info)
    {
        if (m_TeamMember == null)
        {
            m_TeamMember = new Dictionary<ulong, PacketDataDef.PVPTEAMMEMBER_INFO>();
        }

        if (m_TeamMember.ContainsKey(Info.Idx))
        {
            m_TeamMember[Info.Idx] = Info;
        }
        else
        {
            m_TeamMember.Add(Info.Idx, Info);
        }

        // Count is 1 on the first insert into an empty table. The hero's icon only changes if the
        // hero's own index is a key, because SetPvpTeamIcon checks IsTeamMember first.
        if (m_TeamMember.Count == 1)
        {
            SetPvpTeamIcon(Global.HERO, true);
        }

        CCharacter pkCharacter = Global.ObjectMgr.GetObjectByCharacterIdx(Info.Idx);
        if (pkCharacter != null)
        {
            Global.ObjectMgr.AddPvpTeamMember(pkCharacter);
            SetPvpTeamIcon(pkCharacter, true);
        }
    }

    public void DeleteTeamMember()
    {
        if (m_TeamMember != null)
        {
            m_TeamMember.Clear();
        }
    }

    /// <summary>
    /// Returns false before any teammate has been added, when the table is still null.
    /// </summary>
    public bool IsTeamMember(ulong Idx)
    {
        if (m_TeamMember != null && m_TeamMember.ContainsKey(Idx))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns null before the first UpdateTeamMember.
    /// </summary>
    public Dictionary<ulong, PacketDataDef.PVPTEAMMEMBER_INFO> GetPvpMember()
    {
        return m_TeamMember;
    }

    /// <summary>
    /// Returns null when Idx is not in the table.
    /// </summary>
    public PacketDataDef.PVPTEAMMEMBER_INFO? GetPvpMember(ulong Idx)
    {
        if (m_TeamMember.ContainsKey(Idx))
            return m_TeamMember[Idx];

        return null;
    }

    /// <summary>
    /// Runs only while the dungeon manager's PvP instance reports IsPvp. For infinite-type dungeons
    /// it resets the left party window, looking for an active one before asking for a dynamic one,
    /// and moves it when the state window is on. The minimap refresh runs for any PvP dungeon type.
    /// </summary>
    public void UIReset()
    {
        if (Global.InDungeonMgr.Pvp.IsPvp == false)
            return;

        // PVP인지 검사
        SIndunDEF? kIndunInfoDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
        if (kIndunInfoDef != null && kIndunInfoDef.Value.SubType == (int)EDUNGEON_TYPE.DUNGEON_TYPE_INFINITE)
        {
            CLeftPartyWindow pWindow = Global.WindowMgr.GetActiveWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);
            if (pWindow == null)
                pWindow = Global.WindowMgr.GetDynamicWindow<CLeftPartyWindow>(EWINDOW_ID.LeftPartyWindow);

            if (pWindow != null)
            {
                pWindow.UIReset(true);
                CSkirmishStateWindow pStateWindow = Global.WindowMgr.GetActiveWindow<CSkirmishStateWindow>(EWINDOW_ID.SkirmishStateWindow);
                if (pStateWindow != null && pStateWindow.OnOff == true)
                {
                    pWindow.MoveWindow(false);
                }
            }
        }

        // 미니맵 캐릭터 재설정
        if (Global.MiniMap != null)
            Global.MiniMap.UpdateCharacter();
    }

    /// <summary>
    /// Applies only to objects whose index is in the team table and that have a Unit. It then sets
    /// a 64x64 name-card icon and reapplies the object's name.
    /// </summary>
    public void SetPvpTeamIcon(CBaseObject BaseObject, bool bActive = true)
    {
        if (BaseObject == null)
            return;

        // Team 검사
        if( IsTeamMember( BaseObject.GetIdx() ) == false )
            return;

        if (BaseObject.Unit == null)
        {
            Debug.LogWarning("SetPVPTeamIcon... BaseObject.Unit == null" );
            return;
        }

        // Default icon, kept for any team id other than the three listed. For example, a team id
        // that casts to PVP_TEAM_2 gives 111.
        uint iconnumber = 110;
        
        switch ((EPVP_TEAM)m_TeamID)
        {
            case EPVP_TEAM.PVP_TEAM_1:
                {
                    iconnumber = 110;   
                }
                break;
            case EPVP_TEAM.PVP_TEAM_2:
                {
                    iconnumber = 111;
                }
                break;
            case EPVP_TEAM.PVP_TEAM_3:
                {
                    iconnumber = 112;
                }
                break;
        }

        // 아이콘 셋팅  		
		BaseObject.Unit.NameCard.SetIcon( iconnumber, bActive, new Vector2( 64, 64 ));		

        // 아이디 셋팅 ( 유닛만 )
		BaseObject.SetName( BaseObject.ObjectIdentity.m_Name );
    }


    /// <summary>
    /// Returns at once while the timer is 0. In joystick mode every call counts as input. Otherwise
    /// a left or right mouse-button press or any touch restamps the timer and returns.
    /// </summary>
    public void CheckPvpInput()
    {
        if (m_PvpInputTime == 0.0f)
            return;

        if (Global.InputMgr.IsJoystick())
        {
            PvpInputTime = Time.time;
            return;
        }
        else
        {
            if (Input.GetMouseButtonDown(0) == true) // 마우스 좌 버튼
            {
                PvpInputTime = Time.time;
                return;
            }

            if (Input.GetMouseButtonDown(1) == true) // 마우스 우 버튼
            {
                PvpInputTime = Time.time;
                return;
            }

            if (Input.touchCount >= 1) // 터치
            {
                PvpInputTime = Time.time;
                return;
            }
        }

        // Example: stamp at 100 with no input. At 170.5 the first warning (text 963) appears and
        // the stamp becomes 170.5. At 240.6 the second warning appears, and at 310.7 the third, so
        // the count reaches 3.
        if ((Time.time - PvpInputTime) > m_InputCheckTime)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(963), EMSG_BOX_STYLE.MSG_BOX_STYLE_OK, null, null);
            m_InputCheckCount++;
            PvpInputTime = Time.time;
        }

        // After the third warning, message 964 is shown and the timer and count are zeroed, so
        // later calls return early.
        if (m_InputCheckCount >= 3)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(964), EMSG_BOX_STYLE.MSG_BOX_STYLE_OK, null, null);
            PvpInputTime = 0.0f;
            m_InputCheckCount = 0;
            // The logout only happens while inside a dungeon. DestroyState clears the team and its
            // windows before IndunLogout.
            if (Global.InDungeonMgr.IsInDun)
            {
                DestroyState();
                Global.InDungeonMgr.IndunLogout();
            }
        }
    }

    /// <summary>
    /// Hides the battle stat, target, party and top map windows and turns off the idle check.
    /// </summary>
    public void SetHeroDie()
    {
        // EXP
        Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_ID_BATTLESTAT);

        // Target
        Global.WindowMgr.HideWindow(EWINDOW_ID.TargetWindow);

        // Party
        Global.WindowMgr.HideWindow(EWINDOW_ID.LeftPartyWindow);
        
        // D/U 상단 지도
        Global.WindowMgr.HideWindow(EWINDOW_ID.WINDOW_ID_INDUNMAPTOP);

        PvpInputTime = 0.0f;

        SIndunDEF? IndunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
        // A null definition falls through to the player view. A known definition continues only
        // for the guild-mission sub-type.
        if (IndunDef != null)
        {
            if (IndunDef.Value.SubType != (int)EDUNGEON_TYPE.DUNGEON_TYPE_GUILD_MISSION)
                return;
        }

        // The true argument is passed to the window lookup. The window gets text 943 and one view
        // per stored teammate.
        CPlayerViewWindow PlayerView = Global.WindowMgr.GetDynamicWindow<CPlayerViewWindow>(EWINDOW_ID.PlayerViewWindow, true);
        if (PlayerView != null)
        {
            PlayerView.SetText(IGlobal.DataMgr.GetInterFaceText(943));

            // The loop is skipped if no teammate has ever been added, since m_TeamMember is then
            // null.
            if (m_TeamMember != null)
            foreach (KeyValuePair<ulong, PacketDataDef.PVPTEAMMEMBER_INFO> TeamMember in m_TeamMember)
            {
                PacketDataDef.PVPTEAMMEMBER_INFO Member = TeamMember.Value;
                PlayerView.AddView(Member.Idx);
            }
        }
    }
}
