/*
 * Runs an arena panel. On activation it requests arena info, starts a once-per-second countdown of
 * the arena's remaining life, and fills two reward grids from data tables, split by reward type.
 * Outside callers push in rank rows and the hero's own stats through AddRank, UpdateRankUI and
 * SetHeroInfo. Starting a match clears the opponent slots and switches to the matching view, which
 * is filled from the cached matching list or, if that is empty, by sending a matching request.
 * Picking an opponent asks for a priced confirmation first. Every label-formatting method reuses
 * one StringBuilder, so each clears it before use.
 */
#define CD_LOG


//------------------------------------------------------------------------

using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using System.Text;

#pragma warning disable 108, 114

public class CArenaWindow : CWindow
{
    public GameObject m_Main;
    public GameObject m_ArenaRank;
    public GameObject m_ArenaReward1;
    public GameObject m_ArenaReward2;

    public UIReuseGrid m_ArenaRankGrid;
    public UIReuseGrid m_ArenaRewardGrid1;
    public UIReuseGrid m_ArenaRewardGrid2;

    public UILabel m_TimeLabel;
    public UILabel m_ScoreLabel;
    public UILabel m_RankRateLabel;
    public UILabel m_RankLabel;
    public UILabel m_WinLabel;
    public UILabel m_TotalLabel;

    public GameObject m_Matching;
    public UIButton[]				m_MatchingBtn;
    public TweenRotation[] 			m_MatchingTween;
    public UISprite[]				m_MatchingFaceSprite;
    public UILabel[]                m_MatchingRankLabel;
    public UILabel[]                m_MatchingNameLabel;
    public UILabel[]				m_MatchingInfoLabel;
    public UI2DSprite[]				m_CountrySprite;
    public UILabel[]				m_CountryLabel;
	




	/// <summary>
	/// While true, OnBtnMatching ignores clicks. Deactivation resets it to false, and no code here
	/// sets it to true.
	/// </summary>
	public bool UILock
	{
		get;
		set;
	}




    /// <summary>
    /// Starts on the main view with the rank tab shown and both reward panels hidden, and gives
    /// each grid a null data source.
    /// </summary>
    protected override void InitWindow()
    {
        m_Main.SetActive(true);
        m_Matching.SetActive(false);
        m_ArenaRank.SetActive(true);
        m_ArenaReward1.SetActive(false);
        m_ArenaReward2.SetActive(false);

        m_ArenaRankGrid.InitData(null);
        m_ArenaRewardGrid1.InitData(null);
        m_ArenaRewardGrid2.InitData(null);
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);

        if (bActive)
        {
            Global.InDungeonMgr.Arena.ReqInfo();

            m_TimeLabel.text = string.Empty;
            // Takes a snapshot of the remaining life and its start time; the coroutine measures
            // elapsed time as Time.time minus this start value.
            m_CoolTime = Global.InDungeonMgr.Arena.ArenaLifeTime;
            m_CoolStartTime = Global.InDungeonMgr.Arena.ArenaLifeStartTime;
            // A zero life time starts no countdown and leaves the label empty. Stopping before
            // starting keeps a reactivation from running two timers that both write the label.
            if (m_CoolTime != 0)
            {
                this.StopCoroutine("Coroutine_ArenaLifeTime");
                this.StartCoroutine("Coroutine_ArenaLifeTime");
            }

            SetReward();
        }
        else
        {
			UILock = false;
            // On deactivation, drops the click lock and deletes the notice alarm with this type
            // and subtype.
            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.ALARM_TYPE_360, ENoticeAlarmSubType.ALARM_SUB_TYPE_605, true);
        }
    }

    public void Clear()
    {
        m_ArenaRankGrid.ClearItem(true);
    }

    public void UpdateRankUI()
    {
        m_ArenaRankGrid.UpdateAllCellData();
    }

    /// <summary>
    /// m_Id is the row's 1-based position at insertion: with 3 rows already present the new row
    /// gets 4. UpdateRankUI refreshes every cell.
    /// </summary>
    public void AddRank(PacketDataDef.ARENAEVENTRANK_INFO Info)
    {
        CArenaRankCellData Data = new CArenaRankCellData();
        Data.m_Id = m_ArenaRankGrid.DataList.Count + 1;
        Data.m_Info = Info;
        m_ArenaRankGrid.AddItem(Data, false);
    }

    /// <summary>
    /// Rebuilds both reward grids from the arena event definition. Each ranking reward whose
    /// reward-list id resolves is shown with the first entry of that list; Type 0 rows go to grid 1
    /// and any other type to grid 2. If the event definition or the reward list is missing, it
    /// returns right after clearing, leaving both grids empty and skipping the final refresh.
    /// </summary>
    public void SetReward()
    {
        m_ArenaRewardGrid1.ClearItem(false);
        m_ArenaRewardGrid2.ClearItem(false);

        SArenaEventDef? OArenaEventDef = IGlobal.DataMgr.GetArenaEventDef(Global.InDungeonMgr.Arena.ArenaId);
        if (OArenaEventDef == null)
            return;
        List<SArenaEventRankingReward> RewardList = IGlobal.DataMgr.GetArenaEventRankingReward(OArenaEventDef.Value.RewardId);
        if (RewardList == null)
            return;
        for (int i = 0; i < RewardList.Count; i++)
        {
            SArenaEventRankingReward Rank = RewardList[i];
            List<SIndunReward> IndunReward = IGlobal.DataMgr.GetIndunRewardList(Rank.RewardListId);
            // A ranking row whose reward list doesn't resolve is skipped, not shown empty.
            if (IndunReward == null)
                continue;
            CArenaRewardCellData Data = new CArenaRewardCellData();
            Data.m_ArenaReward = Rank;
            Data.m_IndunReward = IndunReward[0];

            if(Data.m_ArenaReward.Type == 0)
                m_ArenaRewardGrid1.AddItem(Data, false);
            else
                m_ArenaRewardGrid2.AddItem(Data, false);
        }

        m_ArenaRewardGrid1.UpdateAllCellData();
        m_ArenaRewardGrid2.UpdateAllCellData();
    }

    /// <summary>
    /// Remaining life in seconds as of m_CoolStartTime; zero means no countdown.
    /// </summary>
    private float m_CoolTime = 0.0f;
    private float m_CoolStartTime = 0.0f;

    /// <summary>
    /// The last displayed time components, compared each tick so the label is rebuilt only when a
    /// shown unit changes.
    /// </summary>
    private int m_Days = 0;
    private int m_Hours = 0;
    private int m_Minutes = 0;
    private int m_Seconds = 0;
    /// <summary>
    /// Each second, recomputes the remaining seconds as life minus elapsed Time.time, splits them
    /// with TimeSpan and shows the two largest units, picked by the first nonzero one. For example,
    /// 90061 s shows 1 day 1 hour, 3725 s shows 1 h 2 min and 65 s shows 1 min 5 s.
    /// </summary>
    IEnumerator Coroutine_ArenaLifeTime()
    {
        WaitForSeconds Wait = new WaitForSeconds(1.0f);
        m_Days = m_Hours = m_Minutes = m_Seconds = -1;

        // m_CoolTime is not changed inside the loop, so it ends only by the yield break on expiry
        // or by StopCoroutine.
        while(m_CoolTime != 0.0f)
        {
            float CoolTime = m_CoolTime - (Time.time - m_CoolStartTime);
            System.TimeSpan TS = System.TimeSpan.FromSeconds(CoolTime);
            int Days = TS.Days;
            int Hours = TS.Hours;
            int Minutes = TS.Minutes;
            int Seconds = TS.Seconds;
            // The prefix text is rebuilt every tick, but the label is assigned only inside a
            // branch whose shown units changed.
            SB.Clear();
            SB.Append(IGlobal.DataMgr.GetInterFaceText(716));
            if (Days != 0)
            {
                // The cached fields are reset at the start of each run, so a reactivation always
                // rewrites the label once.
                if(m_Days != Days || m_Hours != Hours)
                {
                    m_Days = Days;
                    m_Hours = Hours;
                    SB.AppendLine();
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(325), Days, Hours);
                    m_TimeLabel.text = SB.ToString();
                }
            }
            else if (Hours != 0)
            {
                // In the hours branch only hours and minutes are compared, so a change in seconds
                // alone does not redraw.
                if(m_Hours != Hours || m_Minutes != Minutes)
                {
                    m_Hours = Hours;
                    m_Minutes = Minutes;
                    SB.AppendLine();
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(326), Hours, Minutes);
                    m_TimeLabel.text = SB.ToString();
                }
            }
            else if (Minutes != 0)
            {
                if(m_Minutes != Minutes || m_Seconds != Seconds)
                {
                    m_Minutes = Minutes;
                    m_Seconds = Seconds;
                    SB.AppendLine();
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(327), Minutes, Seconds);
                    m_TimeLabel.text = SB.ToString();
                }
            }
            else if (Seconds != 0)
            {
                if(m_Seconds != Seconds)
                {
                    m_Seconds = Seconds;
                    SB.AppendLine();
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323), Seconds);
                    m_TimeLabel.text = SB.ToString();
                }
            }
            else
            {
                // Below one whole second, including negative values, the label is cleared once.
                if(!string.IsNullOrEmpty(m_TimeLabel.text))
                    m_TimeLabel.text = string.Empty;
            }

            // On expiry it calls SetActiveWindow(true), returns the hero menu to its main page if
            // that window is active, shows message 748 in an OK box and ends the coroutine. The
            // match buttons show the same message when the arena is inactive.
            if(CoolTime <= 0.0f)
            {
                this.SetActiveWindow(true);
                
                CHeroMenuWindow HeroWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (HeroWindow != null)
                {
                    HeroWindow.OnShowMain();
                }
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(748), EMSG_BOX_STYLE.OK, this);

                yield break;
            }

            yield return Wait;
        }
    }

    /// <summary>
    /// Shared scratch buffer; any caller must Clear it before formatting, or earlier text leaks
    /// into the label.
    /// </summary>
    protected StringBuilder SB = new StringBuilder();

    /// <summary>
    /// Each stat shows "-" when zero. Rank is formatted with DisplayWithSuffix instead of a text
    /// template, and wins and total both use format text 721.
    /// </summary>
    public void SetHeroInfo(uint HeroRank, uint HeroRankRate, uint HeroScore, uint HeroWin, uint HeroTotal)
    {
        SB.Clear();
        if (HeroScore != 0)
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(724) , HeroScore);
        else
            SB.AppendFormat("-");
        m_ScoreLabel.text = this.SB.ToString();

        SB.Clear();
        if (HeroRank != 0)
            SB.AppendFormat(HeroRank.DisplayWithSuffix());
        else
            SB.AppendFormat("-");
        m_RankLabel.text = this.SB.ToString();

        SB.Clear();
        // The rate needs a nonzero rank as well, so a rate with no rank still shows "-".
        if (HeroRankRate != 0 && HeroRank != 0)
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(726) , HeroRankRate);
        else
            SB.AppendFormat("-");
        m_RankRateLabel.text = this.SB.ToString();

        SB.Clear();
        if (HeroWin != 0)
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(721), HeroWin);
        else
            SB.AppendFormat("-");
        m_WinLabel.text = this.SB.ToString();

        SB.Clear();
        if (HeroTotal != 0)
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(721), HeroTotal);
        else
            SB.AppendFormat("-");
        m_TotalLabel.text = this.SB.ToString();
    }

    private void SetMain()
    {
        m_Matching.SetActive(false);
        m_Main.SetActive(true);
    }

    /// <summary>
    /// Hides every slot widget, empties the labels, rewinds each rotation tween and disables each
    /// slot button, so slots stay hidden until their tween finishes forward. Each array is walked
    /// by its own length, so the lengths may differ.
    /// </summary>
    private void ClearMatching()
    {
        for (int i = 0; i < m_MatchingFaceSprite.Length; ++i)
        {
            m_MatchingFaceSprite[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_MatchingRankLabel.Length; ++i)
        {
            m_MatchingRankLabel[i].gameObject.SetActive(false);
            m_MatchingRankLabel[i].text = string.Empty;
        }

        for (int i = 0; i < m_MatchingInfoLabel.Length; ++i)
        {
            m_MatchingInfoLabel[i].gameObject.SetActive(false);
            m_MatchingInfoLabel[i].text = string.Empty;
        }

        for (int i = 0; i < m_MatchingNameLabel.Length; ++i)
        {
            m_MatchingNameLabel[i].gameObject.SetActive(false);
            m_MatchingNameLabel[i].text = string.Empty;
        }

        for (int i = 0; i < m_CountrySprite.Length; ++i)
        {
            m_CountrySprite[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_CountryLabel.Length; ++i)
        {
            m_CountryLabel[i].gameObject.SetActive(false);
            m_CountryLabel[i].text = string.Empty;
        }

        for (int i = 0; i < m_MatchingTween.Length; ++i)
        {
            m_MatchingTween[i].ResetToBeginning();
        }

        for (int i = 0; i < m_MatchingBtn.Length; ++i)
        {
            m_MatchingBtn[i].isEnabled = false;
        }
    }

    /// <summary>
    /// Shows the matching view at once. If no cached list can fill the slots, a matching request is
    /// sent instead.
    /// </summary>
    private void SetMatching()
    {
        m_Matching.SetActive(true);
        m_Main.SetActive(false);

        if(SetMatchingInfo() == false)
            Global.InDungeonMgr.Arena.ReqMatching();
    }

    /// <summary>
    /// Returns false and touches nothing when the list is null or empty. It fills at most
    /// m_MatchingTween.Length slots, and the other slot arrays are indexed by the same i. Each
    /// filled slot's tween is then played forward; its widgets stay hidden until OnTweenMatchingFin
    /// reveals them.
    /// </summary>
    public bool SetMatchingInfo()
    {
        List<PacketDataDef.ARENAEVENTCHARACTER_INFO> MatchingList = Global.InDungeonMgr.Arena.MatchingList;
        if (MatchingList == null)
            return false;

        if (MatchingList.Count == 0)
            return false;

        for (int i = 0; i < MatchingList.Count; ++i)
        {
            if (i >= m_MatchingTween.Length)
                break;

            // The face sprite id comes from one of two bases, chosen by whether the gender is
            // male, plus the race value.
            if(MatchingList[i].Gender == (byte)ECHARACTER_GENDER.MALE)
                IGlobal.DataMgr.SetAtlasSprite((uint)(300 + MatchingList[i].Race), m_MatchingFaceSprite[i]);
            else
                IGlobal.DataMgr.SetAtlasSprite((uint)(400 + MatchingList[i].Race), m_MatchingFaceSprite[i]);

            SB.Clear();
            // The NGUI colour tag [000000] renders the name in black.
            SB.AppendFormat("[000000]{0}", MatchingList[i].szName);
            m_MatchingNameLabel[i].text = SB.ToString();

            SB.Clear();
            SB.AppendFormat("Lv.{0}", MatchingList[i].Lev);
            SB.AppendLine();
            // The class name text id is 89 plus the class value.
            SB.Append(IGlobal.DataMgr.GetInterFaceText((uint)(89 + MatchingList[i].Class)));
            SB.AppendLine();
            SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(723), MatchingList[i].GearScore);
            m_MatchingInfoLabel[i].text = SB.ToString();

            SB.Clear();
            if(MatchingList[i].Rank != 0)
            {
                SB.Append(MatchingList[i].Rank.DisplayWithSuffix());
            }
            else
            {
                SB.AppendFormat("-");
            }
            m_MatchingRankLabel[i].text = SB.ToString();

			// When country selection is off or the country is unknown, both the flag and its label
			// are blanked.
			if( GlobalLocal.UseSelectCountry )
			{
				SCountryDef? Country = IGlobal.DataMgr.GetCountryDef(MatchingList[i].Country);
				if(Country != null)
				{
					IGlobal.DataMgr.SetAtlasSprite2D(Country.Value.AtlasId, m_CountrySprite[i], true);
					m_CountryLabel[i].text = Country.Value.Name;
				}
				else
				{
					m_CountrySprite[i].sprite2D = null;
					m_CountryLabel[i].text = string.Empty;
				}
			}
			else
			{
				m_CountrySprite[i].sprite2D = null;
				m_CountryLabel[i].text = string.Empty;
			}

            m_MatchingTween[i].PlayForward();
        }

        return true;
    }

    /// <summary>
    /// Reveals every widget of slot IDX and enables its button; IDX must be valid in all slot
    /// arrays.
    /// </summary>
    private void ShowMatchingInfo(int IDX)
    {
        m_MatchingFaceSprite[IDX].gameObject.SetActive(true);
        m_MatchingRankLabel[IDX].gameObject.SetActive(true);
        m_MatchingInfoLabel[IDX].gameObject.SetActive(true);
        m_MatchingNameLabel[IDX].gameObject.SetActive(true);
        m_CountrySprite[IDX].gameObject.SetActive(true);
        m_CountryLabel[IDX].gameObject.SetActive(true);
        m_MatchingBtn[IDX].isEnabled = true;
    }

    /// <summary>
    /// Toggle callbacks also fire on uncheck. Acting only when the current toggle is on keeps the
    /// toggle being unchecked from undoing the other tab's panel switch.
    /// </summary>
    public void OnTab0()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_ArenaRank.SetActive(true);
        m_ArenaReward1.SetActive(false);
        m_ArenaReward2.SetActive(false);
    }

    public void OnTab1()
    {
        if (UIToggle.current == null)
            return;

        if (UIToggle.current.value == false)
            return;

        m_ArenaRank.SetActive(false);
        m_ArenaReward1.SetActive(true);
        m_ArenaReward2.SetActive(true);
    }

    /// <summary>
    /// Needs an active arena (else message 748) and a dungeon definition for the arena id (else a
    /// silent return). Clearing comes first so earlier opponents are hidden before new ones animate
    /// in.
    /// </summary>
    public void OnBtnMatchingStart()
    {
        if(Global.InDungeonMgr.Arena.IsActiveArena == false)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(748), EMSG_BOX_STYLE.OK, this);
            return;
        }
        
        SIndunDEF? OIndunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.Arena.ArenaId);
        if (OIndunDef == null)
            return;

        ClearMatching();

        SetMatching();
    }

    public void OnBtnMatchingClose()
    {
        SetMain();
    }

    /// <summary>
    /// From the main view, back returns to the hero menu's main page. From the matching view it
    /// returns to the arena main view and pushes Arena onto the hero menu's stack.
    /// </summary>
    public override void OnHeroMenuBack(CHeroMenuWindow HeroMenuWindow, EHEROMENUWIN_TYPE BeforType)
    {
        if (HeroMenuWindow.IsActive() == false)
            return;

        if (this.m_Main.activeSelf == true)
            HeroMenuWindow.OnShowMain();
        else
        {
            OnBtnMatchingClose();
            HeroMenuWindow.PushBeforStack(EHEROMENUWIN_TYPE.Arena);
        }
    }

    public void OnTweenMatchingFin(TweenRotation Tween)
    {
        // Only forward plays, with a positive amountPerDelta, reveal a slot; the finished tween is
        // matched by reference to find its slot index.
        if(Tween.amountPerDelta > 0.0f)
        {
            for (int i = 0; i < m_MatchingTween.Length; ++i )
            {
                if(Tween == m_MatchingTween[i])
                {
                    ShowMatchingInfo(i);
                }
            }
        }
    }

    /// <summary>
    /// Guards in order: the lock, an inactive arena (message 748), a match already in progress, a
    /// button that is no slot, a list missing or too short for the slot, a missing dungeon
    /// definition, and a network lock on INDUNGEON. On confirming the priced box, it sends the
    /// opponent's Idx and plays the waiting window. The callback uses the list reference and slot
    /// index taken at click time.
    /// </summary>
    public void OnBtnMatching(UIButton Btn)
    {
        if(UILock)
            return;

        if (Global.InDungeonMgr.Arena.IsActiveArena == false)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(748), EMSG_BOX_STYLE.OK, this);
            return;
        }

        if (Global.InDungeonMgr.IsMatching)
            return;

        bool Reg = false;
        int IDX = 0;
        for (int i = 0; i < m_MatchingBtn.Length; ++i )
        {
            if (Btn == m_MatchingBtn[i])
            {
                IDX = i;
                Reg = true;
                break;
            }
        }
        if(Reg)
        {
            List<PacketDataDef.ARENAEVENTCHARACTER_INFO> MatchingList = Global.InDungeonMgr.Arena.MatchingList;
            if (MatchingList == null)
                return;

            if (MatchingList.Count == 0)
                return;

            if (MatchingList.Count <= IDX)
                return;
            
            SIndunDEF? OIndunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.Arena.ArenaId);
            if (OIndunDef == null)
                return;

            if (Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON))
                return;

            Global.WindowMgr.CreateMsgBoxPoint(IGlobal.DataMgr.GetInterFaceText(908), IGlobal.DataMgr.GetInterFaceText(745),
                (EPOINT_TYPE) OIndunDef.Value.PriceType, OIndunDef.Value.Price, this,
                (b) =>
                    {
                        if(b)
                        {
                            Global.NetworkMgr.ReqSelectArenaCharacter(Global.InDungeonMgr.Arena.ArenaId, MatchingList[IDX].Idx);
                            Global.WindowMgr.WaitingWindow.Play(true);
                        }
                    });
        }
    }
}
