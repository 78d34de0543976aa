/*
 * Drives a siege dungeon popup with two panels: an info panel showing the dungeon title, the
 * owning guild's name and members, a countdown and bid and reward buttons, and a settings panel
 * where tax rates and a split of the collected tax by guild position are entered. SetSiegeInfo
 * fills the info panel from the data, dungeon and siege managers, caches the event dungeon and
 * starts the countdown coroutine. The later handlers read that cached dungeon's Id, so
 * SetSiegeInfo has to run first. SetTax switches to the settings panel and resets the division
 * inputs, after which OnDivisionChange and OnDivisionButton work from the shared m_TotalTax and
 * m_SumRate. Network requests are sent only while the in-dungeon network lock is clear.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class CSiegeWindow : CWindow
{
    //<!---------------------------------------------------------------------
    //<!-- Field
    //<!--------------------------------------------------------------------
    #region Public Field
    [Serializable]
    public class CGuildInfo
    {
        /// <summary>
        /// One display slot for a guild member; SetSiegeInfo toggles the race mark and writes the
        /// name label of each slot.
        /// </summary>
        public GameObject m_Root;
        public UISprite m_RaceMark;
        public UISprite m_ClassMark;
        public UILabel m_NameLabel;
    }

    public UILabel m_TitleLabel;

    // Main Back
    public GameObject m_Back1;

    public UILabel m_NoticeLabel;
    public UILabel m_GuildNameLabel;

    /// <summary>
    /// Slot 0 receives members whose Position is 1, and slots 1 onward receive the other members in
    /// list order.
    /// </summary>
    public CGuildInfo[] m_GuildInfo;

    public CButtonControl m_FreePraiseButton;
    public CButtonControl m_CashPraiseButton;
    public CButtonControl m_RewardButton;
    public CButtonControl m_BiddingButton;

    public UILabel m_TimeLabel;

    // Setting Back
    public GameObject m_Back2;

    // Setting Back - Setting Text
    public UIInput m_TaxInput;
    public UILabel m_CurrentTaxLabel;

    /// <summary>
    /// The three arrays below are parallel: element i of each belongs to guild position
    /// GUILD_MASTER + i, and OnDivisionChange indexes all three with the same Index.
    /// </summary>
    public UIInput[] m_DivisionInput;
    public UILabel[] m_DivisionLabel;
    public UILabel[] m_SumLabel;
    public UILabel m_TotalTaxLabel;
    public UILabel m_TotalRateLabel;

    public GameObject m_DivisionHelp;
    #endregion

    #region Private Field
    /// <summary>
    /// Percentage still free to assign. OnDivisionChange rebuilds it from the other inputs on each
    /// edit, and TotalTaxUpdate and SetTax reset it to 100.
    /// </summary>
    ushort m_SumRate = 100;

    /// <summary>
    /// Reused by the countdown coroutine for every label rebuild; it is cleared before each use.
    /// </summary>
    StringBuilder SB = new StringBuilder();

    /// <summary>
    /// Cached by SetSiegeInfo; its Id is what the bid, reward, tax and division requests send, and
    /// its State picks the countdown prefix text.
    /// </summary>
    private SEventDungeon? m_EventDungeon;
    /// <summary>
    /// Total tax to divide, set by TotalTaxUpdate and used both for the per-position amounts and
    /// for the minimum-of-100 check.
    /// </summary>
    private long m_TotalTax;

    /// <summary>
    /// Set when OnTexButton sends a tax request; SetTax consumes it to show a single notice.
    /// </summary>
    private bool m_bReqTex;

    private bool m_bCoolTime = false;
    private float m_CoolTime;
    private float m_CoolStartTime;
    private float m_CoolDeltaTime;

    /// <summary>
    /// Last displayed countdown units; a label is rewritten only when the pair it shows differs
    /// from these, and they persist across calls to SetCoolTime.
    /// </summary>
    private int m_Days;
    private int m_Hours;
    private int m_Minutes;
    private int m_Seconds;
    #endregion

    //<!---------------------------------------------------------------------
    //<!-- Propertys
    //<!--------------------------------------------------------------------
    #region Method - Propertys
    public bool ReqTex
    {
        get { return m_bReqTex; }
        set { m_bReqTex = value; }
    }
    #endregion

    //<!---------------------------------------------------------------------
    //<!-- Windows Event
    //<!--------------------------------------------------------------------
    #region Method - Default Event
    protected override void InitWindow()
    {
        // Both panels start hidden; SetSiegeInfo shows Back1 and SetTax shows Back2.
        m_Back1.SetActive(false);
        m_Back2.SetActive(false);
    }

    public override void SetActiveWindow(bool bActive)
    {
        base.SetActiveWindow(bActive);

        if (bActive)
        {
            // Showing the window pushes it onto the window manager's display stack, and hiding
            // pops it, so the two calls stay paired.
            Global.WindowMgr.AddDisplayPopup(EWINDOW_ID.SiegeWindow, null);
        }
        else
        {
            Global.WindowMgr.PopDisplayStack(false, EWINDOW_ID.SiegeWindow);
        }
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        // The coroutine is started by name in SetCoolTime, so it has to be stopped by the same
        // string name here.
        StopCoroutine("Coroutine_CoolTime");

        if (!bActive)
        {
            // Deactivation destroys the dynamic window, so any state held in its fields does not
            // carry over to the next opening.
            Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SiegeWindow);
        }
    }
    #endregion

    //<!---------------------------------------------------------------------
    //<!-- Method
    //<!--------------------------------------------------------------------
    #region Public Method
    public void SetSiegeInfo(ushort IndunId)
    {
        // 1. 검색된 길드 멤버들의 정보를 초기화 해준다.
        for (int i = 0; i < m_GuildInfo.Length; ++i)
        {
            // Every slot is reset to "?" with a hidden mark first, so slots not refilled below do
            // not show members from a previous dungeon.
            m_GuildInfo[i].m_RaceMark.gameObject.SetActive(false);
            m_GuildInfo[i].m_NameLabel.text = "?";
        }

        m_GuildNameLabel.text = "?";

        // 2. 이벤트 던전의 정보를 불러온다.
        {
            SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(IndunId);

            if (FieldDef.HasValue)
            {
                m_TitleLabel.text = IGlobal.DataMgr.GetNameText(FieldDef.Value.NameId);
                // Interface text 1029 is used as a format string with the dungeon name as its
                // argument.
                m_NoticeLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1029), IGlobal.DataMgr.GetNameText(FieldDef.Value.NameId));
            }

            // 3. 만약 존재한다면 쿨타임을 갱신해준다. (진행시간도)
            m_EventDungeon = Global.InDungeonMgr.GetEventDungeonInfo(IndunId);

            // The countdown runs only while an event dungeon exists for this id; otherwise the
            // time label is hidden and no coroutine is started here.
            if (m_EventDungeon.HasValue)
            {
                // 4. TimeLabel 활성화
                if (!m_TimeLabel.gameObject.activeSelf)
                    m_TimeLabel.gameObject.SetActive(true);

                // 5. 쿨타임 셋팅
                SetCoolTime(m_EventDungeon.Value.LifeTime, m_EventDungeon.Value.StartTime);
            }
            else
            {
                // 6. TimeLabel 비활성화
                if (m_TimeLabel.gameObject.activeSelf)
                    m_TimeLabel.gameObject.SetActive(false);
            }

            // 5. 점령 길드 정보를 불러온다.
            COwnerGuildInfo OwnerGuildInfo = Global.InDungeonMgr.SiegeWar.GetOwnerGuildInfo(IndunId);

            // A null owner means nobody holds the siege: the notice stays visible and the reward
            // button is hidden. When the owner exists but MemberInfo is null, both keep their
            // previous state.
            if (OwnerGuildInfo != null)
            {
                m_GuildNameLabel.text = OwnerGuildInfo.GuildName;

                // 6. 검색된 길드정보를 셋팅해준다.
                if (OwnerGuildInfo.MemberInfo != null)
                {
                    // j stays 0, so each member with Position 1 overwrites slot 0, and the last
                    // such member in the list is the one shown.
                    int j = 0;      // 길드마스터
                    int k = 1;      // 길드마스터가 아닌사람

                    for (int i = 0; i < OwnerGuildInfo.MemberInfo.Count; ++i)
                    {
                        PacketDataDef.GUILDMEMBER_INFO Info = OwnerGuildInfo.MemberInfo[i];

                        if (Info.Position == 1)
                        {
                            m_GuildInfo[j].m_RaceMark.gameObject.SetActive(true);
                            m_GuildInfo[j].m_NameLabel.text = Info.szName;
                        }
                        else
                        {
                            // Once the slots run out, break ends the whole loop, so a Position 1
                            // member listed after that point is not shown. For example, with 5
                            // slots and Position 1 listed seventh, the four members before it fill
                            // slots 1 to 4, the next member triggers the break, and slot 0 keeps
                            // "?".
                            if (k >= m_GuildInfo.Length)
                                break;

                            m_GuildInfo[k].m_RaceMark.gameObject.SetActive(true);
                            m_GuildInfo[k].m_NameLabel.text = Info.szName;
                            k++;
                        }
                    }

                    m_NoticeLabel.gameObject.SetActive(false);

                    // 7. 내가 해당 길드에 포함되어 있고, 해당 길드가 내 길드라면 보상하기 버튼을 활성화
                    if (Global.GuildMgr.GuildId != 0 && Global.GuildMgr.GuildId == OwnerGuildInfo.GuildId)
                    {
                        if (!m_RewardButton.gameObject.activeSelf)
                            m_RewardButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        if (m_RewardButton.gameObject.activeSelf)
                            m_RewardButton.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                m_NoticeLabel.gameObject.SetActive(true);

                if (m_RewardButton.gameObject.activeSelf)
                    m_RewardButton.gameObject.SetActive(false);
            }

            // 설정창이 열려있지않다면 Back1 띄워줌
            if (!m_Back2.activeSelf)
                m_Back1.SetActive(true);
        }
    }

    #region 전투길드 입찰 (1)
    /// <summary>
    /// The checks run in order (siege time, guild membership, master position, guild level 5 or
    /// higher, not already in a dungeon), and the first one that fails shows its message and stops.
    /// </summary>
    public void OnBidding()
    {
        // 공성전이 열리는 시간이 아니라면 알림내고 리턴
        if (!Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.SIEGE_TIME, true, this))
            return;

        // 내가 길드원이 아니라면 알림창
        if (!Global.GuildMgr.IsGuild)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(3052), EMSG_BOX_STYLE.MB_OK, this);
            return;
        }

        // 내가 길드 마스터가 아니라면 알림창
        if (Global.GuildMgr.MyPosition != (int)EGUILD_POSITION_TYPE.GUILD_MASTER)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(593), EMSG_BOX_STYLE.MB_OK);
            return;
        }

        // 길드 레벨이 5 미만이라면 알림창
        if(Global.GuildMgr.GuildInfo.Value.Lev < 5)
        {
            string str = string.Format(IGlobal.DataMgr.GetInterFaceText(1052), (ushort)5);
            Global.WindowMgr.CreateMsgBox(str, EMSG_BOX_STYLE.MB_OK);
            return;
        }

        if (Global.InDungeonMgr.IsInDun)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.MB_OK, this);
            return;
        }

        // Opens the hero menu's guild view and switches the guild window to its event tab, opening
        // the warfare page for this dungeon. This window then closes even if the guild window
        // could not be found.
        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);

        if (null != HeroMenu)
        {
            HeroMenu.SetActiveWindow(true);
            HeroMenu.OnShowGuild();
            CGuildWindow Window = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);

            if (null != Window && Window.IsActive())
            {
                Window.SetToggle((int)EGUILD_TOGGLE_STATE.EVENT);
                // 공성전 입찰페이지 활성화 해주고 해당 공성전 던전의 Id를 전해준다.
                Window.EventWin.OpenGuildWarfare(m_EventDungeon.Value.Id);
            }
        }

        SetActiveWindow(false);

    }
    #endregion

    #region 세금보상받기 (1)
    /// <summary>
    /// Only the owning guild's master may claim the reward. The request reuses the tax update call
    /// but passes 65535 where OnTexButton passes a rate of 0 to 3.
    /// </summary>
    public void OnReward()
    {
        // 내 길드가 현재 공성전을 보유 중 인지
        if (Global.GuildMgr.GuildId != Global.InDungeonMgr.SiegeWar.GetOwnerGuildId(m_EventDungeon.Value.Id))
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1017), EMSG_BOX_STYLE.MB_OK, this);
            return;
        }

        // 내가 길드 마스터 인지
        if (Global.GuildMgr.MyPosition != (int)EGUILD_POSITION_TYPE.GUILD_MASTER)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(593), EMSG_BOX_STYLE.MB_OK);
            return;
        }

        // 네트워크 정보 요청
        if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            Global.NetworkMgr.ReqUpdateSiegeWarEventTax(m_EventDungeon.Value.Id, 65535);
        }

    }
    #endregion

    public void OnClose()
    {
        SetActiveWindow(false);
    }

    #region Update Method
    // CurrentTax 만 Update 할 필요가 있을때
    public void CurrentTexUpdate()
    {
        // Reads the live rate for the cached dungeon from the siege manager and formats it into
        // interface text 1026.
        ushort CurrentTax = Global.InDungeonMgr.SiegeWar.GetTaxRate(m_EventDungeon.Value.Id);

        m_CurrentTaxLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1026), CurrentTax);
    }

    // TotalTax Update
    public void TotalTaxUpdate(long TotalTax)
    {
        // Called on its own or from SetTax. Any new total clears every division input, amount and
        // sum label and frees all 100 percent, because earlier amounts were computed from the old
        // total.
        m_TotalTax = TotalTax;

        // 가. TotalTax Update
        m_TotalTaxLabel.text = string.Format("{0:n0}", m_TotalTax);

        // 나. 각 분배에 관한 Input Field  + Label 을 초기화
        for (int i = 0; i < m_DivisionInput.Length; ++i)
            m_DivisionInput[i].value = "0";

        for (int i = 0; i < m_DivisionLabel.Length; ++i)
            m_DivisionLabel[i].text = "0";

        for (int i = 0; i < m_SumLabel.Length; ++i)
            m_SumLabel[i].text = string.Empty;

        m_SumRate = 100;

    }
    #endregion

    #region  세금 설정창 (2)
    public void SetTax(long TotalTax, ushort TaxRateReserved)
    {
        // 화면 전환
        m_Back1.gameObject.SetActive(false);
        m_Back2.gameObject.SetActive(true);

        // The division help overlay is closed every time the settings panel opens, so it never
        // reopens still showing.
        OnDivisionHelpClose();

        // 예약에 따른 알림 리셋팅
        if (ReqTex)
        {
            ReqTex = false;
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1015));
        }

        // 1. 현재세금 Update
        CurrentTexUpdate();

        // 2. 예약 세금 설정
        m_TaxInput.value = TaxRateReserved.ToString();

        // 3. TotalTax Update (Init도 같이함)
        TotalTaxUpdate(TotalTax);

        // - SumRate 100으로 초기화
        m_SumRate = 100;
    }

    // 퍼센트는 0 ~ 3 %
    public void OnTexChange()
    {
        // Keeps the tax field between 0 and 3 as the user types: empty becomes "0" and
        // out-of-range values snap to the nearest bound. Text that int.Parse cannot read throws
        // FormatException.
        if (string.IsNullOrEmpty(m_TaxInput.value))
        {
            m_TaxInput.value = "0";
            return;
        }

        int InputNum = int.Parse(m_TaxInput.value);

        if (InputNum < 0)
            m_TaxInput.value = "0";

        if (InputNum > 3)
            m_TaxInput.value = "3";
    }

    public void OnTexButton()
    {
        // 세금 확인 버튼 누름시 네트워크 요청
        if (string.IsNullOrEmpty(m_TaxInput.value))
        {
            m_TaxInput.value = "0";
            return;
        }
        
        // The rate is parsed as ushort, so the range check below rejects only values above 3.
        // Empty input is reset to "0" without sending anything.
        ushort InputNum = ushort.Parse(m_TaxInput.value);

        if (InputNum < 0 || InputNum > 3)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1019), EMSG_BOX_STYLE.MB_OK, this);
            return;
        }

        if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
        {
            // The flag is raised only when a request actually goes out, so SetTax can tell a reply
            // to this request apart from other calls.
            ReqTex = true;

            Global.NetworkMgr.ReqUpdateSiegeWarEventTax(m_EventDungeon.Value.Id, InputNum);
        }
    }
    #endregion

    #region 수익배분 설정창 Method (3)
    /// <summary>
    /// Index comes from the widget's inspector data and selects the division row and the guild
    /// position GUILD_MASTER + Index. Worked example: with m_TotalTax 10000 and the other rows
    /// summing to 30, m_SumRate becomes 70. An entry of 50 gives an amount of 5000; with 4 members
    /// at that position the sum label reads "5000 / 4 =", the row shows 1250 and 20 percent
    /// remains. An entry of 90 would first be lowered to 70.
    /// </summary>
    public void OnDivisionChange(CUIData Data)
    {
        int Index = (int)Data.m_InspectorTempData;

        if (string.IsNullOrEmpty(m_DivisionInput[Index].value))
            m_DivisionInput[Index].value = "0";

        //--
        // 1. 각 분배율의 총합을 구해서 100 %에서 초과되는 부분은 계산에서 제외된다.
        //--
        m_SumRate = 100;

        for (int i = 0; i < m_DivisionInput.Length; ++i)
        {
            if (i == Index)
                continue;

            // .21 따라서 해당 Input의 값은 00 혹은 그 자리를 넘지 못하며 또 빼는 처리가 된다.
            if(!string.IsNullOrEmpty(m_DivisionInput[i].value))
                m_SumRate -= ushort.Parse(m_DivisionInput[i].value);
        }

        //--
        // 2. 총합 처리 ----
        //--
        int ParsedInput = int.Parse(m_DivisionInput[Index].value);
        // The clamp makes the cast to ushort safe for large entries. Negative entries are handled
        // separately below, where they are also reset to "0" in the field.
        ushort PrResult = (ushort)Mathf.Clamp(ParsedInput, 0, ushort.MaxValue);

        // 가. 음수면 0으로 만들어준다.
        if (ParsedInput < 0)
        {
            m_DivisionInput[Index].value = "0";
            PrResult = 0;
        }

        // 초과시 SumRate로 만들어준다.
        if (PrResult > m_SumRate)
        {
            m_DivisionInput[Index].value = m_SumRate.ToString();
            PrResult = m_SumRate;
        }

        // 1. 현재 Index에 대한 할당된 금액을 구해주고 Text에 넣어준다.
        int DvResult = Mathf.FloorToInt(m_TotalTax * (PrResult * 0.01f));

        // 0 혹은 음수인지 확인(0인경우 에러이므로 처리)
        int MemberCount = Global.GuildMgr.GetGuildMemberPositionCount((ushort)((int)EGUILD_POSITION_TYPE.GUILD_MASTER + Index));

        if (MemberCount != 0)
        {
            if (DvResult == 0)
                m_SumLabel[Index].text = string.Empty;
            else
                m_SumLabel[Index].text = string.Format("{0:n0} / {1} =", DvResult, MemberCount);

            // Integer division truncates, so any remainder per member is dropped from the
            // displayed amount.
            DvResult /= MemberCount;
            m_SumRate -= PrResult;
        }
        else
        {
            m_SumLabel[Index].text = IGlobal.DataMgr.GetInterFaceText(1051);
            m_DivisionInput[Index].value = "0";
            DvResult = 0;
        }

        // .22 만약 다른 %에 인원이 0으로 되어있어서 안나누어지는 경우는 무조건 (인원 수 / NA) 형식으로 표시하고 0%로 인풋에 표시를 해준다.
        m_DivisionLabel[Index].text = string.Format("{0:n0}", DvResult);

        // 2. 현재 남은 %를 보여준다. ( 현재 배분 %로 인해 수정되기에 다시 호출 )
        m_TotalRateLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1048), m_SumRate);

    }

    /// <summary>
    /// Builds the distribution from the first five division rows only; any entries past the fifth
    /// stay at their default values in the array that is sent.
    /// </summary>
    public void OnDivisionButton()
    {
        //. 3
        // 전체 세금이 100보다 작을경우 나누질 못한다.
        if (m_TotalTax < 100)
        {
            // Totals below 100 are refused before any rate is read.
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1018), EMSG_BOX_STYLE.MB_OK, this);
            return;
        }

        // %가 100을 초과할 수 없다.
        int TotalRate = 0;
        PacketDataDef.SIEGEWARDISTRIB_INFO[] Info = new PacketDataDef.SIEGEWARDISTRIB_INFO[m_DivisionInput.Length];

        for (int i = 0; i < m_DivisionInput.Length; ++i)
        {
            // .21 수수료 UI가 붙었을경우 대비하여
            if (i >= 5)
                break;

            if (string.IsNullOrEmpty(m_DivisionInput[i].value))
                m_DivisionInput[i].value = "0";

            // Each row i is sent as position GUILD_MASTER + i, the same mapping OnDivisionChange
            // uses for member counts. Empty fields are written back as "0" before they are parsed.
            Info[i].Position = (ushort)((int)EGUILD_POSITION_TYPE.GUILD_MASTER + i);
            Info[i].Rate = ushort.Parse(m_DivisionInput[i].value);
            TotalRate += Info[i].Rate;
        }

        // The total is rechecked here because a row can be edited in a way that does not pass
        // through OnDivisionChange's clamp. For example, rates 40, 30, 20, 10 and 0 sum to exactly
        // 100 and pass.
        if (TotalRate > 100)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1028), EMSG_BOX_STYLE.MB_OK, this);
            return;
        }

        // The request is sent only when the user confirms. The
        // shared Info array is captured as it is at the moment the button is pressed.
        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(1049), EMSG_BOX_STYLE.MB_OKCANCLE, this, (bool br) =>
                {

                   // The lock and the cached dungeon are read when the user confirms, not when the
                   // box opens, so the state at confirmation decides whether the request goes out.
                   if (br && !Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
                       Global.NetworkMgr.ReqDistribSiegeWarEventTax(m_EventDungeon.Value.Id, m_TotalTax, Info);

                });
    }

    /// <summary>
    /// Returns to the info panel without resetting any tax or division values.
    /// </summary>
    public void OnCloseBack2()
    {
        // Back1만 활성화 시키자!
        m_Back1.gameObject.SetActive(true);
        m_Back2.gameObject.SetActive(false);
    }

    public void OnDivisionHelp()
    {
        if (!m_DivisionHelp.activeSelf)
            m_DivisionHelp.SetActive(true);
    }

    public void OnDivisionHelpClose()
    {
        if (m_DivisionHelp.activeSelf)
            m_DivisionHelp.SetActive(false);
    }
    #endregion

    #region Dungeon CoolTime Update
    /// <summary>
    /// Replaces any running countdown with a fresh coroutine. CoolStartTime is subtracted from
    /// Time.time, so it is read as a value on that clock.
    /// </summary>
    public void SetCoolTime(float CoolTime, float CoolStartTime)
    {
        m_CoolTime = CoolTime;
        m_CoolStartTime = CoolStartTime;
        m_bCoolTime = true;
        StopCoroutine("Coroutine_CoolTime");
        StartCoroutine("Coroutine_CoolTime");
    }

    IEnumerator Coroutine_CoolTime()
    {
        while (m_bCoolTime)
        {
            // Remaining time is CoolTime minus the time elapsed since the start, floored at 0. A
            // zero CoolTime skips the display but keeps the loop running.
            m_CoolDeltaTime = Time.time - m_CoolStartTime;

            if (m_bCoolTime && m_CoolDeltaTime >= 0f && m_CoolTime != 0f)
            {
                float CoolTime = m_CoolTime - m_CoolDeltaTime;

                if (CoolTime <= 0) CoolTime = 0f;

                // Only the largest nonzero unit pair is shown. For example, 3725 seconds gives 0
                // days, 1 hour, 2 minutes and 5 seconds, so interface text 326 is used with hours
                // 1 and minutes 2.
                TimeSpan TickTime = TimeSpan.FromSeconds(CoolTime);

                int Days = TickTime.Days;
                int Hours = TickTime.Hours;
                int Minutes = TickTime.Minutes;
                int Seconds = TickTime.Seconds;

                SB.Clear();

                // 진행 중이라면
                if (m_EventDungeon.Value.State > 0)
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(1020), m_TitleLabel.text);
                // 진행 중이 아닌 대기 중일때
                else
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(1021), m_TitleLabel.text);

                if (Days != 0)
                {
                    if (m_Days != Days || m_Hours != Hours)
                    {
                        m_Days = Days;
                        m_Hours = Hours;
                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(325), Days, Hours);
                        m_TimeLabel.text = SB.ToString();
                    }
                }
                else
                {
                    if (Hours != 0)
                    {
                        if (m_Hours != Hours || m_Minutes != Minutes)
                        {
                            m_Hours = Hours;
                            m_Minutes = Minutes;
                            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(326), Hours, Minutes);
                            m_TimeLabel.text = SB.ToString();
                        }
                    }
                    else
                    {
                        if (Minutes != 0)
                        {
                            if (m_Minutes != Minutes || m_Seconds != Seconds)
                            {
                                m_Minutes = Minutes;
                                m_Seconds = Seconds;
                                SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(327), Minutes, Seconds);
                                m_TimeLabel.text = SB.ToString();
                            }
                        }
                        else
                        {
                            if (Seconds != 0)
                            {
                                if (m_Seconds != Seconds)
                                {
                                    m_Seconds = Seconds;
                                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323), Seconds);
                                    m_TimeLabel.text = SB.ToString();
                                }
                            }
                            else
                            {
                                // When every unit is zero the label is emptied, but the loop keeps
                                // running each frame.
                                if (!string.IsNullOrEmpty(m_TimeLabel.text))
                                    m_TimeLabel.text = string.Empty;
                            }
                        }
                    }
                }

            }

            // The loop ends only when the start time lies ahead of Time.time; reaching zero
            // remaining time does not stop it, and StopCoroutine in OnActive or SetCoolTime does.
            if (m_CoolDeltaTime < 0f)
                m_bCoolTime = false;

            // Yielding 0 resumes the loop on the next frame, so the remaining time is recomputed
            // once per frame.
            yield return 0;
        }
    }
    #endregion
    #endregion
}
