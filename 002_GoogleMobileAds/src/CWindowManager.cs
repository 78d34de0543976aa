/*
 * Keeps a registry of UI windows keyed by EWINDOW_ID, loads each one on demand under a parent root
 * chosen by the id's numeric range, and shows, hides or destroys them through that registry. A
 * separate display stack records which base window is open and which popups sit over it.
 * PopDisplayStack unwinds that stack one step per back press, choosing per id whether to call the
 * window's AndroidBackBtn, hide it or destroy it. Message boxes, number boxes and icons are built
 * from prefabs, and each box follows the same steps: instantiate under the popup root,
 * Initialization, fill content, OnActive(true), then attach to an optional parent window. Windows
 * that implement IMark are also kept in a second list so the asset bundle callback registered by
 * Init can reach them. Win_Root and PopUp_Root must be assigned before any window load or box
 * creation, because those calls dereference them without checks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Implements IMark itself through MarkCollect, which forwards the call to every registered mark
/// window.
/// </summary>
public class CWindowManager : IMark
{
    private CWindowRoot m_WindowRoot;

    private CPopUpRoot  m_PopUpRoot;

    private CNameCardRoot m_NameCardRoot;

    /// <summary>
    /// Cached lazily by the WaitingWindow property; PopDisplayStack reads this field directly, so
    /// its busy check only takes effect after that property has been read at least once.
    /// </summary>
    private CWaitingWindow m_WaitingWindow;

    private CLoginWindow  m_LoginWindow;

    //inventory window(inventory_ShowAstra_btn)에서 touchEnd가 똑같을 때 중복 호출 방지를 위한 각 Msg 인터페이스
    private CMsgItemBox        m_MsgItemBox;
    private CMsgCashShopBox    m_MsgCashShopBox;
    private CMsgSystemNoticeBox m_MsgSystemNoticeBox;

    #region WINDOW
    /// <summary>
    /// Holds at most one window per id. AddWindows ignores a second registration for an id already
    /// present, and DestroyDynamicWindow removes the entry so the next GetDynamicWindow loads a
    /// fresh instance.
    /// </summary>
    private Dictionary<EWINDOW_ID, CWindow> m_Windows = new Dictionary<EWINDOW_ID, CWindow>();
    /// <summary>
    /// Subset of the registered windows that implement IMark, kept in step with m_Windows on add
    /// and destroy; ClearWindowID empties both without destroying anything.
    /// </summary>
    private List   <IMark> m_MarkWindows = new List<IMark>();

    #endregion

    #region DisplayStack
    /// <summary>
    /// Open box windows counted by IncPopupCount and DecPopupCount; a window added twice is counted
    /// twice, and each Remove takes out one occurrence.
    /// </summary>
    private List   <CWindow> m_BoxWindows = new List<CWindow>();
    /// <summary>
    /// Value pair of an id and an optional window reference, which is null when the caller pushed
    /// only an id.
    /// </summary>
    public  struct SDisplayStackPopup
    {
        public EWINDOW_ID WinID;
        public CWindow    Windows ;
    }

    /// <summary>
    /// Declared as a class so the entry returned by Peek is a reference: assigning Popups or
    /// pushing onto it changes the entry that is still inside m_DisplayStack.
    /// </summary>
    public class SDisplayStack
    {
        public SDisplayStackPopup Win;
        public Stack<SDisplayStackPopup> Popups;
    }
    /// <summary>
    /// The top entry is the most recently opened base window; its Popups stack, if any, holds
    /// dialogs opened over it, and back handling consumes those popups before the window itself.
    /// </summary>
    private Stack  <SDisplayStack> m_DisplayStack = new Stack<SDisplayStack>();
    #endregion

    /// <summary>
    /// Re-entry guard for both HideSystemWindow variants, set only while their window sweeps run.
    /// </summary>
    private bool m_bSystemUIHide;

    //AR카메라 상태
    private int    m_nScreenModeIndex;

    public EWINDOW_SELECT WindowSelct { get; set; }

    #region 최초 init

    /// <summary>
    /// Registers MarkCollect as the asset bundle manager's mark texture callback. It must run after
    /// IGlobal.AssetBundleMgr exists; otherwise only an error is logged and mark windows never
    /// receive the callback.
    /// </summary>
    public void Init()
    {
        if(null != IGlobal.AssetBundleMgr)
            IGlobal.AssetBundleMgr.SetCallbackFromCollectMarkTexture(MarkCollect);
        else
            Debug.LogError("<color=red>IGlobal.AssetBundleMgr == null<red>반드시 셋팅되어야 합니다.");
    }
    #endregion


    #region DisplayStack 관련 함수
    /// <summary>
    /// Pushes a new base entry with no popups. Win.WinID can be assigned through pdStack because
    /// Win is a field of a class instance, so the struct is changed in place rather than as a copy.
    /// </summary>
    public void AddDisplayWindow(EWINDOW_ID id, CWindow win = null)
    {
        SDisplayStack pdStack = new SDisplayStack();
        pdStack.Win.WinID = id;
        pdStack.Win.Windows = win;
        pdStack.Popups = null;
        m_DisplayStack.Push(pdStack);
    }

    /// <summary>
    /// Attaches a popup to the top entry. With an empty stack the popup becomes a base entry
    /// instead, so PopDisplayStack treats it as a window.
    /// </summary>
    public void AddDisplayPopup(EWINDOW_ID id, CWindow win = null)
    {
        if (m_DisplayStack.Count == 0)
        {
            AddDisplayWindow(id, win);
            return;
        }
        SDisplayStack pdStack = m_DisplayStack.Peek();

        // Popups is created lazily; PopDisplayStack treats a null stack and an empty one alike.
        if(null == pdStack.Popups)
            pdStack.Popups = new Stack<SDisplayStackPopup>();

        SDisplayStackPopup Popup;
        Popup.WinID = id;
        Popup.Windows = win;
        pdStack.Popups.Push(Popup);

    }

    /// <summary>
    /// Drops the whole top entry, popups included, without touching any window; an empty stack is a
    /// no-op.
    /// </summary>
    public void RemoveDisplayStack()
    {
        if (m_DisplayStack.Count == 0)
            return;

        m_DisplayStack.Pop();
    }

    /// <summary>
    /// Performs one back step. If PopWindowId is set and differs from the top base window, it
    /// removes that id anywhere in the stack and returns. Otherwise it pops the top popup if there
    /// is one, else the top base window, and picks the action by id range.
    /// </summary>
    public bool PopDisplayStack(bool isAndroidBackBtn, EWINDOW_ID PopWindowId = 0)
    {
        //return true 면 : 이전과 다르게 끝까지 pop 했음
        //return false 면 : 취소( 캐릭터 터치 발동 취소 )

        //대기창이 켜져 있다면 이미 다른 Pop()이 진행중이라는 의미이므로 아무런 행동도 하지 않고 리턴
        if ((null != m_WaitingWindow) && (m_WaitingWindow.IsActive()))
            return false;

        // An empty stack counts as fully unwound.
        if (m_DisplayStack.Count == 0)
            return true;

        SDisplayStack pdStack = m_DisplayStack.Peek();

        //종료하고 싶어하는 윈도우가 linkList에 포함되어 있는지 확인하고 포함된 윈도우라면 일단 끄고 삭제
        if(PopWindowId != 0 && pdStack.Win.WinID != PopWindowId)
        {
            List<SDisplayStack> newStack = new List<SDisplayStack>();
            // i captures the starting count because each Pop shrinks Count during the loop.
            for (int i = m_DisplayStack.Count, j = 0; j < i; ++j)
            {
                SDisplayStack data = m_DisplayStack.Pop();
                if (data.Win.WinID == PopWindowId)
                    continue;

                if (data.Popups != null && data.Popups.Count > 0)
                {
                    // With a single popup, Peek avoids a rebuild; a popup that does not match
                    // stays in place.
                    if (data.Popups.Count == 1)
                    {
                        if (data.Popups.Peek().WinID == PopWindowId)
                            data.Popups.Pop();
                    }
                    else
                    {
                        // Runs the same pop, filter and re-push pass on the popup stack, so the
                        // remaining popups keep their order.
                        List<SDisplayStackPopup> newStack2 = new List<SDisplayStackPopup>();
                        for (int x = data.Popups.Count, y = 0; y < x; ++y)
                        {
                            SDisplayStackPopup Popup = data.Popups.Pop();
                            if (Popup.WinID == PopWindowId)
                                continue;
                            newStack2.Add(Popup);
                        }
                        for (int a = newStack2.Count - 1; a >= 0; a--)
                            data.Popups.Push(newStack2[a]);
                    }
                }
                newStack.Add(data);
            }
            
            for (int k = newStack.Count - 1; k >= 0; k--)
                m_DisplayStack.Push(newStack[k]);

            // Returns true even when no entry matched PopWindowId.
            return true;
        }

        #region 팝되는 윈도우 관리
        // With no popups, the base window itself is closed. The branches below group ids by their
        // numeric range in EWINDOW_ID, so they depend on the enum's ordering.
        if (pdStack.Popups == null || pdStack.Popups != null && pdStack.Popups.Count == 0)
        {
            //Pop Stack이 블록다이얼로그보다 높다면 isAndroidBackBtn로는 하지 못하는 경우임.. 그냥 끄기
            if (pdStack.Win.WinID > EWINDOW_ID.BlockDialob) //95
            {
                // Ids above BlockDialob that fall outside this window are only popped, with a
                // warning. A null window reference is popped and logged with a warning.
                if ((int)pdStack.Win.WinID > (int)(EWINDOW_ID.BlockDialob) + 1 && (int)pdStack.Win.WinID < (int)(EWINDOW_ID.ServerMissClient) - 1) //96 ~ 108
                {
                    m_DisplayStack.Pop();

                    if (null != pdStack.Win.Windows)
                    {
                        if(isAndroidBackBtn)
                            pdStack.Win.Windows.AndroidBackBtn();
                    }
                    else
                        Debug.LogWarning("Window == null");
                }
                else
                {
                    m_DisplayStack.Pop();
                    Debug.LogWarning("PDS Out of Range");
                }
            }
            //개별 윈도우입력 처리 직접 DestroyDynamicWindow를 호출해서 지운다. WindowInComponent.cs 참고
            else if ((pdStack.Win.WinID > EWINDOW_ID.MsgBoxRight && pdStack.Win.WinID < EWINDOW_ID.MsgBoxCenter) || 
                    (pdStack.Win.WinID == EWINDOW_ID.BlockDialob + 2))
            {
                //case stateset->backBtnEvent delegateFunc nullptr 와 경쟁에 의해 crash가 발생할 수 있으니 case별로 직접 처리하함.
                switch(pdStack.Win.WinID)
                {
                    // The map's back handler runs only while the minimap exists and is not
                    // disabled, and it runs whether or not isAndroidBackBtn is set; the entry is
                    // popped in either case.
                    case EWINDOW_ID.MapWindow:
                        {
                            m_DisplayStack.Pop();
                            if (null != Global.MiniMap && Global.MiniMap.MinimapMode != EMinimpMode.DISABLE)
                            {
                                CMapWindow Window = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
                                if (null != Window)
                                    Window.AndroidBackBtn();
                            }
                        }
                        break;
                    // These are popped first, and the window's own back handler then runs only for
                    // a real back press.
                    case EWINDOW_ID.BaseMenu:
                    case EWINDOW_ID.DialogBlock:
                    case EWINDOW_ID.ChatWindow:
                        {
                            m_DisplayStack.Pop();
                            if (isAndroidBackBtn)
                                pdStack.Win.Windows.AndroidBackBtn();
                        }
                        break;
                    default:
                        {
                            // Here the window is hidden and the stack entry is popped.
                            m_DisplayStack.Pop();
                            HideWindow(pdStack.Win.WinID);
                        }
                        break;
                }
            }
            else if (pdStack.Win.WinID > EWINDOW_ID.MsgBigger && pdStack.Win.WinID < EWINDOW_ID.PosibleAuth) //30 ~ 72
            {
                // Covers the system-UI range. Most entries are popped unconditionally, but
                // GuildRecommend and MarketItemList let the window decide.
                switch (pdStack.Win.WinID)
                {
                    case EWINDOW_ID.ProfileInfoKFM:
                        {
                            m_DisplayStack.Pop();
                            if (isAndroidBackBtn)
                                pdStack.Win.Windows.AndroidBackBtn();
                        }
                        break;
                    // With the back button, the result of AndroidBackBtn decides: true pops the
                    // entry, while false leaves it on the stack so the next back press reaches
                    // this window again. Without the back button the entry is popped
                    // unconditionally.
                    case EWINDOW_ID.GuildRecommend:
                    case EWINDOW_ID.MarketItemList:
                        {
                            if (isAndroidBackBtn)
                            {
                                if(pdStack.Win.Windows.AndroidBackBtn())
                                    m_DisplayStack.Pop();

                            }
                            else
                                m_DisplayStack.Pop();
                        }
                        break;
                    // Here the back handler runs first, and the entry is popped whatever the
                    // handler returns.
                    case EWINDOW_ID.DungeonReadyWindow:
                    case EWINDOW_ID.ShowCase:
                        {
                            if(isAndroidBackBtn)
                                pdStack.Win.Windows.AndroidBackBtn();
                            m_DisplayStack.Pop();
                        }
                        break;
                    // Other ids in this range are destroyed on a back press; a programmatic pop
                    // only removes the stack entry and leaves the window loaded.
                    default:
                        {
                            //Start Window Close시
                            m_DisplayStack.Pop();
                            if (isAndroidBackBtn)
                                DestroyDynamicWindow(pdStack.Win.WinID);
                        }
                        break;
                }
            }
            else
            {
                // Handles ids in none of the ranges above.
                switch (pdStack.Win.WinID)
                {
                    case EWINDOW_ID.BaseInterface:
                    case EWINDOW_ID.NoticeWindow:
                    case EWINDOW_ID.ProfileInfoKFM:
                    case EWINDOW_ID.ServerRenewal:
                        m_DisplayStack.Pop();

                        if (isAndroidBackBtn)
                            pdStack.Win.Windows.AndroidBackBtn();
                        break;
                    // Follows the same rule as GuildRecommend: a false result from AndroidBackBtn
                    // keeps the entry on the stack.
                    case EWINDOW_ID.GuildLeave:
                        {
                            //길드탈퇴는 다른 컴포넌트와 중복 이기 떄문에 완전히 다르게 처리
                            if (isAndroidBackBtn)
                            {
                                if(pdStack.Win.Windows.AndroidBackBtn())
                                    m_DisplayStack.Pop();

                            }
                            else
                                m_DisplayStack.Pop();
                        }
                        break;
                    // Destroys the window only for a back press; the stack entry is popped either
                    // way.
                    default:
                        m_DisplayStack.Pop();

                        if (isAndroidBackBtn)
                            DestroyDynamicWindow(pdStack.Win.WinID);
                        break;
                }
            }
        }
        else //Pop Window Count가 1이상 이라면
        {
            // The target is the base window under the popups. Its entry is removed and its popups
            // are re-added through AddDisplayPopup, so they attach to the entry below or, if none
            // is left, the first one becomes a new base entry.
            if(PopWindowId != 0 && pdStack.Win.WinID == PopWindowId)
            {
                //LinkList의 윈도우를 종료할 것인데 이전,다음 윈도우가 없다면 바로 팝하고 Add 한다.
                if (pdStack.Popups.Count == 1)
                {
                    // Example: entry X with one popup P over entry Y gives Y with popup P; with
                    // nothing below, P becomes a base entry.
                    m_DisplayStack.Pop();
                    var start = pdStack.Popups.Pop();
                    AddDisplayPopup(start.WinID, start.Windows);

                }
                else
                {
                    // With several popups, any popup whose id equals PopWindowId is dropped, the
                    // entry is popped, and the rest are re-added from bottom to top so their order
                    // is kept. Example: [P1, P2] over X with nothing below gives P1 as base and P2
                    // as its popup.
                    List<SDisplayStackPopup> newStack = new List<SDisplayStackPopup>();
                    for (int i = pdStack.Popups.Count, j = 0; j < i; ++j)
                    {
                        SDisplayStackPopup Popup = pdStack.Popups.Pop();
                        if (Popup.WinID == PopWindowId)
                            continue;
                        newStack.Add(Popup);
                    }

                    m_DisplayStack.Pop();
                    for (int a = newStack.Count - 1; a >= 0; a--)
                        AddDisplayPopup(newStack[a].WinID, newStack[a].Windows);
                }


                return true;
            }

            // The top popup leaves the stack before its window is handled. If it was the last one,
            // the entry stays with an empty Popups, and the next call closes the base window.
            SDisplayStackPopup popup = pdStack.Popups.Pop();
            
            // Above BlockDialob, only a back press triggers the window's handler, and a null
            // window is skipped.
            if (popup.WinID > EWINDOW_ID.BlockDialob)
            {
                if (isAndroidBackBtn)
                {
                    if (null != popup.Windows)
                    {
                        popup.Windows.AndroidBackBtn();
                    }
                }
            }
            else if (popup.WinID > EWINDOW_ID.MsgItemBox && popup.WinID < EWINDOW_ID.BlockDialob - 1)
            {
                // In the middle popup range, effect and countdown popups are destroyed, a few call
                // their own back handler, and the rest are hidden, all only for a back press.
                switch (popup.WinID)
                {
                    case EWINDOW_ID.DupStateExit:
                    case EWINDOW_ID.DupStateCountDown:
                    case EWINDOW_ID.WindowEffectConsign:
                    case EWINDOW_ID.WindowEffectPet:
                        {
                            if (isAndroidBackBtn)
                                DestroyDynamicWindow(popup.WinID);
                        }
                        break;
                    case EWINDOW_ID.CashItemBox:
                    case EWINDOW_ID.DempAstraRePackageBuy:
                    case EWINDOW_ID.ServerRenewal:

                        if (isAndroidBackBtn)
                            popup.Windows.AndroidBackBtn();
                        break;

                    default:
                        if (isAndroidBackBtn)
                            HideWindow(popup.WinID);
                        break;
                }
            }
            else
            {
                // For the remaining ids, the listed windows handle a back press themselves; any
                // other popup is destroyed even when isAndroidBackBtn is false.
                switch (popup.WinID)
                {
                    case EWINDOW_ID.ChatWindow:
                    case EWINDOW_ID.BaseMenu:
                    case EWINDOW_ID.DialogBlock:
                    case EWINDOW_ID.Calculator:
                    case EWINDOW_ID.BaseInterface:
                    case EWINDOW_ID.NoticeWindow:
                    case EWINDOW_ID.MarketItemList:
                    case EWINDOW_ID.MarketItemRegi:
                    case EWINDOW_ID.ChannelMove:
                    case EWINDOW_ID.MsgBoxForcedTermination:
                        if (isAndroidBackBtn)
                            popup.Windows.AndroidBackBtn();
                        break;

                    default:
                        DestroyDynamicWindow(popup.WinID);
                        break;
                }
            }
        }
        #endregion

        // Reached after any normal pop, telling the caller that unwinding has not finished.
        return false;
	}
    #endregion
    /// <summary>
    /// Forgets all registrations without hiding or destroying their GameObjects, so later lookups
    /// load new instances for these ids.
    /// </summary>
    public void ClearWindowID()
    {
        m_Windows.Clear();
        m_MarkWindows.Clear();
    }
    #region 캐싱 변수 get, set
    /// <summary>
    /// Supplies the main, base and system UI parents, the icon prefabs, the loading window slot and
    /// the UI camera; it must be set before any of those calls.
    /// </summary>
    public CWindowRoot Win_Root
    {
        set { m_WindowRoot = value; }
        get { return m_WindowRoot; }
    }

    /// <summary>
    /// Parent of every message box and popup; it must be set before any box creation call.
    /// </summary>
    public CPopUpRoot PopUp_Root
    {
        set { m_PopUpRoot = value; }
        get { return m_PopUpRoot; }
    }

    public CNameCardRoot NameCard_Root
    {
        set { m_NameCardRoot = value; }
        get { return m_NameCardRoot; }
    }

    /// <summary>
    /// Lazy getter that copies the waiting window from the popup root on first read; PopUp_Root
    /// must already be assigned by then.
    /// </summary>
    public CWaitingWindow WaitingWindow
    {
        get
        {
            //PopUp_Root가 초기화 하는 시점에서 아직 Unity오브젝트가 초기화가 되지 않으므로 찾아야 ok
            if (null == m_WaitingWindow)
                m_WaitingWindow = PopUp_Root.m_WaitingWindow;
            return m_WaitingWindow;
        }
    }

    public CLoginWindow LoginWindow
    {
        set { m_LoginWindow = value; }
        get { return m_LoginWindow; }
    }

    #endregion

    #region 윈도우 관련 함수
    /// <summary>
    /// Registers an existing window under its id. The first registration wins, and later ones for
    /// the same id, even with a different instance, are ignored.
    /// </summary>
    public void AddWindows(EWINDOW_ID ID, CWindow Win)
    { 
        if (!m_Windows.ContainsKey(ID))
        {
            m_Windows.Add(ID, Win);
            if(Win as IMark != null)
                m_MarkWindows.Add(Win as IMark);
        }
    }

    /// <summary>
    /// Activates a newly created window by default; an already registered window is returned as it
    /// is, with its active state untouched.
    /// </summary>
    public T GetDynamicWindow<T>(EWINDOW_ID ID) where T : CWindow
    {
        return GetDynamicWindow<T>(ID, true);
    }

    /// <summary>
    /// Returns the registered window if present, cast to T, which gives null on a type mismatch.
    /// Otherwise it loads the prefab under a parent root chosen by the id range, registers it,
    /// applies bActive, and adds it to the mark list if it implements IMark.
    /// </summary>
    public T GetDynamicWindow<T>(EWINDOW_ID ID, bool bActive) where T : CWindow
    {
        if (m_Windows.ContainsKey(ID))
        {
            return m_Windows[ID] as T;
        }

        //아직 윈도우가 생성이 안되어 있는 경우
        GameObject Component = null;
        // The ranges map to parents: main UI, base UI, system UI, and two popup ranges under the
        // popup UI. Ids outside every range leave Component null, so the method returns null.
        if (ID > EWINDOW_ID.GameStart && ID < EWINDOW_ID.CharEquipment_Ring2)
        {
            Component = IGlobal.ResMgr.LoadWindow(ID, Win_Root.m_MainUIRoot) as GameObject;
        }
        else if(ID > EWINDOW_ID.MsgBoxRight && ID < EWINDOW_ID.MsgBoxCenter)
        {
            Component = IGlobal.ResMgr.LoadWindow(ID, Win_Root.m_BaseUIRoot) as GameObject;
        }
        else if (ID > EWINDOW_ID.MsgBigger && ID < EWINDOW_ID.PosibleAuth)
        {
            Component = IGlobal.ResMgr.LoadWindow(ID, Win_Root.m_SystemUIRoot) as GameObject;
        }
        else if (ID > EWINDOW_ID.MsgBoxCustom && ID < EWINDOW_ID.MsgBoxEditCheck)
        {
            Component = IGlobal.ResMgr.LoadWindow(ID, PopUp_Root.m_PopUpUI) as GameObject;

        }
        else if (ID > EWINDOW_ID.MsgItemBox && ID < EWINDOW_ID.BlockDialob - 1)
        {
            Component = IGlobal.ResMgr.LoadWindow(ID, PopUp_Root.m_PopUpUI) as GameObject;
        }

        if (null == Component)
            return null;

        // If the loaded object has no T component, nothing is registered and null is returned.
        T pWindow = Component.GetComponent<T>();
        if (null != pWindow)
        {
            // Dictionary.Add would throw on a duplicate key; the ContainsKey check at the top
            // rules that out for this ID.
            m_Windows.Add(ID, pWindow);
            pWindow.SetActiveWindow(bActive);

            if (pWindow as IMark != null)
                m_MarkWindows.Add(pWindow as IMark);

        }

        return pWindow;
    }
    //CTestWindow등에서 메시지 박스가 만들어진 위치
    public CWindow GetMsgBoxDefWindow()
    {
        // Only looks the window up; it returns null until DialogBlock has been created, for
        // example by InitBaseWindow.
        return GetActiveWindow<CWindow>(EWINDOW_ID.DialogBlock);
    }


    /// <summary>
    /// Despite the name, this only reads the registry: it neither creates a window nor checks
    /// IsActive, so a hidden window is returned too.
    /// </summary>
    public T GetActiveWindow<T>(EWINDOW_ID ID) where T : CWindow
    {
        if (m_Windows.ContainsKey(ID))
            return m_Windows[ID] as T;

        return null;
    }

    /// <summary>
    /// Deactivates the window, unregisters it from both lists and destroys its GameObject. An id
    /// registered with a null window is simply removed.
    /// </summary>
    public void DestroyDynamicWindow(EWINDOW_ID ID)
    {
        if (!m_Windows.ContainsKey(ID))
            return;

        if (null != m_Windows[ID])
        {
            //Destroy()함수를 호출하고 해당 Frame의 마지막에 파괴한다.
            //해당 Frame전에는 오브젝트는 존재한다.
            //Destroy()가 call 되었음을 알리는 변수를 두어 다음 Frame부터는
            //레퍼런스에는 있으나 null이 아닌 케이스에 대해 참조하지 않도록 하였다.
            if (m_Windows[ID].bDestroy)
            {
                return;
            }
            m_Windows[ID].bDestroy = true;
            // OnActive(false) runs before Destroy so the window gets its deactivation handling
            // while it still exists.
            m_Windows[ID].OnActive(false);

            if (m_Windows[ID] as IMark != null)
                m_MarkWindows.Remove(m_Windows[ID] as IMark);

            GameObject.Destroy(m_Windows[ID].gameObject);
        }

        m_Windows.Remove(ID);
    }

    /// <summary>
    /// Activates only a window that is currently inactive; with bCreate false, a window that was
    /// never loaded stays unloaded.
    /// </summary>
    public void ShowWindow(EWINDOW_ID ID, bool bCreate = true)
    {
        CWindow Win = GetActiveWindow<CWindow>(ID);

        if (bCreate && null == Win)
            Win = GetDynamicWindow<CWindow>(ID);

        if (null != Win && false == Win.IsActive())
        {
            Win.SetActiveWindow(true);
        }
    }

    /// <summary>
    /// Unlike ShowWindow, this calls SetActiveWindow(true) even when the window is already active.
    /// </summary>
    public void ActiveWindow(EWINDOW_ID ID, bool bCreate = true)
    {
        CWindow Win = GetActiveWindow<CWindow>(ID);
        if (bCreate && null == Win)
            Win = GetDynamicWindow<CWindow>(ID);

        if (null != Win)
        {
            Win.SetActiveWindow(true);
        }
    }

    /// <summary>
    /// Never creates a window; unregistered ids are ignored.
    /// </summary>
    public void HideWindow(EWINDOW_ID ID)
    {
        CWindow Win = GetActiveWindow<CWindow>(ID);
        if (null != Win)
        {
            Win.SetActiveWindow(false);
        }
    }

    /// <summary>
    /// Walks every integer id from 0 up to, but not including, BlockDialob, skipping BG and any id
    /// in caller, and deactivates each active window. A null caller excludes nothing. The web
    /// notice window is closed through CloseWebView instead of SetActiveWindow.
    /// </summary>
    public void HideWindowAll(EWINDOW_ID[] caller)
    {

        for (int i = 0; i < (int)EWINDOW_ID.BlockDialob; i++)
        {
            if (i == (int)EWINDOW_ID.BG)
                continue;

            // Does a linear search of caller for each id. For example, caller {ChatWindow} keeps
            // the chat window open while everything else below BlockDialob is hidden.
            if (caller != null)
            {
                bool bBreak = true;
                for (int j = 0; j < caller.Length; j++)
                {
                    if ((int)caller[j] == i)
                    {
                        bBreak = false;
                        break;
                    }

                }
                if (bBreak == false)
                    continue;
            }

            // Casting the loop index to EWINDOW_ID treats every integer below BlockDialob as an
            // id; values with no registered window are skipped by the null check.
            EWINDOW_ID ewinID = (EWINDOW_ID)i;
            switch (ewinID)
            {
                case (EWINDOW_ID.WebNoticeWindow):
                    {
                        CWebNoticeWindow noticeWindow = GetActiveWindow<CWebNoticeWindow>(ewinID);
                        if (null != noticeWindow && noticeWindow.IsActive())
                            noticeWindow.CloseWebView(true);
                    }
                    break;
                default:
                    {
                        CWindow Win = GetActiveWindow<CWindow>(ewinID);
                        if (null != Win && Win.IsActive())
                            Win.SetActiveWindow(false);
                    }
                    break;

            }            
        }

        //NGUI 변수의 경우 dnOnDestroy에서 NGUI가 crash되어 screen shot찍을 때 끈다.
        if(null != NameCard_Root)
            NameCard_Root.gameObject.SetActive(false);

        if (null != Global.MiniMap && Global.MiniMap.gameObject.activeSelf)
            Global.MiniMap.gameObject.SetActive(false);

        // Re-activates the debug window whenever the debug flag is on, whatever the loop did to
        // it.
        if (Global.GameMgr.m_DebugWindow)
        {

            CWindow Debug = Global.WindowMgr.GetActiveWindow<CDebugWindow>(EWINDOW_ID.DebugWindow);
            if (null != Debug)
                Debug.SetActiveWindow(true);
        }
    }

    /// <summary>
    /// Uses the same id walk and exclusions as HideWindowAll but destroys windows that are active;
    /// inactive ones stay registered and loaded.
    /// </summary>
    public void DestroyWindowAll(EWINDOW_ID[] caller)
    {
        for (int i = 0; i < (int)EWINDOW_ID.BlockDialob; i++)
        {
            if (i == (int)EWINDOW_ID.BG)
                continue;

            if (caller != null)
            {
                bool bBreak = true;
                for (int j = 0; j < caller.Length; j++)
                {
                    if ((int)caller[j] == i)
                    {
                        bBreak = false;
                        break;
                    }

                }
                if (bBreak == false)
                    continue;
            }

            CWindow Win = GetActiveWindow<CWindow>((EWINDOW_ID)i);
            if (null != Win && Win.IsActive())
            {
                DestroyDynamicWindow((EWINDOW_ID)i);
            }
        }

        //NGUI 변수의 경우 dnOnDestroy에서 NGUI가 crash되어 screen shot찍을 때 끈다.
        NameCard_Root.gameObject.SetActive(false);

        if (null != Global.MiniMap && Global.MiniMap.gameObject.activeSelf)
            Global.MiniMap.gameObject.SetActive(false);

        if (Global.GameMgr.m_DebugWindow)
        {
            CWindow Debug = Global.WindowMgr.GetActiveWindow<CDebugWindow>(EWINDOW_ID.DebugWindow);
            if (null != Debug)
                Debug.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Pre-creates DialogBlock hidden. It then builds the hero's preview model from the hero
    /// object's gender, race, class, face and hair and hides it, so Global.HERO must already be
    /// set.
    /// </summary>
    public void InitBaseWindow()
    {

        if (null == GetActiveWindow<CWindow>(EWINDOW_ID.DialogBlock))
            GetDynamicWindow<CWindow>(EWINDOW_ID.DialogBlock, false);
        // The skill bar exists (hidden) before the hero's skills are bound to it (CSlotManager.UpdateSkillUI).
        if (null == GetActiveWindow<CWindow>(EWINDOW_ID.BottomWindow))
            GetDynamicWindow<CWindow>(EWINDOW_ID.BottomWindow, false);

        Global.ViewCharacter.CreateHeroModel((ECHARACTER_GENDER)Global.HERO.ObjectInfo.m_Gender, (ECHARACTER_RACE)Global.HERO.ObjectInfo.m_Race, (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class, Global.HERO.ObjectInfo.m_Face, Global.HERO.ObjectInfo.m_Hair);
        Global.ViewCharacter.HideModel();

    }

    /// <summary>
    /// Shows the standard in-game layout, creating windows as needed.
    /// </summary>
    public void ShowBaseWindow()
    {
        ShowWindow(EWINDOW_ID.MapWindow);

        ShowWindow(EWINDOW_ID.DialogBlock);
        ShowWindow(EWINDOW_ID.BaseMenu);
        ShowWindow(EWINDOW_ID.BaseInterface);
        // The quest tracker and guide windows are skipped entirely in quick battle mode.
        if(false == CSystemMenuWindow.s_bQuickBattleMode)
        {
            ShowWindow(EWINDOW_ID.LeftQuestWindow);
            ShowWindow(EWINDOW_ID.GuideWindow);
        }
        ShowWindow(EWINDOW_ID.ChatWindow);
        // bCreate is false here, so the buff bar is shown only if something else already created
        // it.
        ShowWindow(EWINDOW_ID.BuffBar, false);
        //현재 피버바 x
        GetDynamicWindow<CWindow>(EWINDOW_ID.FeverBar, false);

        // Created hidden so notices can be shown later without a load; it is shown at once only
        // when there are alarms.
        GetDynamicWindow<CWindow>(EWINDOW_ID.NoticeWindow, false);

        if (Global.NoticeMgr.IsShowNoticeAlarms())
        {
            ShowWindow(EWINDOW_ID.NoticeWindow);
            Global.NoticeMgr.UpdateNoticeAlarm();
        }
        Global.NoticePopupMgr.ShowFirstPopup();
		if (null != Global.MiniMap && Global.MiniMap.gameObject.activeSelf == false)
			Global.MiniMap.gameObject.SetActive(true);

        //매칭하다가 켜지면
        if(Global.InDungeonMgr.IsMatching)
        {
            // Only reactivates an existing ready window; one that was never created is not loaded
            // here.
            CDungeonReadyWindow Window = GetActiveWindow<CDungeonReadyWindow>(EWINDOW_ID.DungeonReadyWindow);
            if (null != Window)
                Window.SetActiveWindow(true);
        }

        // Undoes the NameCard_Root deactivation done by HideWindowAll and DestroyWindowAll.
        NameCard_Root.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the windows that ShowBaseWindow shows and turns off the minimap, but leaves
    /// NameCard_Root as it is; windows never created are skipped by HideWindow.
    /// </summary>
    public void HideBaseWindow()
    {
        HideWindow(EWINDOW_ID.MapWindow);
        HideWindow(EWINDOW_ID.DialogBlock);
        HideWindow(EWINDOW_ID.BaseMenu);
        HideWindow(EWINDOW_ID.BaseInterface);
        HideWindow(EWINDOW_ID.LeftQuestWindow);
        HideWindow(EWINDOW_ID.GuideWindow);
        HideWindow(EWINDOW_ID.BuffBar);
        HideWindow(EWINDOW_ID.FeverBar);
        HideWindow(EWINDOW_ID.NoticeWindow);
        HideWindow(EWINDOW_ID.ChatWindow);
        HideWindow(EWINDOW_ID.GuideWindow);

        if (null != Global.MiniMap && Global.MiniMap.gameObject.activeSelf)
            Global.MiniMap.gameObject.SetActive(false);

    }

    /// <summary>
    /// Destroys rather than hides, so the next ShowBaseWindow reloads these windows from resources.
    /// </summary>
    public void DestroyBaseWindow()
    {
        DestroyDynamicWindow(EWINDOW_ID.MapWindow);
        DestroyDynamicWindow(EWINDOW_ID.DialogBlock);
        DestroyDynamicWindow(EWINDOW_ID.BaseMenu);
        DestroyDynamicWindow(EWINDOW_ID.BaseInterface);
        DestroyDynamicWindow(EWINDOW_ID.LeftQuestWindow);
        DestroyDynamicWindow(EWINDOW_ID.GuideWindow);
        DestroyDynamicWindow(EWINDOW_ID.BuffBar);
        DestroyDynamicWindow(EWINDOW_ID.FeverBar);
        DestroyDynamicWindow(EWINDOW_ID.NoticeWindow);
        DestroyDynamicWindow(EWINDOW_ID.ChatWindow);
        DestroyDynamicWindow(EWINDOW_ID.GuideWindow);

        if (null != Global.MiniMap && Global.MiniMap.gameObject.activeSelf)
            Global.MiniMap.gameObject.SetActive(false);
    }

    public void HideSystemWindow()
    {
        HideSystemWindow(null);
    }

    /// <summary>
    /// Hides every active window in the system range and in the popup range from MsgBoxLeftUp to
    /// below BlockDialob - 1, sparing caller. It then closes the map, chat and web notice windows
    /// and the Android keyboard.
    /// </summary>
    public void HideSystemWindow(CWindow caller)
    {
        // A call made while the sweeps run returns here instead of sweeping again.
        if (m_bSystemUIHide)
            return;

        m_bSystemUIHide = true;
        // MsgBigger + 1 up to PosibleAuth is the same system-UI range that GetDynamicWindow uses
        // for loading.
        for (var i = (int)EWINDOW_ID.MsgBigger + 1; i < (int)EWINDOW_ID.PosibleAuth; ++i)
        {
            CWindow win = GetActiveWindow<CWindow>((EWINDOW_ID)i);
            if (null != win && win != caller && win.IsActive())
            {
                win.SetActiveWindow(false);
            }
        }


        for (var i = (int)EWINDOW_ID.MsgBoxLeftUp; i < (int)EWINDOW_ID.BlockDialob - 1; ++i)
        {
            CWindow win = GetActiveWindow<CWindow>((EWINDOW_ID)i);
            if (null != win && win != caller && win.IsActive())
            {
                win.SetActiveWindow(false);
            }
        }

        CMapWindow map = GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
        if (null != map && map != caller && map.IsActive())
        {
            map.Close();
        }


        // The chat window is closed even when inactive and even when it is the caller.
        CChatWindow chatWin = GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (null != chatWin)
        {
            chatWin.Close();
        }

        CWebNoticeWindow noticeWin = GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
        if (null != noticeWin)
        {
            noticeWin.CloseWebView(true);
        }

        // Cleared before the keyboard is closed, so nested calls are blocked only during the
        // window sweeps.
        m_bSystemUIHide = false;

        if(AndroidKeyboardManager.IsOpen())
            AndroidKeyboardManager.Close();
    }
    
    /// <summary>
    /// Performs the same sweep as HideSystemWindow, but the exclusions are given as ids instead of
    /// one window instance.
    /// </summary>
    public void HideSystemWindowbyArray(EWINDOW_ID[] caller)
    {
        if (m_bSystemUIHide)
            return;

        m_bSystemUIHide = true;
        for (var i = (int)EWINDOW_ID.MsgBigger + 1; i < (int)EWINDOW_ID.PosibleAuth; ++i)
        {
            if (null != caller)
            {
                bool bExit = false;
                for (int j = 0; j < caller.Length; j++)
                {
                    if ((int)caller[j] == i)
                    {
                        bExit = true;
                        break;
                    }

                }
                if (bExit == true)
                    continue;
            }

            CWindow win = GetActiveWindow<CWindow>((EWINDOW_ID)i);
            if (null != win && win.IsActive())
            {
                win.SetActiveWindow(false);
            }
        }


        for (var i = (int)EWINDOW_ID.MsgBoxLeftUp; i < (int)EWINDOW_ID.BlockDialob - 1; ++i)
        {
            if (null != caller)
            {
                bool bExit = false;
                for (int j = 0; j < caller.Length; j++)
                {
                    if ((int)caller[j] == i)
                    {
                        bExit = true;
                        break;
                    }

                }
                if (bExit == true)
                    continue;
            }

            CWindow win = GetActiveWindow<CWindow>((EWINDOW_ID)i);
            if (null != win && win.IsActive())
            {
                win.SetActiveWindow(false);
            }
        }

        // The map is only considered when caller is non-null, so a null array leaves the map open,
        // and so does an array that contains MapWindow.
        if (null != caller)
        {
            bool bExit = true;
            for (int j = 0; j < caller.Length; j++)
            {
                if (caller[j] == EWINDOW_ID.MapWindow)
                {
                    bExit = false;
                    break;
                }

            }
            CMapWindow map = GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);
            if (null != map && bExit && map.IsActive())
            {
                map.Close();
            }
        }

        CChatWindow chatWin = GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
        if (null != chatWin)
        {
            chatWin.Close();
        }

        CWebNoticeWindow noticeWin = GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.WebNoticeWindow);
        if (null != noticeWin)
        {
            noticeWin.CloseWebView(true);
        }

        m_bSystemUIHide = false;

        if (AndroidKeyboardManager.IsOpen())
            AndroidKeyboardManager.Close();
    }

    /// <summary>
    /// Returns false for unregistered ids and never creates a window.
    /// </summary>
    public bool IsActiveWindow(EWINDOW_ID ID)
    {
        CWindow Win = GetActiveWindow<CWindow>(ID);
        if (null != Win)
            return Win.IsActive();

        return false;
    }

    //------------------------------------------------------------------
    // create
    //------------------------------------------------------------------
    public GameObject CreateIcon2D(GameObject parent, MonoBehaviour Event = null, string methodName = null)
    {
        // Each icon creator picks its prefab from the window root and passes through MakeIcon; a
        // null prefab yields null.
        GameObject prefab = m_WindowRoot.m_Icon2D_Prefab;

        return MakeIcon(prefab, parent, Event, methodName);
    }

    public GameObject CreateIconEx2D(GameObject parent, MonoBehaviour Event, string methodName)
    {
        GameObject prefab = m_WindowRoot.m_IconEx2D_Prefab;

        return MakeIcon(prefab, parent, Event, methodName);
    }

    public GameObject CreateItemIcon2D(GameObject parent, MonoBehaviour Event, string methodName = null)
    {
        GameObject prefab = m_WindowRoot.m_ItemIcon2D_Prefab;
        
        return MakeIcon(prefab, parent, Event, methodName);
    }

    public GameObject CreateBuffIcon2D(GameObject parent, MonoBehaviour Event, string methodName = null)
    {
        GameObject prefab = m_WindowRoot.m_BuffIcon2D_Prefab;

        return MakeIcon(prefab, parent, Event, methodName);
    }

    /// <summary>
    /// Instantiates GO under parent with NGUITools.AddChild, applies parent's layer to its
    /// hierarchy and wires the click delegate. When both a CBaseIcon and an event target exist, it
    /// also sets the click sound. GO is reassigned to the instance, so the return value is the new
    /// child, not the prefab.
    /// </summary>
    public GameObject MakeIcon(GameObject GO, GameObject parent, MonoBehaviour Event, string methodName)
    {
        if (null != GO)
        {
            GO = NGUITools.AddChild(parent, GO);
            NGUITools.SetChildLayer(parent.transform, parent.layer);

            CreateIconEventDelegate(GO, Event, methodName);
            CBaseIcon icon = GO.GetComponent<CBaseIcon>();
            if( null != icon && null != Event )
            {
                icon.SetSound(9003, UIABPlaySound.Trigger.OnClick);
            }
            return GO;
        }

        return null;
    }


    #region logic
    /// <summary>
    /// Adds an NGUI click handler to the icon's UIButton that calls methodName on Event, defaulting
    /// to OnIconClick. The handler's first parameter is bound to the icon's CBaseIcon, so the
    /// target method is expected to take one parameter. Icons without a UIButton or without Event
    /// get no handler.
    /// </summary>
    private void CreateIconEventDelegate(GameObject IconGO, MonoBehaviour Event, string methodName)
    {
        if (IconGO.GetComponent<UIButton>() == null)
            return;

        if (null != IconGO && null != Event)
        {
            if (methodName == null)
                methodName = "OnIconClick";
            var eventDel = new EventDelegate(Event, methodName);
            eventDel.parameters[0] = Global.WindowMgr.MakeParameter(IconGO.GetComponent<CBaseIcon>(), typeof(CBaseIcon));
            EventDelegate.Add(IconGO.GetComponent<UIButton>().onClick, eventDel);
        }
    }

    /// <summary>
    /// Builds an NGUI EventDelegate parameter bound to a fixed object and its expected type.
    /// </summary>
    public EventDelegate.Parameter MakeParameter(UnityEngine.Object Value, Type Type)
    {
        return new EventDelegate.Parameter
        {
            obj = Value,
            expectedType = Type
        };
    }

    #endregion

    /// <summary>
    /// Creates a new box on each call and caches nothing. Unlike most box creators it takes no
    /// parent window, so the box is attached to none.
    /// </summary>
    public CMsgBoxCustom CreateMsgBoxCustom(string BoxText, string YesText, string NoText, MsgBoxEvent BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBoxCustom_Prefab;
        if (null != pObj)
        {
            // NGUITools.AddChild instantiates the prefab as a child of the popup UI root; from
            // here pObj refers to the instance, never the prefab.
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBoxCustom pBox = pObj.GetComponent<CMsgBoxCustom>();
            pBox.Initialization();
            pBox.CreateMsgBox(BoxText, YesText, NoText, BoxEvent);
            pBox.OnActive(true);
            return pBox;
        }
        return null;
    }

    public CMsgBoxCheckBox CreateMsgBoxCheckBox(string BoxText, string CheckText, EMSG_BOX_STYLE BoxStyle,
        CWindow Parent, MsgBoxCheckBoxEvent BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBoxCheckBox_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBoxCheckBox pBox = pObj.GetComponent<CMsgBoxCheckBox>();
            pBox.Initialization();
            pBox.CreateMsgBox(BoxText, CheckText, BoxStyle, BoxEvent);
            pBox.OnActive(true);

            // Parent.AddBox links the box to its parent window; what the parent does with that
            // link is up to the parent.
            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    /// <summary>
    /// Parent and BoxEvent are optional; without Parent the box is not attached to any window.
    /// </summary>
    public CMsgBox CreateMsgBox(string BoxText, EMSG_BOX_STYLE BoxStyle, CWindow Parent = null, MsgBoxEvent BoxEvent = null)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBox_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBox pBox = pObj.GetComponent<CMsgBox>();
            pBox.Initialization();
            pBox.CreateMsgBox(BoxText, BoxStyle, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    /// <summary>
    /// Same as the previous overload, plus CloseTime forwarded to the box's CreateMsgBox.
    /// </summary>
    public CMsgBox CreateMsgBox(string BoxText, float CloseTime, EMSG_BOX_STYLE BoxStyle, CWindow Parent = null, MsgBoxEvent BoxEvent = null)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBox_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBox pBox = pObj.GetComponent<CMsgBox>();
            pBox.Initialization();
            pBox.CreateMsgBox(BoxText, CloseTime, BoxStyle, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    public CMsgBoxTime CreateMsgBoxTime(string BoxText, float CoolTime, CWindow Parent, Action<bool> BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBoxTime_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBoxTime pBox = pObj.GetComponent<CMsgBoxTime>();
            pBox.Initialization();

            pBox.CreateMsgBoxTime(BoxText, CoolTime, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    public CMsgBox3Btn CreateMsgBox3Btn(string boxText, string leftText, string centerText, string rightText, CWindow Parent, Action<EMsgBox3Btn_Result> BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBox3Btn_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBox3Btn pBox = pObj.GetComponent<CMsgBox3Btn>();
            pBox.Initialization();

            pBox.CreateMsgBox(boxText, leftText, centerText, rightText, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    /// <summary>
    /// Button visibility and the left button's point display are applied after the box has been
    /// activated.
    /// </summary>
    public CMsgBox3Btn CreateMsgBox3Btn(string boxText, string leftText, string centerText, string rightText, bool LeftOnOff, bool CenterOnOff, bool RightOnOff, EPOINT_TYPE LeftPointType, long LeftBalance, CWindow Parent, Action<EMsgBox3Btn_Result> BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBox3Btn_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBox3Btn pBox = pObj.GetComponent<CMsgBox3Btn>();
            pBox.Initialization();

            pBox.CreateMsgBox(boxText, leftText, centerText, rightText, BoxEvent);
            pBox.OnActive(true);
            pBox.SetBtnOnOff(LeftOnOff, CenterOnOff, RightOnOff);
            pBox.SetLeftBtnPoint(LeftPointType, LeftBalance);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    /// <summary>
    /// Number boxes load the NumberBox prefab through Resources_Load on every call instead of using
    /// a prefab field on PopUp_Root; a failed load returns null. The overloads differ only in which
    /// CNumberBox method fills the content.
    /// </summary>
    public CNumberBox CreateNumberBoxbyPrice(string StrMsg, EPROPERTY_TYPE Type, ushort PriceId, long Price, ushort MaxCount,
       CWindow Parent, NumberBoxEvent BoxEvent, NumberBoxGetPrice GetPriceEvent = null)
    {
        UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "NumberBox");
        if (null != ResPrefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
            CNumberBox pBox = pObj.GetComponent<CNumberBox>();
            pBox.Initialization();
            pBox.CreateNumberBoxbyPrice(StrMsg, Type, PriceId, Price, MaxCount, BoxEvent, GetPriceEvent);
            pBox.OnActive(true);

            //매개변수에 대한 처리 여부는 생성자에게
            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    public CNumberBox CreateNumberBox(string StrMsg, SItemDEF? ItemDef, ushort MaxCount,
        CWindow Parent, NumberBoxEvent BoxEvent)
    {
        UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "NumberBox");
        if (null != ResPrefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
            CNumberBox pBox = pObj.GetComponent<CNumberBox>();
            pBox.Initialization();
            pBox.CreateNumberBox(StrMsg, ItemDef, MaxCount, BoxEvent);
            pBox.OnActive(true);

            //매개변수에 대한 처리 여부는 생성자에게
            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    public CNumberBox CreateNumberBox(SItemDEF? ItemDef, EPOINT_TYPE Type, long Price,
        ushort MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
    {
        UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "NumberBox");
        if (null != ResPrefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
            CNumberBox pBox = pObj.GetComponent<CNumberBox>();
            pBox.Initialization();
            pBox.CreateNumberBox(ItemDef, Type, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
            pBox.OnActive(true);

            //매개변수에 대한 처리 여부는 생성자에게
            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }
    public CNumberBox CreateNumberBox(SItemDEF? ItemDef, SItemDEF? PriceItem, long Price,
       ushort MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
    {
        UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "NumberBox");
        if (null != ResPrefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
            CNumberBox pBox = pObj.GetComponent<CNumberBox>();
            pBox.Initialization();
            pBox.CreateNumberBox(ItemDef, PriceItem, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
            pBox.OnActive(true);

            //매개변수에 대한 처리 여부는 생성자에게
            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    public CNumberBox CreateNumberBox(SItemDEF? ItemDef, SBootyDEF? PriceItem, long Price,
    ushort MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
    {
        UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "NumberBox");
        if (null != ResPrefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
            CNumberBox pBox = pObj.GetComponent<CNumberBox>();
            pBox.Initialization();
            pBox.CreateNumberBox(ItemDef, PriceItem, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
            pBox.OnActive(true);

            //매개변수에 대한 처리 여부는 생성자에게
            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    /// <summary>
    /// Booty variant with its own callback type.
    /// </summary>
    public CNumberBox CreateNumberBox(ushort BootyID, CWindow Parent, NumberBoxBootyEvent BoxEvent)
    {
        UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "NumberBox");
        if (null != ResPrefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
            CNumberBox pBox = pObj.GetComponent<CNumberBox>();
            pBox.Initialization();
            pBox.CreateNumberBox(BootyID, BoxEvent);
            pBox.OnActive(true);

            //매개변수에 대한 처리 여부는 생성자에게
            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    public CNumberBox CreateNumberBox(EPROPERTY_TYPE eType, ushort Id, EPROPERTY_TYPE eTPriceType, ushort PriceId,long Price,
       ushort MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
    {
        UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "NumberBox");
        if (null != ResPrefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
            CNumberBox pBox = pObj.GetComponent<CNumberBox>();
            pBox.Initialization();
            pBox.CreateNumberBox(eType, Id, eTPriceType, PriceId, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
            pBox.OnActive(true);

            //매개변수에 대한 처리 여부는 생성자에게
            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }


    /// <summary>
    /// The point message boxes share m_MsgBoxPoint_Prefab; the ByItem, ByBooty and ByAtlas variants
    /// only change which CMsgBoxPoint method fills the content.
    /// </summary>
    public CMsgBoxPoint CreateMsgBoxPoint(string Title, string Desc, EPOINT_TYPE Type, long Value, CWindow Parent, Action<bool> BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBoxPoint_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBoxPoint pBox = pObj.GetComponent<CMsgBoxPoint>();
            pBox.Initialization();

            pBox.CreateMsgBoxPoint(Title, Desc, Type, Value, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    public CMsgBoxPoint CreateMsgBoxPointByItem(string Title, string Desc, ushort ItemDefId, long Value, CWindow Parent, Action<bool> BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBoxPoint_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBoxPoint pBox = pObj.GetComponent<CMsgBoxPoint>();
            pBox.Initialization();

            pBox.CreateMsgBoxPointByItem(Title, Desc, ItemDefId, Value, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    public CMsgBoxPoint CreateMsgBoxPointByBooty(string Title, string Desc, ushort BootyId, long Value, CWindow Parent, Action<bool> BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBoxPoint_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBoxPoint pBox = pObj.GetComponent<CMsgBoxPoint>();
            pBox.Initialization();

            pBox.CreateMsgBoxPointByBooty(Title, Desc, BootyId, Value, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    public CMsgBoxPoint CreateMsgBoxPointByAtlas(string Title, string Desc, uint AtlasId, long Value, CWindow Parent, Action<bool> BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBoxPoint_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBoxPoint pBox = pObj.GetComponent<CMsgBoxPoint>();
            pBox.Initialization();

            pBox.CreateMsgBoxPointByAtlas(Title, Desc, AtlasId, Value, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    /// <summary>
    /// Overload of the atlas variant that takes a float value.
    /// </summary>
    public CMsgBoxPoint CreateMsgBoxPointByAtlas(string Title, string Desc, uint AtlasId, float Value, CWindow Parent, Action<bool> BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBoxPoint_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBoxPoint pBox = pObj.GetComponent<CMsgBoxPoint>();
            pBox.Initialization();

            pBox.CreateMsgBoxPointByAtlas(Title, Desc, AtlasId, Value, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    public CMsgBoxEdit CreateMsgBoxEdit(string BoxText, CWindow Parent, Action<bool, string> BoxEvent)
    {
        GameObject pObj = m_PopUpRoot.m_MsgBoxEdit_Prefab;
        if (null != pObj)
        {
            pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, pObj);
            CMsgBoxEdit pBox = pObj.GetComponent<CMsgBoxEdit>();
            pBox.Initialization();

            pBox.CreateMsgBoxEdit(BoxText, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    /// <summary>
    /// The text box is not attached to any parent; the default size of 1000 by 500 is forwarded to
    /// the box.
    /// </summary>
    public CTextBoxWindow CreateTextBox( string Title, string Text, int Width = 1000, int Height = 500)
    {
        UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "TextBoxWindow");
        if (null != ResPrefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
            CTextBoxWindow pBox = pObj.GetComponent<CTextBoxWindow>();
            pBox.Initialization();

            pBox.CreateTextBox(Title, Text, Width, Height);
            pBox.OnActive(true);

            return pBox;
        }
        return null;        
    }

    public CMsgBoxEditCheck CreateMsgBoxEditCheck(string title, string desc, string compare, CWindow Parent, Action<bool> BoxEvent)
    {
        UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "MsgBoxEditCheck");
        if (null != ResPrefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
            CMsgBoxEditCheck pBox = pObj.GetComponent<CMsgBoxEditCheck>();
            pBox.Initialization();

            pBox.CreateMsgBoxEdit(title, desc, compare, BoxEvent);
            pBox.OnActive(true);

            if (null != Parent)
                Parent.AddBox(pBox);
            return pBox;
        }
        return null;
    }

    /// <summary>
    /// Effect popup with no parent; EndCallBack is handed to the effect.
    /// </summary>
    public CWindowEffectConsign CreateWindowEffectConsign(byte GreateSuccess, ushort RewardType, ushort RewardID, uint GetAmount, Action EndCallBack)
    {
        UnityEngine.Object prefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "WindowEffectConsign");
        if(null != prefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, prefab as GameObject);
            CWindowEffectConsign pBox    = pObj.GetComponent<CWindowEffectConsign>();
            pBox.Initialization();
            pBox.Create(GreateSuccess, RewardType, RewardID, GetAmount, EndCallBack);

            pBox.OnActive(true);
            return pBox;
        }
        return null;    
    }


    /// <summary>
    /// Keeps a single item box: the first call creates it, and later calls append Data to the
    /// existing box through AddData with false, leaving its text and parent unchanged. If the
    /// prefab cannot be loaded, the cached field stays null and null is returned.
    /// </summary>
    public CMsgItemBox CreateMsgItemBox(string BoxText, CWindow Parent, List<SMsgItemBoxData> Data)
    {
        if (null == m_MsgItemBox)
        {
            UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "MsgItemBox");
            if (null != ResPrefab)
            {
                GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
                m_MsgItemBox = pObj.GetComponent<CMsgItemBox>();
                m_MsgItemBox.Initialization();
                m_MsgItemBox.CreateMsgItemBox(BoxText, Data);
                m_MsgItemBox.OnActive(true);

                //매개변수에 대한 처리 여부는 생성자에게
                if (null != Parent)
                    Parent.AddBox(m_MsgItemBox);
                return m_MsgItemBox;
            }
        }
        else
        {
            m_MsgItemBox.AddData(Data, false);
        }

        return m_MsgItemBox;
    }

    /// <summary>
    /// Single-item overload: on reuse it appends Data with AddData's default and also replaces the
    /// label text with BoxText.
    /// </summary>
    public CMsgItemBox CreateMsgItemBox(string BoxText, CWindow Parent, SMsgItemBoxData Data)
    {
        if (null == m_MsgItemBox)
        {
            UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "MsgItemBox");
            if (null != ResPrefab)
            {
                GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
                m_MsgItemBox = pObj.GetComponent<CMsgItemBox>();
                m_MsgItemBox.Initialization();
                m_MsgItemBox.CreateMsgItemBox(BoxText, Data);
                m_MsgItemBox.OnActive(true);

                //매개변수에 대한 처리 여부는 생성자에게
                if (null != Parent)
                    Parent.AddBox(m_MsgItemBox);
                return m_MsgItemBox;
            }
        }
        else
        {
            m_MsgItemBox.AddData(Data);
            m_MsgItemBox.m_TextLable.text = BoxText;
        }
        return m_MsgItemBox;
    }

    /// <summary>
    /// A new effect box is made on each call; a prefab without CMsgItemBoxEffect returns null.
    /// </summary>
    public CMsgItemBoxEffect CreateMsgItemBoxEffect( CWindow Parent, EMsgItemBoxEffectType Type, System.Action CallBack, uint IconId = 0, string szText = null, int Count = 0 ,bool Hit = false)
    {
        UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "MsgItemBoxEffect");
        if (null != ResPrefab)
        {
            GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
            CMsgItemBoxEffect itemboxeffect = pObj.GetComponent<CMsgItemBoxEffect>();
            if (null != itemboxeffect)
            {
                itemboxeffect.Initialization();
                itemboxeffect.CreateMsgItemBoxEffect(Type, CallBack,  IconId, szText, Count, Hit);
                itemboxeffect.OnActive(true);

                if (null != Parent)
                    Parent.AddBox(itemboxeffect);
            }
            return itemboxeffect;
        }
        return null;
    }

    /// <summary>
    /// Keeps a single cached box that is created and attached to Parent only the first time.
    /// CreateMsgCashShopBox then refills it on every call, so Parent is ignored on later calls.
    /// </summary>
    public CMsgCashShopBox CreateMsgCashShopBox(CWindow Parent, ECASHSHOP_CATEGORY_TYPE eCategoryType,
        EPROPERTY_TYPE ePriceType, ushort PriceId, int Price, string szTitle, string szProductName, List<SMsgCashShopBoxData> Data
        , bool bForcedNoWithraw, PacketDataDef.CASHSHOPITEMEVENT? ShopEventData=null, System.Action<bool> bCallback = null)
    {
        if (null == m_MsgCashShopBox)
        {
            UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "MsgCashShopBox");
            if (null != ResPrefab)
            {
                GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
                m_MsgCashShopBox = pObj.GetComponent<CMsgCashShopBox>();
                m_MsgCashShopBox.Initialization();
                m_MsgCashShopBox.OnActive(true);

                //매개변수에 대한 처리 여부는 생성자에게
                if (null != Parent)
                    Parent.AddBox(m_MsgCashShopBox);
            }
        }
        m_MsgCashShopBox.CreateMsgCashShopBox(eCategoryType, ePriceType, PriceId, Price, szTitle, szProductName, bForcedNoWithraw, ShopEventData, Data, bCallback);

        return m_MsgCashShopBox;
    }

    /// <summary>
    /// Follows the same reuse rule as the cash shop box: created once, with its content replaced on
    /// each call.
    /// </summary>
    public CMsgSystemNoticeBox CreateMsgSystemNoticeBox(CWindow Parent, string szExplain, ESYSTEMNOTICE_UI_TYPE eType, ushort iId, uint iTempValue, uint iAstraId, float fCoolTime = 0)
    {
        if (null == m_MsgSystemNoticeBox)
        {
            UnityEngine.Object ResPrefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ASSET_UI_POPUP_PREFABS, "MsgSystemNoticeBox");
            if (null != ResPrefab)
            {
                GameObject pObj = NGUITools.AddChild(m_PopUpRoot.m_PopUpUI, ResPrefab as GameObject);
                m_MsgSystemNoticeBox = pObj.GetComponent<CMsgSystemNoticeBox>();
                m_MsgSystemNoticeBox.Initialization();
                m_MsgSystemNoticeBox.OnActive(true);

                //매개변수에 대한 처리 여부는 생성자에게
                if (null != Parent)
                    Parent.AddBox(m_MsgSystemNoticeBox);
            }
        }
        m_MsgSystemNoticeBox.CreateMsgSystemNoticeBox(szExplain, eType, iId, iTempValue, iAstraId, fCoolTime);

        return m_MsgSystemNoticeBox;
    }

    public void DecPopupCount(CWindow Win)
    {
        if (null == Win)
            return;

        m_BoxWindows.Remove(Win);
    }

    /// <summary>
    /// Returns the new count plus 200; for example, with two boxes registered, a third call returns
    /// 203. A null window adds nothing and returns the current count plus 200.
    /// </summary>
    public int IncPopupCount(CWindow Win)
    {
        if (null == Win)
            return m_BoxWindows.Count + 200;

        m_BoxWindows.Add(Win);

        return m_BoxWindows.Count + 200;
    }

    /// <summary>
    /// Raw count, without the 200 offset that IncPopupCount adds.
    /// </summary>
    public int GetPopupCount()
    {
        return m_BoxWindows.Count;
    }
    #endregion
    #region Windows 그룹 init/logic
    /// <summary>
    /// Hides every window except BG before a level load and clears the name card HUD entries;
    /// AnsEnterMap is the counterpart that restores the base layout.
    /// </summary>
    public void StartLoadLevel()
    {
        HideWindowAll(null);
        //enterWorld 패킷 받을 떄까지 이름표를 정리해두어 렉걸림 테스트
        NameCard_Root.RemoveHUDEntryAll();
    }

    /// <summary>
    /// Shows the base layout and starts the minimap's terrain updates when a minimap exists.
    /// </summary>
    public void AnsEnterMap()
    {
        ShowBaseWindow();

        if (null != Global.MiniMap)
            Global.MiniMap.StartUpdateTerrain();
    }

    /// <summary>
    /// With Active true, it loads the loading window once under the main root, caches the
    /// GameObject on Win_Root, activates it if inactive and returns it. With Active false, it
    /// deactivates and destroys the window and clears the cache so the next open reloads it. It
    /// returns null when closing or when the object has no CLoadingWindow.
    /// </summary>
    public CLoadingWindow OpenLoadingWindow(bool Active = true)
    {

        if (Active)
        {//로딩 윈도우 생성

            if (null == Win_Root.m_LoadingWindow)
            {
                Win_Root.m_LoadingWindow = IGlobal.ResMgr.LoadWindow(EWINDOW_ID.LoadingWindow, Win_Root.m_MainUIRoot) as GameObject;
            }

            CLoadingWindow Window = Win_Root.m_LoadingWindow.GetComponent<CLoadingWindow>();
            if (null != Window)
            {
                if (!Win_Root.m_LoadingWindow.activeSelf)
                    Window.SetActiveWindow(true);
                return Window;
            }
        }
        else
        {//로딩 윈도우 삭제

            if (null != Win_Root.m_LoadingWindow)
            {
                CLoadingWindow Window = Win_Root.m_LoadingWindow.GetComponent<CLoadingWindow>();
                if (null != Window)
                    Window.SetActiveWindow(false);

                UnityEngine.Object.Destroy(Win_Root.m_LoadingWindow.gameObject);
                Win_Root.m_LoadingWindow = null;
            }
        }
        return null;
    }

    /// <summary>
    /// Toggles the popup root's input-stop object; PopUp_Root must be assigned.
    /// </summary>
    public void SetInputStop(bool  bActive)
    {
        m_PopUpRoot.m_InputStop.SetActive(bActive);
    }
    #endregion

    /// <summary>
    /// Instantiates Prefab and parents it to the main UI root. Setting transform.parent keeps the
    /// world transform, so local position and scale are reset afterwards to put it at the root's
    /// origin at unit scale. The caller owns the returned object.
    /// </summary>
    public GameObject CreateBlackScreen(GameObject Prefab)
    {
        GameObject pObj = (GameObject)GameObject.Instantiate(Prefab);
        pObj.transform.parent = m_WindowRoot.m_MainUIRoot.transform;

        pObj.transform.localPosition = Vector3.zero;
        pObj.transform.localScale = Vector3.one;

        return pObj;
    }
    

    #region New Move Generic

    /// <summary>
    /// Stores the screen mode index; within this class it is only read back through ScreenModeIdex.
    /// </summary>
    public void SetScreenShotMode(int Index)
    {
        m_nScreenModeIndex = Index;
    }

    public int ScreenModeIdex
    {
        get { return m_nScreenModeIndex; }
    }
    #endregion
    #region UIEventBlock 모두 비활성화
    private LayerMask m_BackupLayerMask;
    /// <summary>
    /// Blocks all UI input by setting the UI camera's event mask to 0, and restores the saved mask
    /// on release.
    /// </summary>
    public void UIEventBlockAll(bool Block)
    {
        if (Block)
        {
            // The mask is saved only when no backup exists, so two Block(true) calls in a row do
            // not overwrite the real mask with the 0 set by the first. Example: with mask
            // Everything, block, block, then unblock restores Everything.
            if (0 == (int)m_BackupLayerMask)
                m_BackupLayerMask = Global.WindowMgr.Win_Root.m_UICamera.eventReceiverMask;
            Global.WindowMgr.Win_Root.m_UICamera.eventReceiverMask = 0;
        }
        else
        {   
            Global.WindowMgr.Win_Root.m_UICamera.eventReceiverMask = m_BackupLayerMask;
            // Clearing the backup lets the next block save the current mask again; an unblock with
            // no prior block writes 0 and leaves UI events off.
            m_BackupLayerMask = 0;
        }
    }
    #endregion

    /// <summary>
    /// Callback registered in Init. It forwards to each IMark window in m_MarkWindows, the list
    /// that AddWindows, GetDynamicWindow and DestroyDynamicWindow keep current.
    /// </summary>
    public void MarkCollect()
    {
        for (int i = 0; i < m_MarkWindows.Count; i++)
        {
            m_MarkWindows[i].MarkCollect();
        }
    }
}
