/*
 * Drives a chat window that switches between a collapsed strip, a middle view with an input box,
 * and a full-size view with tabs and a bookmark list. Each message, whether it arrives through
 * AddText or comes from the chat manager's stored lists, is formatted by SetChatText and split
 * into width-limited lines by CutChatText. AddChatGrid pushes those lines into reuse grids capped
 * at m_ChatCount cells, and SetUpdateDragAmount then either pins the scroll to the bottom or
 * raises a new-message marker. m_Type, m_TabType and m_InputMode are state shared by every method.
 * Size changes go through OnChatBtn, SetChatWin, OnSmallBtn or Close, tab changes through
 * SetBigMode or SetSmallMode, and outgoing text through OnSubmitChatMsg into ReqChat. Two flags
 * record what this window has pushed onto the window manager's display stack, so each push is
 * popped only once.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class CChatWindow : CWindow
{
    /// <summary>
    /// Current size state. OnSubmitChatMsg, SetScroll, SetUpdateDragAmount and SetInputMode read it
    /// to choose between the small and big widgets and layouts.
    /// </summary>
    private ECAHTWIN_SIZE_TYPE m_Type;          // 채팅 타입
    public Font m_ChatCutFont;
    public GameObject m_Small;                  // 긴 채팅
    public UIPanel m_SmallChat;
    public GameObject m_SmallScroll;            // 채팅 백그라운드
    public UIPanel m_SmallScrollView;
    public UIReuseGrid m_SmallChatGrid;         // 채팅
    public UIReuseScrollView m_SmallReuseScrollView;
    public TweenHeight m_SmallBackTween;        // 스크롤 뷰 사이즈 변화
    public GameObject m_SmallInputObject;       // 인풋
    public UIInput m_SmallChatInput;            // 입력창
    public UILabel m_SmallInputModeLabel;       // 입력모드
    public UIInput m_SmallWhisperInput;         // 귓말 대상
    public GameObject m_SmallBtn;               // 작은 버튼들    
    /// <summary>
    /// Captured from m_SmallChat in InitWindow, and restored by SetSmallChatDefultDepth after a
    /// temporary depth change.
    /// </summary>
    private int m_DefultDepth;                  // 기본 뎁스
    public GameObject m_Big;                    // 큰 채팅
    public UIInput m_BigChatInput;              // 입력창
    public UIReuseGrid m_BigChatGrid;           // 채팅 
    public UIReuseScrollView m_BigReuseScrollView;
    public UIToggle[] m_Toggle;                 // 탭
    public UILabel m_BigInputModeLabel;         // 입력모드
    public UIInput m_BigWhisperInput;           // 귓말 대상
    public GameObject m_DefultPos;          // 기본 채팅 위치 위치
    public GameObject m_HeroMenuPos;        // 영웅메뉴, 친구 채팅창 위치             
    public GameObject m_SmallNew;           // 새 채팅 알리미 버튼
    public GameObject m_BigNew;             // 새 채팅 알리미 버튼

    private bool m_bTeamMode;                   // 팀채팅 탭 추가 활성
    /// <summary>
    /// Cap on cells per grid. Cells are cut lines, not messages, so one long message can take
    /// several of the 100 slots.
    /// </summary>
    private int m_ChatCount = 100;              // 채팅 갯수

    /// <summary>
    /// The extra "selected" cell that OnCellClick inserts into the big grid. The next click removes
    /// it, and it is cleared whenever a big tab list is reloaded.
    /// </summary>
    private CChatMsgData m_SelectData;          // 선택된 데이터 임시 저장소    
    /// <summary>
    /// Set by InitWindow and consumed by OnActive, which schedules one delayed reposition and then
    /// clears it.
    /// </summary>
    private bool m_WinInit;                     // 최초 윈도우 설정 캐릭터 생성 부근에만 들어간다

    private EChatTab m_TabType;                 // 현재 채팅 탭 타입
    private ECHATINPUT m_InputMode;             // 현재 채팅 입력 모드
    /// <summary>
    /// While true, new lines snap the scrollbar to the bottom. SetScroll sets it false when the
    /// user has scrolled up. Each tab reload, sent message and OnChatBtn press sets it back to
    /// true.
    /// </summary>
    private bool m_bScroll = true;              // 스크롤시 최하단으로 이동안함 True

    /// <summary>
    /// When false, system-to-person lines are skipped by AddText (for both grids) and by
    /// SetSmallList. OnFilterBtn toggles it.
    /// </summary>
    private bool m_SmallFilter = true;

    // 스몰 모드 스크롤 갯수
    private enum EScrollCount
    {
        SMALL = 3,          // 기본 스몰
        MIDDLE = 13,        // + 입력창
        BIG = 7,            // 큰 채팅
    }
    /// <summary>
    /// Cell counts at or above which SetUpdateDragAmount and SmallScrollResize treat a grid as
    /// overflowing and pin its scrollbar to 1; below them the bar goes to 0. SetSmall resets the
    /// small count to SMALL (3) and SetMiddle raises it to MIDDLE (13); the big count stays at BIG
    /// (7).
    /// </summary>
    private int m_SmallScrollCount = (int)EScrollCount.SMALL;
    private int m_BigScrollCount = (int)EScrollCount.BIG;

    /// <summary>
    /// Shared builder used by SetChatText, which clears it on every call, so each result must be
    /// taken with ToString before the next call.
    /// </summary>
    protected System.Text.StringBuilder SB = new System.Text.StringBuilder();

    public GameObject m_BookmarkList;           // 북마크 리스트
    public UIReuseGrid m_BookmarkListGrid;

    /// <summary>
    /// True while this window is pushed on the window manager's display stack as ChatWindow.
    /// OnChatBtn and SetChatWin set it; OnSmallBtn and OnCloseBtn pop the stack and clear it.
    /// </summary>
    private bool isPopupOpen = false;
    /// <summary>
    /// True while the bookmark panel is pushed on the display stack as BookMark. AndroidBackBtn
    /// checks it first so that a back press closes only the bookmark panel.
    /// </summary>
    private bool isBookMarkPopup = false;

    public ECAHTWIN_SIZE_TYPE WinType { get { return m_Type; } }
    public EChatTab TabType { get { return m_TabType; } }

    /// <summary>
    /// Starts collapsed, with all three grids emptied, the whisper input hidden, both new-message
    /// markers off and the team tab hidden.
    /// </summary>
    protected override void InitWindow()
    {
        m_Small.SetActive(true);
        m_Big.SetActive(false);

        m_BookmarkList.gameObject.SetActive(false);

        m_BigChatGrid.InitData(null);
        m_SmallChatGrid.InitData(null);
        m_BookmarkListGrid.InitData(null);

        if (m_SmallChat != null)
        {
            // The scroll view's panel is kept one depth above the small chat panel;
            // SetSmallChatDepth and SetSmallChatDefultDepth keep the same +1 gap.
            m_DefultDepth = m_SmallChat.depth;
            m_SmallChatGrid.m_ReuseScrollView.panel.depth = m_DefultDepth + 1;
        }

        m_BigWhisperInput.gameObject.SetActive(false);
        // Both whisper-target inputs start with the placeholder interface text. ReqChat refuses to
        // send a whisper whose target still equals that text.
        m_BigWhisperInput.value = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_INPUTMODE_WHISPER);
        m_SmallWhisperInput.value = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_INPUTMODE_WHISPER);
        m_BigInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_ALL);

        m_SmallNew.SetActive(false);
        m_BigNew.SetActive(false);

        // Index 6 is the team tab (OnTab6 selects TEAM). It stays hidden until SetTeamMode(true).
        if (m_Toggle[6] != null)
        {
            m_Toggle[6].gameObject.SetActive(false);
        }

        // Makes the next OnActive(true) run Coroutine_Init once.
        m_WinInit = true;
    }

    /// <summary>
    /// 선택된 데이터 정보 제거
    /// </summary>
    private void SelectClear()
    {
        m_SelectData = null;
    }

    /// <summary>
    /// 최소화된 채팅창 필드 청소
    /// </summary>
    public void SmallGridClear()
    {
        m_SmallChatGrid.ClearItem(true);
    }

    /// <summary>
    /// 채팅 입력창 초기화 
    /// </summary>
    public void InputClear()
    {
        // Drops focus from all four inputs, so no field keeps capturing typing after the window
        // hides or changes size.
        if (m_SmallChatInput.isSelected)
        {
            m_SmallChatInput.isSelected = false;
        }

        if (m_SmallWhisperInput.isSelected)
        {
            m_SmallWhisperInput.isSelected = false;
        }

        if (m_BigChatInput.isSelected)
        {
            m_BigChatInput.isSelected = false;
        }

        if (m_BigWhisperInput.isSelected)
        {
            m_BigWhisperInput.isSelected = false;
        }
    }


    public override bool AndroidBackBtn()
    {
        // An open bookmark panel is closed first and false is returned, so this back press closes
        // only the panel and leaves the window size alone.
        if (isBookMarkPopup)
        {
            isBookMarkPopup = false;
            CloseBookmark();
            return false;
        }

        // Clearing the flag here makes OnCloseBtn and OnSmallBtn below skip their own
        // PopDisplayStack call for ChatWindow.
        if (isPopupOpen)
            isPopupOpen = false;

        // BIG collapses through OnCloseBtn; SMALL and EX_WHISPER collapse through OnSmallBtn.
        // CLOSE, or any other value, only logs a warning but still returns true.
        switch (m_Type)
        {
            case ECAHTWIN_SIZE_TYPE.BIG:
                OnCloseBtn();
                break;
            case ECAHTWIN_SIZE_TYPE.SMALL:
            case ECAHTWIN_SIZE_TYPE.EX_WHISPER:
                OnSmallBtn();
                break;
            default:
                Debug.LogWarning("Out of Range");
                break;
        }
        // 윈도우 꺼짐을 알림
        return true;
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            // The Android keyboard is closed and input focus cleared on both activation and
            // deactivation, so no input stays selected across the switch.
            if (AndroidKeyboardManager.IsOpen())
                AndroidKeyboardManager.Close();

            InputClear();
            // Reapplying the stored mode refreshes both mode labels and the whisper-field
            // visibility; in SMALL state it also resizes the scroll area.
            SetInputMode(m_InputMode);

            if (m_WinInit)
            {
                // The coroutine is started by its name string, so renaming Coroutine_Init also
                // requires changing this literal.
                StartCoroutine("Coroutine_Init");
            }

            // While guide data is present, opening at BIG size hides the CHAT_CONTROLS window.
            // OnCloseBtn re-activates it.
            if (Global.GameMgr.m_GuideData != null && m_Type == ECAHTWIN_SIZE_TYPE.BIG)
            {
                Global.WindowMgr.HideWindow(EWINDOW_ID.CHAT_CONTROLS);
            }

            // The bookmark grid is rebuilt from the chat manager on every activation, so entries
            // changed elsewhere are reflected.
            ResetBookmarkList();
        }
        else
        {
            if (AndroidKeyboardManager.IsOpen())
                AndroidKeyboardManager.Close();

            InputClear();
        }
    }


    public bool IsActiveInput()
    {
        // True while the big message input, the small message input or the small whisper-target
        // input has focus.
        if (m_BigChatInput.isSelected || m_SmallChatInput.isSelected || m_SmallWhisperInput.isSelected)
            return true;
        return false;
    }


    IEnumerator Coroutine_Init()
    {
        // 최초 1회 위치 리셋
        yield return new WaitForSeconds(0.5f);
        // Waits half a second, then moves the small panel to its default anchor. Clearing
        // m_WinInit limits this to the first activation after InitWindow.
        m_Small.transform.position = m_DefultPos.transform.position;
        m_WinInit = false;
    }

    #region Chat,Wispher text
    /// <summary>
    /// 귓속말 문장 잘라내기 m_name이 AxA AA x A AA인 경우 A를 타겟명으로 딸깍
    /// </summary>
    private string CutWhisper(string Text, out string Name)
    {
        // Splits at the first space. For "Bob hi there", Name becomes "Bob" and the return value
        // is " hi there", with its leading space kept. This matches the "{target} {text}" form
        // ReqChat sends for whispers, so Text is expected to contain a space.
        int Num = Text.IndexOf(' ');
        Name = Text.Substring(0, Num);
        return Text.Remove(0, Num);
    }

    /// <summary>
    /// 채팅창에 보여지는 텍스트 조합
    /// </summary>
    private string SetChatText(string Name, ulong Idx, string Text, ECHAT_TYPE ChatType)
    {
        // The shared builder is cleared first because it may still hold the previous message.
        SB.Clear();

        // Picks the interface-text id for the bracketed type label. A chat type outside this
        // switch keeps id 0.
        uint id = 0;
        switch (ChatType)
        {
            case ECHAT_TYPE.SYSTEMTOPERSON:
                id = (uint)EInterFaceText.CHATWIN_TEXTTYPE_SYSTEM;
                break;
            case ECHAT_TYPE.WORLD:
                id = (uint)EInterFaceText.CHATWIN_TEXTTYPE_ALL;
                break;
            case ECHAT_TYPE.SERVER:
                id = (uint)EInterFaceText.CHATWIN_TEXTTYPE_ALLSERVER;
                break;
            case ECHAT_TYPE.GUILD:
                id = (uint)EInterFaceText.CHATWIN_TEXTTYPE_GUILD;
                break;
            case ECHAT_TYPE.PARTY:
                id = (uint)EInterFaceText.CHATWIN_TEXTTYPE_PARTY;
                break;
            case ECHAT_TYPE.TEAM:
                id = (uint)EInterFaceText.CHATWIN_TEXTTYPE_TEAM;
                break;
            case ECHAT_TYPE.WISPER:
                id = (uint)EInterFaceText.CHATWIN_TEXTTYPE_WHISPER;
                break;
        }


        // Messages with a sender name get a "[label] [name] text" layout. Messages without one,
        // such as system text, get "[label] text".
        if (!string.IsNullOrEmpty(Name))
        {
            if (ChatType == ECHAT_TYPE.WISPER)
            {
                // A whisper carrying the hero's own Idx is an echo of one the hero sent. Its body
                // starts with the target name, so it is split and shown as "[send label] [target]
                // remainder"; for body "Bob hi" that is "[...] [Bob]  hi".
                if (Global.HERO != null && Idx == Global.HERO.ObjectIdentity.m_Idx)
                {
                    string name;
                    string text = CutWhisper(Text, out name);
                    SB.AppendFormat("[{0}] [{1}] {2}", IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_SENDWHISPER), name, text);
                }
                else
                {
                    // A whisper from someone else shows the sender's Name under the receive label,
                    // with the body unchanged.
                    SB.AppendFormat("[{0}] [{1}] {2}", IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_RECVWHISPER), Name, Text);
                }
            }
            else
            {
                SB.AppendFormat("[{0}] [{1}] {2}", IGlobal.DataMgr.GetInterFaceText(id), Name, Text);
            }
        }
        else
        {
            SB.AppendFormat("[{0}] {1}", IGlobal.DataMgr.GetInterFaceText(id), Text);
        }

        return SB.ToString();
    }
    #endregion

    /// <summary>
    /// 채팅 데이터 컷팅
    /// </summary>
    private CChatMsgData[] CutChatText(SChatData ChatData, int CutWidth)
    {
        // Builds the full display line first, so the type label and name are cut together with the
        // message body.
        string AllText = SetChatText(ChatData.SendInfo.szName, ChatData.SendInfo.Idx, ChatData.ChatMsg, ChatData.ChatType);
        string Temp = null;
        // Only system-to-person messages use the overload with ref Temp. That overload can hand
        // back text that is prepended to the next line at the top of the loop.
        bool bGaigin = false;   // 한글 글자가 찢어지는 경우를 체크
        if (ChatData.ChatType == ECHAT_TYPE.SYSTEMTOPERSON)
            bGaigin = true;

        int TextNum = 0;
        List<string> TextList = new List<string>();
        // Each pass takes a prefix that fits CutWidth in m_ChatCutFont and removes it from
        // AllText; the loop ends when nothing is left. Callers pass 420 for the small grid and 840
        // for the big grid.
        while (!string.IsNullOrEmpty(AllText))
        {
            System.Text.StringBuilder Cutting = new System.Text.StringBuilder();

            if (!string.IsNullOrEmpty(Temp))
            {
                Cutting.Append(Temp);
                Temp = null;
            }

            if (bGaigin == false)
                TextNum = GlobalUtill.CutStringRevisebyWidth(AllText, CutWidth, m_ChatCutFont);
            else
                TextNum = GlobalUtill.CutStringRevisebyWidth(AllText, CutWidth, ref Temp, m_ChatCutFont);   // 시스템 메세지의 경우 텍스트 끊는거 확인 필요

            // TextNum is the number of characters taken, so the line is the first TextNum
            // characters and the remainder starts right after them.
            Cutting.Append(AllText.Substring(0, TextNum));
            TextList.Add(Cutting.ToString());
            AllText = AllText.Substring(TextNum, AllText.Length - TextNum);
        }

        // SetChatText always produces text that begins with "[", so the loop runs at least once
        // and the shown callers never reach the null return.
        if (TextList.Count != 0)
        {
            CChatMsgData[] DataList = new CChatMsgData[TextList.Count];

            for (int i = 0; i < TextList.Count; ++i)
            {
                CChatMsgData Data = new CChatMsgData();
                Data.m_ChatData = ChatData;
                Data.m_bSelectCell = false;
                Data.m_CellText = TextList[i];
                // Counts the lines remaining after this one: a three-line message gets 2, 1, 0.
                // OnCellClick adds this value to a clicked cell's index to reach the message's
                // last line. m_bCellStart marks the first line.
                Data.m_CellEndNo = TextList.Count - 1 - i;

                if (i == 0)
                    Data.m_bCellStart = true;
                else
                    Data.m_bCellStart = false;

                DataList[i] = Data;
            }
            return DataList;
        }
        return null;
    }

    /// <summary>
    /// 큰 채팅창 모드 타입 확인
    /// </summary>
    private bool IsBigMode(ECHAT_TYPE Type)
    {
        // ALL accepts every chat type. Every other tab accepts only its matching type, so NOTICE
        // takes only system-to-person messages, and an unlisted tab value rejects everything.
        switch (m_TabType)
        {
            case EChatTab.ALL:
                return true;
            case EChatTab.WORLD:
                return Type == ECHAT_TYPE.WORLD ? true : false;
            case EChatTab.GUILD:
                return Type == ECHAT_TYPE.GUILD ? true : false;
            case EChatTab.PARTY:
                return Type == ECHAT_TYPE.PARTY ? true : false;
            case EChatTab.WHISPER:
                return Type == ECHAT_TYPE.WISPER ? true : false;
            case EChatTab.NOTICE:
                return Type == ECHAT_TYPE.SYSTEMTOPERSON ? true : false;
            case EChatTab.TEAM:
                return Type == ECHAT_TYPE.TEAM ? true : false;
        }
        return false;
    }

    /// <summary>
    /// 작은 채팅창 모드 타입 확인
    /// </summary>
    private bool IsSmallMode(ECHAT_TYPE Type)
    {
        // Uses the same tab-to-type mapping and the same m_TabType as IsBigMode. SetSmallMode_All
        // stores ALL, so every type passes in the small grid after it.
        switch (m_TabType)
        {
            case EChatTab.ALL:
                return true;
            case EChatTab.WORLD:
                return Type == ECHAT_TYPE.WORLD ? true : false;
            case EChatTab.GUILD:
                return Type == ECHAT_TYPE.GUILD ? true : false;
            case EChatTab.PARTY:
                return Type == ECHAT_TYPE.PARTY ? true : false;
            case EChatTab.WHISPER:
                return Type == ECHAT_TYPE.WISPER ? true : false;
            case EChatTab.NOTICE:
                return Type == ECHAT_TYPE.SYSTEMTOPERSON ? true : false;
            case EChatTab.TEAM:
                return Type == ECHAT_TYPE.TEAM ? true : false;
        }
        return false;
    }

    /// <summary>
    /// 인터페이스에서 채팅 추가되었을때 채팅 정보 추가
    /// </summary>
    public void AddText(ref SChatData ChatData)
    {
        // The small and big grids are checked and filled independently, so one message can go into
        // both, each cut at its own width.
        if (IsSmallMode(ChatData.ChatType))
        {
            // The small grid is cut at 420, half the big grid's 840, so one message can take more
            // lines here than in the big view.
            CChatMsgData[] DataList = CutChatText(ChatData, 420);
            if (DataList != null)
            {
                for (int i = 0; i < DataList.Length; ++i)
                {
                    // Filtered system lines are skipped one by one; the message's other lines are
                    // unaffected because all its lines share its type.
                    if (!m_SmallFilter)
                    {
                        if (DataList[i].m_ChatData.ChatType == ECHAT_TYPE.SYSTEMTOPERSON)
                            continue;
                    }

                    AddChatGrid(DataList[i], m_SmallChatGrid, m_SmallReuseScrollView, m_SmallScrollCount);
                }
                // Runs once after all lines are added, so the scroll position is set against the
                // final cell count.
                SetUpdateDragAmount(m_SmallChatGrid, m_SmallReuseScrollView, m_SmallScrollCount);
            }
        }

        if (IsBigMode(ChatData.ChatType))
        {
            // Lines go into the big grid even while the big view is hidden, so switching to it
            // shows them without a reload.
            CChatMsgData[] DataList = CutChatText(ChatData, 840);
            if (DataList != null)
            {
                for (int i = 0; i < DataList.Length; ++i)
                {
                    if (!m_SmallFilter)
                    {
                        if (DataList[i].m_ChatData.ChatType == ECHAT_TYPE.SYSTEMTOPERSON)
                            continue;
                    }

                    AddChatGrid(DataList[i], m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
                }
                SetUpdateDragAmount(m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
            }
        }
    }

    /// <summary>
    /// 최대 채팅 보다 수가 높아지면 Grid에서 0번 라인을 지우고 넣음
    /// </summary>
    private void AddChatGrid(CChatMsgData Data, UIReuseGrid Grid, UIReuseScrollView ReuseScrollView, int ScrollCount)
    {
        // For example, with 100 cells already present, cell 0 is removed and then the new line is
        // appended, so the grid stays at 100. Evicting by cells can drop only the first lines of a
        // multi-line message.
        if (Grid.MaxCellData >= m_ChatCount)
        {
            // 0 인덱스 채팅 삭제
            CChatMsgData Msg = Grid.GetCellData(0) as CChatMsgData;
            Grid.RemoveItem(Msg);
        }

        // 맨 뒤로 추가
        Grid.AddItem(Data);
    }

    /// <summary>
    /// 그릴때 최하단 위치 결정 셋트
    /// </summary>
    private void SetUpdateDragAmount(UIReuseGrid Grid, UIReuseScrollView ReuseScrollView, int ScrollCount)
    {
        // 드래그시 올려주는 부분은 셋에 문제 없음.
        // Grid.retarget = true 오토슬라이드시 위치때문에 이동해놓은부분 있으면 그부분으로 이동하는문제.
        // 이거는 셋 시켜주면 닥쳐줌
        if (Grid.MaxCellData != 0)
            Grid.UpdateAllCellData();

        //ScrollCount (상,하 포함) Max 채팅 수
        // 기본 최하단 == 1, 최상단 == 0
        if (ScrollCount <= Grid.MaxCellData)
        {
            // When the grid has at least ScrollCount cells, the content overflows the view. With
            // auto-scroll on, the bar goes to 1 (bottom); with it off, a new-message marker is
            // shown instead.
            if (m_bScroll)
            {
                ReuseScrollView.verticalScrollBar.value = 1f;
            }
            else
            {
                // BIG shows only the big marker, CLOSE shows neither, and any other size shows
                // only the small marker.
                if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
                {
                    if (m_SmallNew.gameObject.activeSelf == true)
                        m_SmallNew.SetActive(false);
                    if (m_BigNew.gameObject.activeSelf == false)
                        m_BigNew.SetActive(true);
                }
                else if (m_Type == ECAHTWIN_SIZE_TYPE.CLOSE)
                {
                    if (m_SmallNew.gameObject.activeSelf == true)
                        m_SmallNew.SetActive(false);
                    if (m_BigNew.gameObject.activeSelf == true)
                        m_BigNew.SetActive(false);
                }
                else
                {
                    if (m_SmallNew.gameObject.activeSelf == false)
                        m_SmallNew.SetActive(true);
                    if (m_BigNew.gameObject.activeSelf == true)
                        m_BigNew.SetActive(false);
                }
            }
        }
        else
        {
            // With fewer cells than ScrollCount (for example 2 cells against the collapsed count
            // of 3), the bar is set to 0 so the lines start at the top of the view.
            ReuseScrollView.verticalScrollBar.value = 0f;

            if (Grid.MaxCellData == 0)
            {
                Grid.UpdateAllCellData();
            }
        }
    }

    /// <summary>
    /// 채팅창을 스크롤하면 bScroll값이 false 가 되어 스크롤을 최하단으로 내리지 않는다. 채팅 입력을 하거나 채팅창을 닫으면 다시 되돌아옴
    /// </summary>
    public void SetScroll()
    {
        // Meant to run after the user scrolls. Reaching the bottom (value at least 1) hides both
        // markers and resumes auto-scroll; any other position stops it.
        if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
        {
            if (m_BigReuseScrollView.verticalScrollBar.value >= 1f)
            {
                if (m_SmallNew.gameObject.activeSelf == true)
                    m_SmallNew.SetActive(false);
                if (m_BigNew.gameObject.activeSelf == true)
                    m_BigNew.SetActive(false);
                m_bScroll = true;
            }
            else
                m_bScroll = false;
        }
        else
        {
            // In collapsed CLOSE state auto-scroll is always resumed and both markers are hidden,
            // whatever the scrollbar shows.
            if (m_Type == ECAHTWIN_SIZE_TYPE.CLOSE)
            {
                m_bScroll = true;
                if (m_SmallNew.gameObject.activeSelf == true)
                    m_SmallNew.SetActive(false);
                if (m_BigNew.gameObject.activeSelf == true)
                    m_BigNew.SetActive(false);
                return;
            }
            else
            {
                if (m_SmallReuseScrollView.verticalScrollBar.value >= 1f)
                {
                    if (m_SmallNew.gameObject.activeSelf == true)
                        m_SmallNew.SetActive(false);
                    if (m_BigNew.gameObject.activeSelf == true)
                        m_BigNew.SetActive(false);
                    m_bScroll = true;
                }
                else
                    m_bScroll = false;
            }
        }
    }

    #region Big chat mode Set data
    /// <summary>
    /// 그리드 리스트를 받아와 넣는부분
    /// </summary>
    private void SetBigList(List<SChatData> DataList)
    {
        // Rebuilds the big grid from scratch, cutting each message at 840. Unlike SetSmallList, it
        // does not apply the system-message filter.
        m_BigChatGrid.ClearItem();

        for (int i = 0; i < DataList.Count; ++i)
        {
            CChatMsgData[] CutList = CutChatText(DataList[i], 840);
            for (int j = 0; j < CutList.Length; ++j)
            {
                AddChatGrid(CutList[j], m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
            }
        }
        SetUpdateDragAmount(m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
    }

    private void SetSmallList(List<SChatData> DataList)
    {
        m_SmallChatGrid.ClearItem();

        for (int i = 0; i < DataList.Count; ++i)
        {
            CChatMsgData[] CutList = CutChatText(DataList[i], 420);
            for (int j = 0; j < CutList.Length; ++j)
            {
                // The filter is checked per line but reads the source message's type, so all lines
                // of a system-to-person message are skipped together.
                if (!m_SmallFilter)
                {
                    if (DataList[i].ChatType == ECHAT_TYPE.SYSTEMTOPERSON)
                        continue;
                }

                AddChatGrid(CutList[j], m_SmallChatGrid, m_SmallReuseScrollView, m_SmallScrollCount);
            }
        }
        SetUpdateDragAmount(m_SmallChatGrid, m_SmallReuseScrollView, m_SmallScrollCount);
    }
    #endregion Big chat mode Set data

    #region Big chat func
    private void ResetToggle()
    {
        for (int idx = 0; idx < m_Toggle.Length; ++idx)
        {
            m_Toggle[idx].value = false;
        }
    }

    /// <summary>
    /// onTab0 ~ 6 에서 타입 및 호출
    /// </summary>
    /// <param name="Idx">탭 인덱스</param>
    private void SetToggle(int Idx)
    {
        // Clears every tab toggle, then sets one. Idx comes from the EChatTab value, so each tab's
        // numeric value must match its toggle's position in m_Toggle.
        for (int idx = 0; idx < m_Toggle.Length; ++idx)
        {
            m_Toggle[idx].Set(false);
        }
        m_Toggle[Idx].Set(true);
    }

    /// <summary>
    /// 큰 채팅창 모드 타입에 따라 넣기
    /// </summary>
    public void SetBigMode(EChatTab Tab, bool bSetToggle = false)
    {
        // The tab is stored before anything else because the list loaders below and IsBigMode in
        // AddText both read m_TabType.
        m_TabType = Tab;

        // 탭연동 토글
        if (bSetToggle == true)
        {
            // Only callers that change tabs from code pass true. Tab clicks already move the
            // toggle themselves, and OnTab0 to OnTab6 call this with false.
            SetToggle((int)m_TabType);
        }

        switch (m_TabType)
        {
            case EChatTab.ALL:
                SetBigMode_All();
                break;
            case EChatTab.WORLD:
                SetBigMode_World();
                break;
            case EChatTab.GUILD:
                SetBigMode_Guild();
                break;
            case EChatTab.PARTY:
                SetBigMode_Party();
                break;
            case EChatTab.TEAM:
                SetBigMode_Team();
                break;
            case EChatTab.WHISPER:
                SetBigMode_Whisper();
                break;
            case EChatTab.NOTICE:
                SetBigMode_System();
                break;
        }
    }

    private void SetBigMode_All()
    {
        // ALL and NOTICE do not change the input mode, so sending from these tabs keeps the
        // previously chosen mode.
        m_bScroll = true;
        List<SChatData> All = null;
        All = Global.ChatMgr.GetAllList();
        SetChatBigList(All);
    }

    private void SetBigMode_World()
    {
        m_bScroll = true;

        List<SChatData> World = null;
        World = Global.ChatMgr.GetWorldChatList();
        SetChatBigList(World);

        SetInputMode(ECHATINPUT.WORLD);
    }

    private void SetBigMode_Guild()
    {
        m_bScroll = true;

        List<SChatData> Guild = null;
        Guild = Global.ChatMgr.GetGuildChatList();
        SetChatBigList(Guild);

        SetInputMode(ECHATINPUT.GUILD);
    }

    private void SetBigMode_Party()
    {
        m_bScroll = true;

        List<SChatData> Party = null;
        Party = Global.ChatMgr.GetPartyChatList();
        SetChatBigList(Party);

        SetInputMode(ECHATINPUT.PARTY);
    }

    private void SetBigMode_Team()
    {
        m_bScroll = true;

        List<SChatData> Party = null;
        Party = Global.ChatMgr.GetTeamChatList();
        SetChatBigList(Party);

        SetInputMode(ECHATINPUT.TEAM);
    }

    private void SetBigMode_Whisper()
    {
        m_bScroll = true;

        List<SChatData> Whisper = null;
        Whisper = Global.ChatMgr.GetWhisperChatList();
        SetChatBigList(Whisper);

        SetInputMode(ECHATINPUT.WISPER);
    }

    private void SetBigMode_System()
    {
        m_bScroll = true;

        List<SChatData> System = null;
        System = Global.ChatMgr.GetNoticeList();
        SetChatBigList(System);
    }

    private void SetChatBigList(List<SChatData> DataList)
    {
        // A null list leaves the grid and the current selection cell untouched.
        if (DataList == null)
        {
            return;
        }

        SelectClear();
        SetBigList(DataList);
    }

    /// <summary>
    /// 그리드 리스트에서 넘겨준 데이터가 몇번 인덱스인지 알아내야함
    /// </summary>
    public int GetCellDataID(CChatMsgData Data)
    {
        // Scans the big grid for the same object reference and returns its index, or -1 if it is
        // not there.
        List<IReuseCellData> DataList = m_BigChatGrid.DataList;

        for (int i = 0; i < DataList.Count; ++i)
        {
            if (DataList[i] == Data)
                return i;
        }

        return -1;
    }
    #endregion Big chat func

    #region Small chat select mode
    /// <summary>
    /// 작은 모드 커스텀
    /// </summary>
    private void SetSmallMode_All()
    {
        // Each small-mode loader stores its tab itself, because it is also called directly from
        // the OnSmallInputModeBtn menu without going through SetSmallMode.
        m_TabType = EChatTab.ALL;
        m_bScroll = true;
        List<SChatData> All = null;
        All = Global.ChatMgr.GetAllList();
        SetChatSmallList(All);
        SetInputMode(ECHATINPUT.WORLD);
    }

    private void SetSmallMode_Guild()
    {
        m_TabType = EChatTab.GUILD;
        m_bScroll = true;

        List<SChatData> Guild = null;
        Guild = Global.ChatMgr.GetGuildChatList();
        SetChatSmallList(Guild);

        SetInputMode(ECHATINPUT.GUILD);
    }

    private void SetSmallMode_Party()
    {
        m_TabType = EChatTab.PARTY;
        m_bScroll = true;

        List<SChatData> Party = null;
        Party = Global.ChatMgr.GetPartyChatList();
        SetChatSmallList(Party);

        SetInputMode(ECHATINPUT.PARTY);
    }

    private void SetSmallMode_Team()
    {
        m_TabType = EChatTab.TEAM;
        m_bScroll = true;

        List<SChatData> Party = null;
        Party = Global.ChatMgr.GetTeamChatList();
        SetChatSmallList(Party);

        SetInputMode(ECHATINPUT.TEAM);
    }

    private void SetSmallMode_Whisper()
    {
        m_TabType = EChatTab.WHISPER;
        m_bScroll = true;

        List<SChatData> Whisper = null;
        Whisper = Global.ChatMgr.GetWhisperChatList();
        SetChatSmallList(Whisper);

        SetInputMode(ECHATINPUT.WISPER);
    }

    private void SetChatSmallList(List<SChatData> DataList)
    {
        if (DataList == null)
        {
            return;
        }

        SetSmallList(DataList);
    }

    #endregion Small chat select mode

    #region Small chat mode         
    /// <summary>
    /// 작은 채팅창 모드 타입에 따라 넣기 
    /// </summary>
    public void SetSmallMode(EChatTab Tab)
    {
        m_TabType = Tab;

        // WORLD is routed to SetSmallMode_All, which overwrites m_TabType with ALL. NOTICE has no
        // case, so the tab is stored but the small list is not rebuilt.
        switch (m_TabType)
        {
            case EChatTab.ALL:
                SetSmallMode_All();
                break;
            case EChatTab.WORLD:
                SetSmallMode_All();
                break;
            case EChatTab.GUILD:
                SetSmallMode_Guild();
                break;
            case EChatTab.PARTY:
                SetSmallMode_Party();
                break;
            case EChatTab.TEAM:
                SetSmallMode_Team();
                break;
            case EChatTab.WHISPER:
                SetSmallMode_Whisper();
                break;
        }
    }

    /// <summary>
    /// 작은 채팅창 채팅창 Depth 변경
    /// </summary>
    public void SetSmallChatDepth(int Depth)
    {
        // The scroll view's panel follows at Depth + 1, keeping the same gap InitWindow set up.
        m_SmallChat.depth = Depth;

        if (m_SmallChatGrid != null && m_SmallChatGrid.m_ReuseScrollView != null && m_SmallChatGrid.m_ReuseScrollView.panel != null)
        {
            m_SmallChatGrid.m_ReuseScrollView.panel.depth = (Depth + 1);
        }
        else
        {
            Debug.LogWarning("SetSmallChatDepth Error");
        }
    }

    /// <summary>
    /// 채팅창 Depth 기본으로 설정해줌
    /// </summary>
    public void SetSmallChatDefultDepth()
    {
        m_SmallChat.depth = m_DefultDepth;

        if (m_SmallChatGrid != null && m_SmallChatGrid.m_ReuseScrollView != null && m_SmallChatGrid.m_ReuseScrollView.panel != null)
        {
            m_SmallChatGrid.m_ReuseScrollView.panel.depth = (m_DefultDepth + 1);
        }
        else
        {
            Debug.LogWarning("SetSmallChatDefultDepth Error");
        }
    }

    public void Close()
    {
        if (AndroidKeyboardManager.IsOpen())
            AndroidKeyboardManager.Close();

        InputClear();
        // Setting CLOSE before SetSmall makes the SetSmallMode reload inside it see the collapsed
        // state when SetInputMode decides on a resize.
        m_Type = ECAHTWIN_SIZE_TYPE.CLOSE;
        this.SetSmall();
        CNoticeListWindow NoticeWin = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeWin != null)
        {
            NoticeWin.SetNoticePos();
        }

        if (m_Type == ECAHTWIN_SIZE_TYPE.CLOSE)
        {
            SetLayer(true);
        }

        // Resets the horizontal shift that opening the bookmark panel applies to m_Big.
        Vector3 tempPos = m_Big.transform.localPosition;
        tempPos.x = 0f;
        m_Big.transform.localPosition = tempPos;

        // Only the bookmark panel is hidden here; isBookMarkPopup and isPopupOpen are left for
        // OnCloseBtn to pop.
        if (m_BookmarkList.activeSelf)
            m_BookmarkList.gameObject.SetActive(false);
    }

    /// <summary>
    /// 접은 채팅창 상태
    /// </summary>
    public void SetSmall()
    {
        if (m_Small.activeSelf == false)
        {
            m_Small.SetActive(true);
        }

        if (m_Big.activeSelf == true)
        {
            m_Big.SetActive(false);
        }

        // btn visible
        m_SmallInputObject.SetActive(false);
        // Collapsed state hides both the input row and the small buttons; SmallScrollResize turns
        // the buttons back on for the SMALL and EX_WHISPER layouts.
        m_SmallBtn.SetActive(false);

        // 스크롤 변경
        m_SmallScrollCount = (int)EScrollCount.SMALL;
        // 스몰모드일때 셋팅
        this.SetSmallMode(m_TabType);

        // tween
        if (m_SmallBackTween.amountPerDelta <= 0f)
        {
            // amountPerDelta <= 0 means the height tween last ran in reverse (expanded by
            // SetMiddle). The scroll area is hidden while the tween plays forward; OnTweenHeight
            // then applies the CLOSE layout, and SmallScrollResize shows the area again.
            m_SmallScroll.SetActive(false);
            m_SmallBackTween.PlayForward();
        }
    }

    /// <summary>
    /// 입력창활성상태
    /// </summary>
    public void SetMiddle()
    {
        if (m_Small.activeSelf == false)
        {
            m_Small.SetActive(true);
        }

        if (m_Big.activeSelf == true)
        {
            m_Big.SetActive(false);
        }

        // btn visible
        m_SmallInputObject.SetActive(true);

        // tween
        if (m_SmallBackTween.amountPerDelta > 0f)
        {
            // The mirror case of SetSmall: a tween that last ran forward is reversed to expand,
            // and OnTweenHeight later lays out for SMALL or EX_WHISPER.
            m_SmallScroll.SetActive(false);
            m_SmallBackTween.PlayReverse();
        }

        // 스크롤 변경
        m_SmallScrollCount = (int)EScrollCount.MIDDLE;
    }

    public void SetBig()
    {
        if (m_Small.activeSelf == true)
        {
            m_Small.SetActive(false);
        }

        if (m_Big.activeSelf == false)
        {
            m_Big.SetActive(true);
        }

        // The scroll position is set for the current big grid first; SetBigMode then reloads the
        // list for m_TabType and moves the tab toggles to match it.
        SetUpdateDragAmount(m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
        this.SetBigMode(m_TabType, true);

        Global.WindowMgr.HideWindow(EWINDOW_ID.CHAT_CONTROLS);

        // m_Big is reset to x = 0 and the bookmark panel is hidden, so the big view always opens
        // without the bookmark shift.
        Vector3 tempPos = m_Big.transform.localPosition;
        tempPos.x = 0f;
        m_Big.transform.localPosition = tempPos;

        if (m_BookmarkList.activeSelf)
            m_BookmarkList.gameObject.SetActive(false);
    }
    #endregion Small chat mode

    /// <summary>
    /// 채팅창 귓속말 탭 대상이 되는 입력창에 자동 입력하는 문제
    /// </summary>
    public void SetWhisperInput(string WhisperName)
    {
        // Both whisper-target inputs are written together, so the target is the same whichever
        // size is used to send.
        m_BigWhisperInput.value = WhisperName;
        m_SmallWhisperInput.value = WhisperName;
    }

    #region Chat Send input
    /// <summary>
    /// 입력했을때 보낼 모드
    /// </summary>
    private void SetInputMode(ECHATINPUT Type)
    {
        // Updates both mode labels and m_InputMode. The whisper-target inputs are shown only for
        // WISPER. An unlisted value changes nothing here.
        switch (Type)
        {
            case ECHATINPUT.WORLD:
                m_BigInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_ALL);
                m_SmallInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_ALL);
                m_InputMode = ECHATINPUT.WORLD;
                m_BigWhisperInput.gameObject.SetActive(false);
                m_SmallWhisperInput.gameObject.SetActive(false);
                break;
            case ECHATINPUT.GUILD:
                m_BigInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_GUILD);
                m_SmallInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_GUILD);
                m_InputMode = ECHATINPUT.GUILD;
                m_BigWhisperInput.gameObject.SetActive(false);
                m_SmallWhisperInput.gameObject.SetActive(false);
                break;
            case ECHATINPUT.PARTY:
                m_BigInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_PARTY);
                m_SmallInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_PARTY);
                m_InputMode = ECHATINPUT.PARTY;
                m_BigWhisperInput.gameObject.SetActive(false);
                m_SmallWhisperInput.gameObject.SetActive(false);
                break;
            case ECHATINPUT.TEAM:
                m_BigInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_TEAM);
                m_SmallInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_TEAM);
                m_InputMode = ECHATINPUT.TEAM;
                m_BigWhisperInput.gameObject.SetActive(false);
                m_SmallWhisperInput.gameObject.SetActive(false);
                break;
            case ECHATINPUT.WISPER:
                m_BigInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_WHISPER);
                m_SmallInputModeLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_TEXTTYPE_WHISPER);
                m_InputMode = ECHATINPUT.WISPER;                         
                m_BigWhisperInput.gameObject.SetActive(true);
                m_SmallWhisperInput.gameObject.SetActive(true);
                break;
        }

        // Only the SMALL size resizes here, using the narrower EX_WHISPER layout when the whisper
        // target field is visible.
        if (m_Type == ECAHTWIN_SIZE_TYPE.SMALL)
        {
            if (m_InputMode == ECHATINPUT.WISPER)
                SmallScrollResize(ECAHTWIN_SIZE_TYPE.EX_WHISPER);
            else
                SmallScrollResize(ECAHTWIN_SIZE_TYPE.SMALL);
        }
    }
    #endregion Chat send input

    private void SmallScrollResize(ECAHTWIN_SIZE_TYPE Type)
    {
        // The defaults equal the SMALL values. For SMALL, EX_WHISPER and CLOSE the grid's y is
        // half the clip height each time (240/2 = 120, 200/2 = 100, 72/2 = 36).
        float YPos = 140f;
        float ClipSize = 240f;
        float PosYPos = 120f;

        if (Type == ECAHTWIN_SIZE_TYPE.SMALL)
        {
            YPos = 140f;
            ClipSize = 240f;
            PosYPos = 120f;
            m_SmallBtn.SetActive(true);
        }
        else if (Type == ECAHTWIN_SIZE_TYPE.EX_WHISPER)
        {
            // The whisper layout raises the area by 20 and cuts the clip height by 40 (240 to
            // 200), leaving room for the visible target input.
            YPos = 160f;
            ClipSize = 200f;
            PosYPos = 100f;
            m_SmallBtn.SetActive(true);
        }
        else if (Type == ECAHTWIN_SIZE_TYPE.CLOSE)
        {
            // The CLOSE layout does not touch m_SmallBtn, so the buttons keep whatever state
            // SetSmall gave them.
            YPos = 0f;
            ClipSize = 72f;
            PosYPos = 36f;
        }

        // 스크롤 타입 변화   
        Vector3 Pos = m_SmallScroll.transform.localPosition;
        Pos.y = YPos;
        m_SmallScroll.transform.localPosition = Pos;

        // Only w, the clip height, changes; the region's position and width are kept.
        Vector4 Clip = m_SmallScrollView.baseClipRegion;
        Clip.w = ClipSize;
        m_SmallScrollView.baseClipRegion = Clip;

        Pos = m_SmallChatGrid.transform.localPosition;
        Pos.y = PosYPos;
        m_SmallChatGrid.transform.localPosition = Pos;
        
        // 최하단으로 셋팅
        m_SmallScroll.SetActive(true);

        // 풀링 그린거 업데이트
        if (m_SmallChatGrid.MaxCellData != 0)
            m_SmallChatGrid.UpdateAllCellData();

        // The same overflow rule as SetUpdateDragAmount: with at least m_SmallScrollCount cells
        // the view shows the bottom, otherwise the top.
        if (m_SmallScrollCount <= m_SmallChatGrid.MaxCellData)
        {
            m_SmallReuseScrollView.verticalScrollBar.value = 1f;
        }
        else
        {
            m_SmallReuseScrollView.verticalScrollBar.value = 0f;
        }

        Pos = m_SmallScrollView.transform.localPosition;
        // Moves the panel so its local y cancels the clip offset's y, which realigns the content
        // with the resized clip region.
        Pos.y = m_SmallScrollView.clipOffset.y * -1;
        m_SmallScrollView.transform.localPosition = Pos;
    }

    private void ReqChat(ECHAT_TYPE ChatType, string Text, string ToUser)
    {
        // 텍스트가 없으면 안됨
        if (string.IsNullOrEmpty(Text))
            return;
        // Word filtering is skipped for system-to-person messages; every other type is filtered
        // before sending.
        if (ChatType != ECHAT_TYPE.SYSTEMTOPERSON && !string.IsNullOrEmpty(Text))
        {
            Text = IGlobal.DataMgr.ChangeFilterword(Text, 0);
        }

        // Guild, party and team messages sent without the matching membership are not sent. A
        // local notice with no sender info is added to the chat instead.
        if (ChatType == ECHAT_TYPE.GUILD && Global.GuildMgr.IsGuild == false)
        {
            Global.ChatMgr.AnsChattingMsg(new PacketDataDef.CHATCHARACTER_INFO?(), IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_NOGUILD_SEND), ChatType);
            return;
        }

        if (ChatType == ECHAT_TYPE.PARTY && Global.PartyMgr.IsParty == false)
        {
            Global.ChatMgr.AnsChattingMsg(new PacketDataDef.CHATCHARACTER_INFO?(), IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_NOPARTY_SEND), ChatType);
            return;
        }

        if (ChatType == ECHAT_TYPE.TEAM && Global.InDungeonMgr.Pvp.IsPvp == false)
        {
            Global.ChatMgr.AnsChattingMsg(new PacketDataDef.CHATCHARACTER_INFO?(), IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_NOTEAM_SEND), ChatType);
            return;
        }

        if (ChatType == ECHAT_TYPE.WISPER)
        {
            // Sending "/fps" as a whisper toggles the game's FPS flag. The text still goes out
            // below if the whisper target is valid.
            if (Text.Equals("/fps"))
            {
                Global.GameMgr.m_FPS = !Global.GameMgr.m_FPS;
            }

            // A whisper is not sent when the target is empty, is still the placeholder text, or is
            // the hero's own name.
            if (string.IsNullOrEmpty(ToUser))
                return;
            if (ToUser.Equals(IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHATWIN_INPUTMODE_WHISPER)))
                return;
            if (Global.HERO.ObjectIdentity.m_Name.Equals(ToUser))
                return;

            SetWhisperInput(ToUser);
            m_bScroll = true;
            // The wire form is "target text", split on the first space; CutWhisper splits it the
            // same way when the echo comes back.
            Global.NetworkMgr.ReqChattingMsg(ChatType, string.Format("{0} {1}", ToUser, Text));
        }
        else
        {
            m_bScroll = true;
            Global.NetworkMgr.ReqChattingMsg(ChatType, Text);
        }
    }

    public void OnSubmitChatMsg()
    {
        // WORLD is the fallback type if m_InputMode matches none of the cases.
        ECHAT_TYPE ChatType = ECHAT_TYPE.WORLD;

        switch (m_InputMode)
        {
            case ECHATINPUT.WORLD:
                ChatType = ECHAT_TYPE.WORLD;
                break;
            case ECHATINPUT.GUILD:
                ChatType = ECHAT_TYPE.GUILD;
                break;
            case ECHATINPUT.PARTY:
                ChatType = ECHAT_TYPE.PARTY;
                break;
            case ECHATINPUT.TEAM:
                ChatType = ECHAT_TYPE.TEAM;
                break;
            case ECHATINPUT.WISPER:
                ChatType = ECHAT_TYPE.WISPER;
                break;
        }

        // Text and whisper target are read from the big inputs at BIG size and from the small
        // inputs at every other size.
        if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
        {
            ReqChat(ChatType, m_BigChatInput.value, m_BigWhisperInput.value);
        }
        else
        {
            ReqChat(ChatType, m_SmallChatInput.value, m_SmallWhisperInput.value);
        }

        // Both message inputs are emptied after every submit, including ones ReqChat rejected.
        m_BigChatInput.value = string.Empty;
        m_SmallChatInput.value = string.Empty;
    }

    public void OnTab0()
    {
        // UIToggle.current is the toggle that raised the event. The off-event from the tab losing
        // selection is ignored, so SetBigMode runs once per tab change.
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;

        SetBigMode(EChatTab.ALL);
    }

    public void OnTab1()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;

        SetBigMode(EChatTab.WORLD);
    }

    public void OnTab2()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;

        SetBigMode(EChatTab.GUILD);
    }

    public void OnTab3()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;

        SetBigMode(EChatTab.PARTY);
    }

    public void OnTab4()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;

        SetBigMode(EChatTab.WHISPER);
    }

    public void OnTab5()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;

        SetBigMode(EChatTab.NOTICE);
    }

    public void OnTab6()
    {
        if (UIToggle.current == null)
            return;
        if (UIToggle.current.value == false)
            return;

        SetBigMode(EChatTab.TEAM);
    }

    /// <summary>
    /// 창 꺼주기
    /// </summary>
    public void OnCloseBtn()
    {
        // Close collapses the window first, so m_Type is CLOSE when the popup flags and hero menu
        // are handled below.
        Close();

        // Each display-stack entry this window pushed is popped once, and its flag is cleared so
        // later calls do not pop it again.
        if (isBookMarkPopup)
        {
            isBookMarkPopup = false;
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.BookMark);
        }

        if (isPopupOpen)
        {
            isPopupOpen = false;
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ChatWindow);
        }
        // With a hero menu open, its model is shown or hidden to match the chat size.
        // CHAT_CONTROLS is re-activated under guide data only when the menu reports itself
        // inactive.
        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenu != null)
        {
            if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
            {
                HeroMenu.UpdateShowModel(false);
            }
            else
            {
                HeroMenu.UpdateShowModel(true);
            }

            if (!HeroMenu.IsActive())
            {
                if (Global.GameMgr.m_GuideData != null)
                {
                    Global.WindowMgr.ActiveWindow(EWINDOW_ID.CHAT_CONTROLS);
                }
            }
        }
        else if (Global.GameMgr.m_GuideData != null)
        {
            Global.WindowMgr.ActiveWindow(EWINDOW_ID.CHAT_CONTROLS);
        }
    }

    public void OnBigWhisperInput()
    {
        // Mirrors the target typed in the big view into the small one; OnSmallWhisperInput does
        // the reverse.
        m_SmallWhisperInput.value = m_BigWhisperInput.value;
    }

    public void OnSmallWhisperInput()
    {
        m_BigWhisperInput.value = m_SmallWhisperInput.value;
    }

    #region Mode button
    public void OnBigInputModeBtn()
    {
        // Builds a popup of send modes anchored to the visible mode label; each entry only changes
        // the input mode, not the shown tab.
        CPopUpMenuWindow PopupMenu = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.PopUpMenuWindow);

        int Num = 0;

        System.Collections.ArrayList MenuList = new System.Collections.ArrayList();

        // PopBtn is reused for every entry. ArrayList.Add boxes the struct at each call, so later
        // edits do not change entries already added.
        SPopUpMenuBtn PopBtn;

        // World and whisper entries are always present. Guild and party entries depend on
        // membership, and the team entry on m_bTeamMode, so Num is between 2 and 5.
        PopBtn.InterfaceMsgID = (uint)EInterFaceText.CHATWIN_TEXTTYPE_ALL;
        PopBtn.ClickCallBack = () =>
        {
            SetInputMode(ECHATINPUT.WORLD);
        };
        MenuList.Add(PopBtn);
        ++Num;

        if (Global.GuildMgr.IsGuild == true)
        {
            PopBtn.InterfaceMsgID = (uint)EInterFaceText.CHATWIN_TEXTTYPE_GUILD;
            PopBtn.ClickCallBack = () =>
            {
                SetInputMode(ECHATINPUT.GUILD);
            };
            MenuList.Add(PopBtn);
            ++Num;
        }

        if (Global.PartyMgr.IsParty == true)
        {
            PopBtn.InterfaceMsgID = (uint)EInterFaceText.CHATWIN_TEXTTYPE_PARTY;
            PopBtn.ClickCallBack = () =>
            {
                SetInputMode(ECHATINPUT.PARTY);
            };
            MenuList.Add(PopBtn);
            ++Num;
        }

        if(m_bTeamMode == true)
        {
            PopBtn.InterfaceMsgID = (uint)EInterFaceText.CHATWIN_TEXTTYPE_TEAM;
            PopBtn.ClickCallBack = () =>
            {
                SetInputMode(ECHATINPUT.TEAM);
            };
            MenuList.Add(PopBtn);
            ++Num;
        }

        PopBtn.InterfaceMsgID = (uint)EInterFaceText.CHATWIN_TEXTTYPE_WHISPER;
        PopBtn.ClickCallBack = () =>
        {
            SetInputMode(ECHATINPUT.WISPER);
        };
        MenuList.Add(PopBtn);
        ++Num;

        Vector2 MenuSize;
        MenuSize.x = 100f;
        MenuSize.y = 45f;
        Vector3 Gap = Vector3.zero;
        // Lifts the menu above its anchor by its full height plus a half row and 5: with 3
        // entries, 45 * 3 + 22.5 + 5 = 162.5.
        Gap.y += MenuSize.y * Num + (MenuSize.y / 2) + 5f;

        if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
        {
            PopupMenu.SetPopUpMenu(MenuList.ToArray(typeof(SPopUpMenuBtn)) as SPopUpMenuBtn[], MenuSize, m_BigInputModeLabel.transform, Gap, null, null);
        }
        else
        { 
            PopupMenu.SetPopUpMenu(MenuList.ToArray(typeof(SPopUpMenuBtn)) as SPopUpMenuBtn[], MenuSize, m_SmallInputModeLabel.transform, Gap, null, null);
        }
    }

    public void OnSmallInputModeBtn()
    {
        // The same menu as OnBigInputModeBtn, but each entry calls a SetSmallMode_ loader, which
        // also switches the small tab and reloads its list.
        CPopUpMenuWindow PopupMenu = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.PopUpMenuWindow);

        int Num = 0;

        System.Collections.ArrayList MenuList = new System.Collections.ArrayList();

        SPopUpMenuBtn PopBtn;

        PopBtn.InterfaceMsgID = (uint)EInterFaceText.CHATWIN_TEXTTYPE_ALL;
        PopBtn.ClickCallBack = () =>
        {
            SetSmallMode_All();
        };
        MenuList.Add(PopBtn);
        ++Num;

        if (Global.GuildMgr.IsGuild == true)
        {
            PopBtn.InterfaceMsgID = (uint)EInterFaceText.CHATWIN_TEXTTYPE_GUILD;
            PopBtn.ClickCallBack = () =>
            {
                SetSmallMode_Guild();
            };
            MenuList.Add(PopBtn);
            ++Num;
        }

        if (Global.PartyMgr.IsParty == true)
        {
            PopBtn.InterfaceMsgID = (uint)EInterFaceText.CHATWIN_TEXTTYPE_PARTY;
            PopBtn.ClickCallBack = () =>
            {
                SetSmallMode_Party();
            };
            MenuList.Add(PopBtn);
            ++Num;
        }

        if (m_bTeamMode == true)
        {
            PopBtn.InterfaceMsgID = (uint)EInterFaceText.CHATWIN_TEXTTYPE_TEAM;
            PopBtn.ClickCallBack = () =>
            {
                SetSmallMode_Team();
            };
            MenuList.Add(PopBtn);
            ++Num;
        }

        PopBtn.InterfaceMsgID = (uint)EInterFaceText.CHATWIN_TEXTTYPE_WHISPER;
        PopBtn.ClickCallBack = () =>
        {
            SetSmallMode_Whisper();
        };
        MenuList.Add(PopBtn);
        ++Num;

        Vector2 MenuSize;
        MenuSize.x = 100f;
        MenuSize.y = 45f;
        Vector3 Gap = Vector3.zero;
        Gap.y += MenuSize.y * Num + (MenuSize.y / 2) + 5f;

        if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
        {
            PopupMenu.SetPopUpMenu(MenuList.ToArray(typeof(SPopUpMenuBtn)) as SPopUpMenuBtn[], MenuSize, m_BigInputModeLabel.transform, Gap, null, null);
        }
        else
        {
            PopupMenu.SetPopUpMenu(MenuList.ToArray(typeof(SPopUpMenuBtn)) as SPopUpMenuBtn[], MenuSize, m_SmallInputModeLabel.transform, Gap, null, null);
        }
    }
    #endregion

    public void OnChatBtn()
    {
        // EX_WHISPER counts as SMALL, so it advances to the same next size SMALL would.
        if (m_Type == ECAHTWIN_SIZE_TYPE.EX_WHISPER)
        {
            m_Type = ECAHTWIN_SIZE_TYPE.SMALL;
        }
        if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
        {
            m_Type = ECAHTWIN_SIZE_TYPE.CLOSE;
        }
        else
        {
            // Any state other than BIG moves to the next ECAHTWIN_SIZE_TYPE value; only CLOSE,
            // SMALL and BIG get a layout from the switch below.
            m_Type += 1;
        }
        m_bScroll = true;
        m_SmallNew.SetActive(false);
        m_BigNew.SetActive(false);

        // CLOSE collapses, SMALL opens the input row and pushes ChatWindow onto the display stack
        // once, and BIG opens the full view.
        switch (m_Type)
        {
            case ECAHTWIN_SIZE_TYPE.CLOSE:
                SetSmall();
                break;
            case ECAHTWIN_SIZE_TYPE.SMALL:
                SetMiddle();
                 if (isPopupOpen == false)
                 {
                    isPopupOpen = true;
                    Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ChatWindow, this);
                 }
                break;
            case ECAHTWIN_SIZE_TYPE.BIG:
                SetBig();
                break;
        }

        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenu != null)
        {
            if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
            {
                HeroMenu.UpdateShowModel(false);
            }
            else
            {
                HeroMenu.UpdateShowModel(true);
            }

            // With an active hero menu, the middle size is moved to the popup layer; every other
            // size returns to the window root layer.
            if (m_Type == ECAHTWIN_SIZE_TYPE.SMALL && HeroMenu.IsActive())
                SetLayer(false);
            else
                SetLayer(true);
        }

        CNoticeListWindow NoticeWin = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeWin != null)
        {
            NoticeWin.SetNoticePos();
        }

        CMapWindow Map = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.MapWindow);

        // At BIG size the chat is also moved to the popup layer while the simple map window is
        // active.
        if (Map != null && Map.IsSimpleMap && m_Type == ECAHTWIN_SIZE_TYPE.BIG)
        {
            SetLayer(false);
        }
    }

    /// <summary>
    /// 조그만 버튼 눌르면 안비대하게 하기
    /// </summary>
    public void OnSmallBtn()
    {
        // Collapses directly from any size and pops ChatWindow from the display stack if this
        // window pushed it.
        m_Type = ECAHTWIN_SIZE_TYPE.CLOSE;
        SetSmall();

        if (isPopupOpen)
        {
            isPopupOpen = false;
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.ChatWindow);
        }

        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenu != null)
        {
            HeroMenu.UpdateShowModel(true);
            SetLayer(true);
        }

        CNoticeListWindow NoticeWin = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeWin != null)
        {
            NoticeWin.SetNoticePos();
        }
    }

	/// <summary>
	/// 인터페이스에서 채팅창 모드 변형
	/// </summary>
	public void SetChatWin(ECAHTWIN_SIZE_TYPE eType)
	{
		// Repeating the current size does nothing, so callers can send the same size repeatedly
		// without re-running layouts.
		if (m_Type == eType)
			return;

		m_Type = eType;
		switch (m_Type)
		{
		case ECAHTWIN_SIZE_TYPE.CLOSE:
			SetSmall ();
			break;
		// Unlike OnChatBtn, this SMALL path does not push ChatWindow onto the display stack.
		// EX_WHISPER has no case, so it stores the type without changing the layout.
		case ECAHTWIN_SIZE_TYPE.SMALL:
			SetMiddle ();
			
		break;
		case ECAHTWIN_SIZE_TYPE.BIG:
			// BIG pushes ChatWindow onto the display stack once, before SetBig builds the view.
			if (isPopupOpen == false)
			{
				isPopupOpen = true;
				Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.ChatWindow, this);
			}
			SetBig ();
			break;
		}
		
		CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
		if (HeroMenu != null)
		{
			if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
			{
				HeroMenu.UpdateShowModel(false);
			}
			else
			{
				HeroMenu.UpdateShowModel(true);
			}
		}
		
		CNoticeListWindow NoticeWin = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
		if (NoticeWin != null)
		{
			NoticeWin.SetNoticePos();
		}

	}

    /// <summary>
    /// 스크롤 범위 바뀔때 업데이트
    /// </summary>
    public void OnTweenHeight()
    {
        // A tween that last ran forward means a collapse, so the CLOSE layout is applied;
        // otherwise the expanded layout follows the input mode or m_Type.
        if (m_SmallBackTween.amountPerDelta > 0f)
        {
            SmallScrollResize(ECAHTWIN_SIZE_TYPE.CLOSE);
        }
		else
		{       
			// The whisper input mode takes the narrower EX_WHISPER layout whatever the current
			// size is.
			if (m_InputMode == ECHATINPUT.WISPER)
				SmallScrollResize(ECAHTWIN_SIZE_TYPE.EX_WHISPER);
			else
	            SmallScrollResize(m_Type);
        }
    }

    /// <summary>
    /// 큰 채팅창에서 착팅 컬 선택한거 팝업
    /// </summary>
    public void OnCellClick(CChatMsgData Data)
    {
        // The previous selection cell is removed before indexing, so the index found below is not
        // shifted by it.
        if (m_SelectData != null)
        {
            m_BigChatGrid.RemoveItem(m_SelectData);
        }

        // Data must still be in the big grid; if it is not found (-1), the click is ignored.
        int Num = this.GetCellDataID(Data);

        if (Num < 0)
            return;

        // Moves to the message's last line. If a message fills cells 10 to 12 and cell 11 is
        // clicked (m_CellEndNo 1), Num becomes 12 and the selection cell is inserted at 13.
        Num += Data.m_CellEndNo;

        CChatMsgData StartData = m_BigChatGrid.GetCellData(Num) as CChatMsgData;


        // FuckData is a separate selection cell that carries the message data with m_bSelectCell
        // set and no cell text.
        CChatMsgData FuckData = new CChatMsgData();
        FuckData.m_ChatData = StartData.m_ChatData;
        FuckData.m_bSelectCell = true;

        m_SelectData = FuckData;

        // Checked before the insert because MaxCellData grows by one once the cell is added.
        bool bLast = false;
        if (Num == m_BigChatGrid.MaxCellData - 1)
            bLast = true;

        // Inserting directly does not go through AddChatGrid's cap, so the grid can hold one cell
        // beyond m_ChatCount while a selection is shown.
        m_BigChatGrid.InsertItem(Num + 1, m_SelectData);
        m_BigChatGrid.UpdateAllCellData();

        if (bLast)
            this.SetUpdateDragAmount(m_BigChatGrid, m_BigReuseScrollView, m_BigScrollCount);
    }

    /// <summary>
    /// 큰채팅창이 활성화되어있으면 그리드 업데이트 시킴 = 스몰모드시에 선택할떄 폰트가 바뀌지 않는부분 때문에 넣음
    /// </summary>
    public void CellUpdate()
    {
        // Only the big grid is redrawn, and only while the big view is shown.
        if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
        {
            m_BigChatGrid.UpdateAllCellData();
        }
    }

    /// <summary>
    /// 메뉴 E_D 에서 이동해옴
    /// </summary>
    public void SetHeroMenuPos()
    {
        // Both moves use world positions of anchor objects; SetDefultPos returns the panel to the
        // anchor Coroutine_Init uses.
        m_Small.transform.position = m_HeroMenuPos.transform.position;
    }

    /// <summary>
    /// 메뉴에서 다시 이동해옴 0,0
    /// </summary>
    public void SetDefultPos()
    {
        m_Small.transform.position = m_DefultPos.transform.position;
    }

    /// <summary>
    /// 2D > 3D 화면 일때 쿼드 설정대로 되기 때문에 임시 레이어 조정. 보스 전처럼 2D 3D 같이 나오는건 어쩔 수 없다.
    /// </summary>
    public void SetLayer(bool bDefult)
    {
        // Moves this window and all of its children to the window root's layer (true) or the popup
        // root's layer (false); nothing changes when the layer already matches.
        if (bDefult)
        {
            if (gameObject.layer != Global.WindowMgr.Win_Root.gameObject.layer)
            {
                this.gameObject.layer = Global.WindowMgr.Win_Root.gameObject.layer;
                NGUITools.SetChildLayer(this.gameObject.transform, Global.WindowMgr.Win_Root.gameObject.layer);
            }
        }
        else
        {
            if (gameObject.layer != Global.WindowMgr.PopUp_Root.gameObject.layer)
            {
                this.gameObject.layer = Global.WindowMgr.PopUp_Root.gameObject.layer;
                NGUITools.SetChildLayer(this.gameObject.transform, Global.WindowMgr.PopUp_Root.gameObject.layer);
            }
        }
    }     


    /// <summary>
    /// 팀모드 변경으로 불러옴
    /// </summary>
    public void SetTeamMode(bool bActive)
    {        
        // Enabling only shows the team tab and allows the team entry in the mode menus.
        if (bActive)
        {
            m_bTeamMode = true;
            m_Toggle[6].gameObject.SetActive(true);
        }
        else
        {
            // Disabling switches the big view back to the ALL tab (with its toggle) and the input
            // mode back to WORLD before hiding the team tab.
            if (m_Type == ECAHTWIN_SIZE_TYPE.BIG)
                SetBigMode(EChatTab.ALL, true);
            SetInputMode(ECHATINPUT.WORLD);
            m_Toggle[6].gameObject.SetActive(false);
            m_bTeamMode = false;
        }
    }

	public void OnFilterBtn()
	{
        if (UIToggle.current == null)
            return;

        // Returns early when the toggle already matches the flag. The grids are not rebuilt, so
        // the change applies only to lines added afterwards.
        if (m_SmallFilter == UIToggle.current.value)
            return;

        m_SmallFilter = UIToggle.current.value;

        if (m_SmallFilter)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHAT_SYSTEM_FILTER_SHOW));
        }
        else
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((uint)EInterFaceText.CHAT_SYSTEM_FILTER_HIDDEN));
        }
	}

    private void CloseBookmark()
    {
        // Shifts m_Big back to x = 0 and hides the list. Display-stack bookkeeping is left to the
        // callers.
        Vector3 tempPos = m_Big.transform.localPosition;
        tempPos.x = 0f;
        m_Big.transform.localPosition = tempPos;

        m_BookmarkList.gameObject.SetActive(false);
    }

    public void OnBookmarkBtn()
    {
        if (m_BookmarkList.gameObject.activeSelf)
        {
            CloseBookmark();

            if (isBookMarkPopup)
            {
                isBookMarkPopup = false;
                Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.BookMark);
            }
        }
        else
        {
            // Opening shifts m_Big left by 158 local units to make room for the list, and pushes
            // BookMark onto the display stack once.
            Vector3 tempPos = m_Big.transform.localPosition;
            tempPos.x = -158f;
            m_Big.transform.localPosition = tempPos;

            m_BookmarkList.gameObject.SetActive(true);

            if(isBookMarkPopup == false)
            {
                isBookMarkPopup = true;
                Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.BookMark, this);
            }
        }

        // The chat cells are redrawn after the big view's position changes in either direction.
        m_BigChatGrid.UpdateAllCellData();
    }

    public void OnBookmarkDeleteBtn()
    {
        // Deletes through the chat manager, then rebuilds the grid from its list.
        Global.ChatMgr.DeleteBookmarkUserList();
        ResetBookmarkList();
    }

    public void AddBookmark(PacketDataDef.CHATCHARACTER_INFO Info)
    {
        // A grid cell is added only when the chat manager accepts the entry; otherwise the grid is
        // left unchanged.
        if (Global.ChatMgr.AddBookmarkUserList(Info))
        {
            CBookmarkCellData newdata = new CBookmarkCellData();
            newdata.m_Info = Info;
            m_BookmarkListGrid.AddItem(newdata, true);
        }

        // Opens the panel the same way OnBookmarkBtn does but without pushing BookMark onto the
        // display stack, so the back button does not close it first.
        if (!m_BookmarkList.gameObject.activeSelf)
        {
            Vector3 tempPos = m_Big.transform.localPosition;
            tempPos.x = -158f;
            m_Big.transform.localPosition = tempPos;

            m_BookmarkList.gameObject.SetActive(true);
            m_BigChatGrid.UpdateAllCellData();
        }
    }

    public void DelBookmark(CBookmarkCellData Data)
    {
        // Removes the entry by the Idx in m_Info, which is read through Value, and then removes
        // its cell.
        Global.ChatMgr.DeleteBookmarkUserList(Data.m_Info.Value.Idx);
        m_BookmarkListGrid.RemoveItem(Data, true);
    }

    public void ResetBookmarkList()
    {
        // Clears the grid and refills it from the chat manager's dictionary. A null dictionary
        // leaves the grid empty.
        m_BookmarkListGrid.ClearItem();
        Dictionary<ulong, PacketDataDef.CHATCHARACTER_INFO> dic = Global.ChatMgr.GetBookmarkUserList();

        if (dic != null)
        {
            foreach (var item in dic)
            {
                CBookmarkCellData newdata = new CBookmarkCellData();
                newdata.m_Info = item.Value;
                // Adds pass false so the grid is redrawn only once, by the UpdateAllCellData call
                // after the loop.
                m_BookmarkListGrid.AddItem(newdata, false);
            }
        }

        m_BookmarkListGrid.UpdateAllCellData();
    }
}
