/*
 * Holds the client-side arena state: the hero's ranking figures, a ranking page cursor, a cached
 * matching list, and flags for being in the arena and for the match having started. Request
 * methods check the in-dungeon network lock, send a request and show the waiting window. Returned
 * data comes in through SetHeroInfo, AddRanking and AddMatchingList. RankUIReset and
 * MatchingUIReset then push it to the open arena window. The load and state methods switch flags,
 * windows, the main camera, hero input and auto play as the arena is entered, waited on, run,
 * ended and torn down.
 */
using PacketDataDef;
using System.Collections.Generic;
using UnityEngine;

public class CArena
{
    /// <summary>
    /// Number of ranking rows per requested page. ReqPage divides the UI row count by it to find
    /// how many pages are already on screen.
    /// </summary>
    private const int ViewRankCount = 20;

    /// <summary>
    /// These five figures are kept only so RankUIReset(true) can pass them to the arena window.
    /// SetHeroInfo sets them and Init zeroes them.
    /// </summary>
    private uint m_HeroRank;
    private uint m_HeroRankRate;
    private uint m_HeroScore;
    private uint m_HeroWin;
    private uint m_HeroTotal;

    private ushort m_ArenaId;
    private bool m_bActiveArena;

    /// <summary>
    /// Set from outside once no further ranking page is expected. While it is true, ReqPage sends
    /// nothing.
    /// </summary>
    private bool m_bMaxPage;
    /// <summary>
    /// Page cursor for ranking requests. ReqPage asks for CurPage + 1 but never advances the cursor
    /// itself, so it changes only through the setter or Init.
    /// </summary>
    private ushort m_CurPage;

    private float m_LifeTime;
    private float m_LifeStartTime;

    /// <summary>
    /// Created lazily by AddMatchingList, so it stays null until the first entry. While it holds
    /// any entry, ReqMatching reuses it instead of asking the server.
    /// </summary>
    private List<ARENAEVENTCHARACTER_INFO> m_MatchingList;

    private bool m_IsArena;
    private bool m_IsArenaStart;

    public bool IsArena
    {
        get { return m_IsArena; }
    }

    public bool IsArenaStart
    {
        get { return m_IsArenaStart; }
    }

    public ushort ArenaId
    {
        get { return m_ArenaId; }
        set { m_ArenaId = value; }
    }

    public bool IsActiveArena
    {
        get { return m_bActiveArena; }
        set { m_bActiveArena = value; }
    }

    public float ArenaLifeTime
    {
        get { return m_LifeTime; }
        // Assigning a life time also restamps the start with Time.time, so the pair always
        // describes one countdown that began at the moment of assignment.
        set
        {
            m_LifeTime = value;
            m_LifeStartTime = Time.time;
        }
    }

    public float ArenaLifeStartTime
    {
        get { return m_LifeStartTime; }
    }

    public bool IsMaxPage
    {
        get { return m_bMaxPage; }
        set { m_bMaxPage = value; }
    }

    public ushort CurPage
    {
        get { return m_CurPage; }
        set { m_CurPage = value; }
    }

    public List<ARENAEVENTCHARACTER_INFO> MatchingList
    {
        get { return m_MatchingList; }
    }

    /// <summary>
    /// Resets the figures, paging, timing and flags, and empties the matching cache. ArenaId and
    /// IsActiveArena keep their values.
    /// </summary>
    public void Init()
    {
        m_HeroRank = 0;
        m_HeroRankRate = 0;
        m_HeroScore = 0;
        m_HeroWin = 0;
        m_HeroTotal = 0;

        m_bMaxPage = false;
        m_CurPage = 0;

        m_LifeTime = 0.0f;
        m_LifeStartTime = 0.0f;

        m_IsArena = false;
        m_IsArenaStart = false;

        // The list is cleared rather than dropped, so the same instance survives and the next
        // ReqMatching goes to the server.
        RemoveAllMatchingList();
    }

    public void SetHeroInfo(uint HeroRank, uint HeroRankRate, uint HeroScore, uint HeroWin, uint HeroTotal)
    {
        m_HeroRank = HeroRank;
        m_HeroScore = HeroScore;
        m_HeroWin = HeroWin;
        m_HeroTotal = HeroTotal;

        m_HeroRankRate = HeroRankRate;
    }

    public void AddMatchingList(ARENAEVENTCHARACTER_INFO Info)
    {
        if (m_MatchingList == null)
        {
            m_MatchingList = new List<ARENAEVENTCHARACTER_INFO>();
        }
        m_MatchingList.Add(Info);
    }

    public void RemoveAllMatchingList()
    {
        if (m_MatchingList != null)
        {
            m_MatchingList.Clear();
        }
    }

    public void AddRanking(ARENAEVENTRANK_INFO Info)
    {
        // The rank is handed only to an arena window that is already open; with none open it is
        // not kept anywhere.
        var ArenaWin = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (ArenaWin)
        {
            ArenaWin.AddRank(Info);
        }
    }

    public void RankUIReset(bool bUpdateInfo)
    {
        var ArenaWin = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (ArenaWin)
        {
            // Pass false to refresh only the rows and keep the hero figures that were last shown.
            if (bUpdateInfo)
            {
                ArenaWin.SetHeroInfo(m_HeroRank, m_HeroRankRate, m_HeroScore, m_HeroWin, m_HeroTotal);
            }
            ArenaWin.UpdateRankUI();
        }
    }

    /// <summary>
    /// Uses integer division. With CurPage 1, a UIRankCount of 39 gives 1, which is not above 1, so
    /// nothing is sent. A count of 40 gives 2, so page 2 is requested.
    /// </summary>
    public void ReqPage(uint UIRankCount)
    {
        // UI 페이지가 넘어갔을 경우.
        if ((UIRankCount / ViewRankCount) <= m_CurPage)
        {
            return;
        }

        // 이전에 최대치 까지 받아 온 경우 요청 하지 않음.
        if (m_bMaxPage)
        {
            return;
        }

        // Net Lock
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            return;
        }

        // The page sent is one past the cursor, cast to ushort.
        Global.NetworkMgr.ReqArenaEventRanking(ArenaId, (ushort)(m_CurPage + 1));
        Global.WindowMgr.WaitingWindow.Play(true, true, false);
    }

    public void ReqInfo()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            return;
        }

        var ArenaWin = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (ArenaWin)
        {
            // 현재 리스트 Clear
            ArenaWin.Clear();
        }

        Global.WindowMgr.WaitingWindow.Play(true, true, false);
        Global.NetworkMgr.ReqArenaEventScore(ArenaId);
    }

    public void ReqMatching()
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            return;
        }

        // A non-empty cache is shown again without a request. Only an empty or never-created list
        // triggers the server call.
        if (m_MatchingList != null && m_MatchingList.Count > 0)
        {
            MatchingUIReset();
        }
        else
        {
            Global.NetworkMgr.ReqArenaEventMatching(ArenaId);
            Global.WindowMgr.WaitingWindow.Play(true, true, false);
        }
    }

    public void MatchingUIReset()
    {
        var ArenaWin = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (ArenaWin)
        {
            ArenaWin.SetMatchingInfo();
        }
    }

    public void AnsLoginInDun()
    {
        m_IsArena = true;
    }

    public void AnsLoginSession()
    {
        m_IsArena = false;
    }

    /// <summary>
    /// Marks the arena as entered and stops the game camera from following or searching for a
    /// target. It then places the main camera according to the screen shape.
    /// </summary>
    public void EndLoadArena()
    {
        m_IsArena = true;

        if (Global.CurrentCamera != null)
        {
            Global.CurrentCamera.Target = null;
            Global.CurrentCamera.TargetSearch = false;
        }

        if (Camera.main == null)
        {
            return;
        }

        // Ratios match within 0.001. 1920x1080 gives 1.7778 and takes the 16:9 branch, 1280x800
        // gives 1.6 (16:10), and 1024x768 gives 1.3333 (4:3). Any other shape, such as 2340x1080
        // at about 2.1667, gets the same placement as 16:9.
        var CurRate = (float)Screen.width / (float)Screen.height;

        if (Mathf.Abs(CurRate - (16.0f / 9.0f)) < 0.001f)
        {
            // 와이드
            Camera.main.transform.position = new Vector3(60.5f, 3.0f, 49.0f);
            Camera.main.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            Camera.main.farClipPlane = 60.0f;
            Camera.main.nearClipPlane = 9.0f;
            Camera.main.fieldOfView = 25.0f;
        }
        else if (Mathf.Abs(CurRate - (16.0f / 10.0f)) < 0.001f)
        {
            // 와이드
            Camera.main.transform.position = new Vector3(60.5f, 3.5f, 45.0f);
            Camera.main.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            Camera.main.farClipPlane = 60.0f;
            Camera.main.nearClipPlane = 9.0f;
            Camera.main.fieldOfView = 25.0f;
        }
        else if (Mathf.Abs(CurRate - (4.0f / 3.0f)) < 0.001f)
        {
            Camera.main.transform.position = new Vector3(60.5f, 3.8f, 43.0f);
            Camera.main.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            Camera.main.farClipPlane = 60.0f;
            Camera.main.nearClipPlane = 9.0f;
            Camera.main.fieldOfView = 30.0f;
        }
        else
        {
            Camera.main.transform.position = new Vector3(60.5f, 3.0f, 49.0f);
            Camera.main.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            Camera.main.farClipPlane = 60.0f;
            Camera.main.nearClipPlane = 9.0f;
            Camera.main.fieldOfView = 25.0f;
        }
    }

    /// <summary>
    /// Restores camera target search, opens the hero menu on its arena view and starts matching in
    /// the arena window. Without an open hero menu window, both window steps are skipped.
    /// </summary>
    public void EndLoadSession()
    {
        m_IsArena = false;

        Global.CurrentCamera.TargetSearch = true;

        var HeromenuWin = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeromenuWin == null)
        {
            return;
        }

        if (HeromenuWin.IsActive() == false)
        {
            HeromenuWin.SetActiveWindow(true);
        }

        HeromenuWin.OnShowArena();

        var ArenaWin = Global.WindowMgr.GetActiveWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
        if (ArenaWin != null)
        {
            ArenaWin.OnBtnMatchingStart();
        }
    }

    /// <summary>
    /// Hides the base windows, shows the instance start window and blocks hero movement input until
    /// EndState or DestroyState lifts the block.
    /// </summary>
    public void WaitState()
    {
        m_IsArena = true;

        Global.WindowMgr.HideBaseWindow();
        Global.WindowMgr.ShowWindow(EWINDOW_ID.INDUNSTART, true);

        Global.HERO.InputMoveStop = true;
    }

    public void BeginState()
    {
        m_IsArenaStart = true;
    }

    /// <summary>
    /// Turns on auto hunting with skill rotation but stops automatic item use. It then starts a
    /// timeout countdown of RunTime on the timer window.
    /// </summary>
    public void RunState(float RunTime)
    {
        m_IsArenaStart = true;

        //자동 사냥 시작
        Global.HERO.AutoManager.SKillRotation = true;
        Global.HERO.AutoManager.AutoHunting();
        Global.HERO.AutoManager.StopAutoUseItem();

        var Timer = Global.WindowMgr.GetDynamicWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
        Timer.SetTime(ETIMERWIN_TYPE.TIMEOUT, RunTime, null, true, null);
    }

    /// <summary>
    /// Result, TimeOut, Info and Score go unchanged to the result window, which is activated first
    /// if hidden. The running timer is stopped afterwards.
    /// </summary>
    public void EndState(bool Result, float TimeOut, INDUNREWARD_INFO[] Info, uint Score)
    {
        m_IsArenaStart = false;

        Global.HERO.InputMoveStop = false;

        //자동 사냥 종료.
        Global.HERO.AutoManager.StopAutoHunting();

        var ArenaResult = Global.WindowMgr.GetDynamicWindow<CArenaResultWindow>(EWINDOW_ID.ArenaResultWindow);
        if (ArenaResult != null)
        {
            if (ArenaResult.IsActive() == false)
            {
                ArenaResult.SetActiveWindow(true);
            }

            ArenaResult.ShowResult(Result, TimeOut, Info, Score);
        }

        var Timer = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
        if (Timer != null)
        {
            Timer.StopTime();
        }
    }

    /// <summary>
    /// Teardown that tolerates a missing hero: it stops any running timer, frees movement input,
    /// destroys the result window and clears the started flag.
    /// </summary>
    public void DestroyState()
    {
        var Timer = Global.WindowMgr.GetActiveWindow<CTimerWindow>(EWINDOW_ID.TimerWindow);
        if (Timer != null)
        {
            Timer.StopTime();
        }

        if (Global.HERO != null)
        {
            Global.HERO.InputMoveStop = false;
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.ArenaResultWindow);
        m_IsArenaStart = false;
    }
}
