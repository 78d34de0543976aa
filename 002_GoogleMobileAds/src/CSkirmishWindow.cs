/*
 * Drives the dungeon result screen and the live kill ranking for PVP, guild war and siege war.
 * AddRank_* methods add rows to m_Grid one at a time. UpdateUI then sorts them by kills and
 * deaths, numbers them and copies the hero's own row into m_MyRankCell. The team, guild and siege
 * result methods each hide the other modes' panels, play the result sound, clear the grid's items,
 * fill team or guild standings, and then fill the reward slots through SetReward. ShowStart,
 * HideStart and OnStartTweenFin run the opening animation in that order, and OnExitDungeon closes
 * the screen and leaves the dungeon.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// PVP 인던 UI
/// </summary>
public class CSkirmishWindow : CWindow
{	
    /// <summary>
    /// 시작 연출 Tween
    /// </summary>
    public UIPlayTween m_StartTween;
    public GameObject m_StartEff;

    /// <summary>
    /// 결과창 
    /// </summary>
    public GameObject m_Result;
    /// <summary>
    /// Shown only with the three-team layout; the two-team reset hides it whatever flag it gets.
    /// </summary>
    public GameObject m_PvpTop;

    /// <summary>
    /// 전장 인던 결과창부터...
    /// </summary>
    public GameObject m_PvpTeamResult_Team3;    
    /// <summary>
    /// One row of the team standings; a team with Ranking r fills row r - 1.
    /// </summary>
    [System.Serializable]
    public class Rank
    {
        public UISprite m_Team;
        public UILabel m_Score;
    }
    public Rank[] m_Rank_Team3;
    /// <summary>
    /// Marker moved onto the player's own team row, wherever that team ranks.
    /// </summary>
    public GameObject m_SelectRank_Team3;

    public GameObject m_PvpTeamResult_Team2;
    public Rank[] m_Rank_Team2;
    /// <summary>
    /// Marker moved onto the first-place row, whichever team holds it.
    /// </summary>
    public GameObject m_SelectRank_Team2;

    public GameObject m_Victory;
    public GameObject m_Defeat;
    public GameObject m_Draw;

    public GameObject m_GuildResult;
    /// <summary>
    /// Filled in step with the guild list, so guild i uses label i of both arrays; guilds beyond
    /// m_GuildResultLabel's length are not shown.
    /// </summary>
    public UILabel[] m_GuildResultLabel;
    public UILabel[] m_GuildScoreLabel;
    public GameObject m_WinMark;

	/// <summary>
	/// 리스트용
	/// </summary>
    public UIReuseGrid m_Grid;

	/// <summary>
	/// 보상 영역용
	/// </summary>
    public GameObject[] m_Reward;
    public GameObject[] m_IconPos;
    /// <summary>
    /// One icon per m_IconPos entry. SetReward uses m_Icon[i], m_RewardName[i] and m_RewardCount[i]
    /// for slot i, so these arrays are indexed alongside m_Reward.
    /// </summary>
    CIcon2D[] m_Icon;
    public UILabel[] m_RewardName;
    public UILabel[] m_RewardCount;

	/// <summary>
	/// 나의 순위
	/// </summary>
    public CSkirmishRankCell m_MyRankCell;

    protected override void InitWindow()
    {
        m_Icon = new CIcon2D[m_IconPos.Length];
        for (int i = 0; i < m_IconPos.Length; ++i)
        {
            // Each icon is created under its position object and drawn at 45 by 45.
            m_Icon[i] = Global.WindowMgr.CreateIcon2D(m_IconPos[i]).GetComponent<CIcon2D>();
            m_Icon[i].SetSize(45, 45);
        }

        // Reward slots start hidden; SetReward hides them again before showing a new result's
        // slots.
        for (int i = 0; i < m_Reward.Length; ++i) if (m_Reward[i].activeSelf) m_Reward[i].SetActive(false);
        for (int i = 0; i < m_GuildResultLabel.Length; ++i) m_GuildResultLabel[i].gameObject.SetActive(false);
        for (int i = 0; i < m_GuildScoreLabel.Length; ++i) m_GuildScoreLabel[i].gameObject.SetActive(false);

        // The ranking grid starts with no data; rows arrive later through the AddRank_* methods.
        m_Grid.InitData(null);
    }

    /// <summary>
    /// Turns the three-team layout on or off; the two-team panel is always hidden.
    /// </summary>
    void ResetActiveUI_Pvp_Team3(bool bActive)
    {
        m_PvpTop.gameObject.SetActive(bActive);
        m_PvpTeamResult_Team3.gameObject.SetActive(bActive);

        if (m_PvpTeamResult_Team2.activeSelf) m_PvpTeamResult_Team2.gameObject.SetActive(false);
    }

    void ResetActiveUI_Pvp_Team2(bool bActive)
    {
        m_PvpTop.gameObject.SetActive(false);
        m_PvpTeamResult_Team2.gameObject.SetActive(bActive);

        if (m_PvpTeamResult_Team3.activeSelf) m_PvpTeamResult_Team3.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the Victory, Defeat and Draw banners so a banner set by an earlier result cannot stay
    /// visible. It runs before each result method sets its own banner.
    /// </summary>
    void ResetActiveUI_Guild(bool bActive)
    {
        if (m_Victory.activeSelf) m_Victory.gameObject.SetActive(false);
        if (m_Defeat.activeSelf) m_Defeat.gameObject.SetActive(false);
        if (m_Draw.activeSelf) m_Draw.gameObject.SetActive(false);

        m_GuildResult.gameObject.SetActive(bActive);        
    }

    /// <summary>
    /// 시작 연출 종료 이벤트 콜백...
    /// </summary>
    public void OnStartTweenFin()
    {
        // Last step of the opening animation: hides the tween object once it has ended.
        m_StartTween.gameObject.SetActive(false);
    }

    /// <summary>
    /// 시작 연출.
    /// </summary>
    public void ShowStart()
    {
        m_StartTween.gameObject.SetActive(true);
    }

    /// <summary>
    /// 시작 연출, 컷씬 시작시 연출 종료
    /// </summary>
    public void HideStart()
    {
        // The effect is dropped first, then the tween plays forward and sound 9023 plays.
        m_StartEff.SetActive(false);
        m_StartTween.Play(true);
        IGlobal.SoundAction.PlaySFX(9023);
    }

    /// <summary>
    /// 결과창 표시
    /// </summary>
    /// <param name="Result"></param>
    /// <param name="Info"></param>
    public void ShowResult_Pvp(SIndunDEF? Def, bool Result, PacketDataDef.INDUNREWARD_INFO[] Info, PacketDataDef.PVPINDUNTEAM_INFO[] TeamInfo)
    {
        // A null definition shows nothing. Sub type 410 selects the three-team layout, and any
        // other sub type uses the two-team layout.
        if (!Def.HasValue) return;

        if (Def.Value.SubType == 410)        
            ShowResult_Pvp_Team3(Result, Info, TeamInfo);        
        else
            ShowResult_Pvp_Team2(Result, Info, TeamInfo);
    }

    private void SetReward(PacketDataDef.INDUNREWARD_INFO[] Info)
    {
        // Every slot is hidden first, so slots left over from an earlier, longer reward list
        // disappear.
        for (int i = 0; i < m_Reward.Length; ++i) if (m_Reward[i].activeSelf) m_Reward[i].SetActive(false);
        if (Info != null)
        {
            for (int i = 0; i < Info.Length; ++i)
            {
                // Only as many rewards as there are slots are shown: five rewards with four slots
                // show the first four.
                if (i >= m_Reward.Length) break;
                switch ((EINDUN_REWARDTYPE)Info[i].Type)
                {
                    case EINDUN_REWARDTYPE.EINDRW_GOLD:
                        m_Icon[i].SetBackSprite(EICON_SPRITE_ID.ICONSPR_GOLD);
                        // "n0" adds group separators and no decimals, so 12345 gives "X12,345" in
                        // an English culture.
                        m_RewardCount[i].text = string.Format("X{0:n0}", Info[i].Amount);
                        m_RewardName[i].text = IGlobal.DataMgr.GetInterFaceText(13);
                        break;
                    case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM:
                        {
                            SItemDEF? Item = IGlobal.DataMgr.GetItemDef(Info[i].ItemId);
                            if (Item.HasValue)
                            {
                                m_Icon[i].SetItem(Item, 0, true);
                                m_RewardName[i].text = IGlobal.DataMgr.GetNameText(Item.Value.NameId);
                            }
                        }
                        break;
                    case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT:
                        // For point rewards, ItemId carries the point type. It is cast to
                        // EPOINT_TYPE for both the sprite and the definition lookup.
                        m_Icon[i].SetPointSprite((EPOINT_TYPE)Info[i].ItemId);
                        m_RewardCount[i].text = string.Format("X{0:n0}", Info[i].Amount);
                        SPointDEF? Point = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)Info[i].ItemId);
                        if (Point.HasValue)
                            m_RewardName[i].text = IGlobal.DataMgr.GetGameText(Point.Value.NameId);
                        break;
                    case EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_BOOTY:
                        {
                            // For booty rewards, ItemId is narrowed to ushort for the lookup.
                            SBootyDEF? Booty = IGlobal.DataMgr.GetBootyDef((ushort)Info[i].ItemId);
                            if (Booty.HasValue)
                            {
                                m_Icon[i].SetBooty(Booty, 0);
                                m_RewardName[i].text = IGlobal.DataMgr.GetNameText(Booty.Value.NameId);
                            }
                        }
                        break;
                }
                // The slot is shown after the switch for every reward within range, including
                // types that no case handles.
                m_Reward[i].SetActive(true);
            }
        }
    }

    private void ShowResult_Pvp_Team3(bool Result, PacketDataDef.INDUNREWARD_INFO[] Info, PacketDataDef.PVPINDUNTEAM_INFO[] TeamInfo)
    {
        ResetActiveUI_Pvp_Team3(true);
        ResetActiveUI_Guild(false);
        IGlobal.SoundAction.PlaySFX(9024);
        m_Result.SetActive(true);
        m_Grid.ClearItem(true);

        if (TeamInfo != null)
        {
            for (int i = 0; i < TeamInfo.Length; ++i)
            {
                // Rankings are 1-based. A ranking of 0 or below, or one past the last row, is
                // skipped, so rank 1 fills row 0.
                if (TeamInfo[i].Ranking <= 0) continue;
                if (TeamInfo[i].Ranking - 1 >= m_Rank_Team3.Length) continue;

                int Index = TeamInfo[i].Ranking - 1;
                // A team id outside the three cases keeps 120, the same sprite as red.
                uint Sprite = 120;
                switch ((EPVP_TEAM)TeamInfo[i].TeamId)
                {
                    case EPVP_TEAM.EPT_TEAM_RED: Sprite = 120; break;
                    case EPVP_TEAM.EPT_TEAM_BLUE: Sprite = 121; break;
                    case EPVP_TEAM.EPT_TEAM_YELLOW: Sprite = 122; break;
                }
                IGlobal.DataMgr.SetAtlasSprite(Sprite, m_Rank_Team3[Index].m_Team);
                m_Rank_Team3[Index].m_Score.text = TeamInfo[i].Score.ToString();

                if (Global.InDungeonMgr.Pvp.TeamID == TeamInfo[i].TeamId)
                {
                    // OverlayPosition moves the marker onto the team row, then y is forced to -15
                    // and the row's x is kept.
                    NGUIMath.OverlayPosition(m_SelectRank_Team3.transform, m_Rank_Team3[Index].m_Team.transform);
                    Vector3 WinPos = m_SelectRank_Team3.transform.localPosition;
                    WinPos.y = -15f;
                    m_SelectRank_Team3.transform.localPosition = WinPos;
                }
            }
        }

        if (Info != null)
        {
            SetReward(Info);
        }
    }

    private void ShowResult_Pvp_Team2(bool Result, PacketDataDef.INDUNREWARD_INFO[] Info, PacketDataDef.PVPINDUNTEAM_INFO[] TeamInfo)
    {
        ResetActiveUI_Pvp_Team2(true);
        ResetActiveUI_Guild(false);
        IGlobal.SoundAction.PlaySFX(9024);
        m_Result.SetActive(true);
        m_Grid.ClearItem(true);

        // Stays false when TeamInfo is null or the first-place team is not the player's team, so
        // Defeat is shown.
        bool bWin = false;
        if (TeamInfo != null)
        {
            for (int i = 0; i < TeamInfo.Length; ++i)
            {
                if (TeamInfo[i].Ranking <= 0) continue;
                if (TeamInfo[i].Ranking - 1 >= m_Rank_Team2.Length) continue;

                int Index = TeamInfo[i].Ranking - 1;
                uint Sprite = 120;
                switch ((EPVP_TEAM)TeamInfo[i].TeamId)
                {
                    case EPVP_TEAM.EPT_TEAM_RED: Sprite = 120; break;
                    case EPVP_TEAM.EPT_TEAM_BLUE: Sprite = 121; break;
                    case EPVP_TEAM.EPT_TEAM_YELLOW: Sprite = 122; break;
                }
                IGlobal.DataMgr.SetAtlasSprite(Sprite, m_Rank_Team2[Index].m_Team);
                m_Rank_Team2[Index].m_Score.text = TeamInfo[i].Score.ToString();

                // Unlike the three-team layout, the marker follows first place, not the player's
                // team. Its y is forced to 45.
                if (TeamInfo[i].Ranking == 1)
                {
                    if (TeamInfo[i].TeamId == Global.InDungeonMgr.Pvp.TeamID)
                        bWin = true;
                    NGUIMath.OverlayPosition(m_SelectRank_Team2.transform, m_Rank_Team2[Index].m_Team.transform);
                    Vector3 WinPos = m_SelectRank_Team2.transform.localPosition;
                    WinPos.y = 45f;
                    m_SelectRank_Team2.transform.localPosition = WinPos;
                }
            }
        }

        // The earlier ResetActiveUI_Guild(false) has already hidden old banners, so only this
        // banner shows.
        if (bWin) m_Victory.gameObject.SetActive(true);
        else m_Defeat.gameObject.SetActive(true);

        if (Info != null)
        {
            SetReward(Info);
        }
    }

    public void ShowResult_Guild(bool Result, PacketDataDef.INDUNREWARD_INFO[] Info, PacketDataDef.GUILDWARINDUNGUILD_INFO[] GuildInfo)
    {
        ResetActiveUI_Pvp_Team3(false);
        ResetActiveUI_Pvp_Team2(false);
        ResetActiveUI_Guild(true);
        IGlobal.SoundAction.PlaySFX(9024);
        m_Result.SetActive(true);
        m_Grid.ClearItem(true);
        StringBuilder text = new StringBuilder();

        bool bWin = false;
        if (GuildInfo != null)
        {
            for (int i = 0; i < GuildInfo.Length; ++i)
            {
                // The builder is reused for every label and cleared before each one. The [rrggbb]
                // prefix is NGUI colour markup: green for names, yellow for scores.
                text.Clear();
                if (i >= m_GuildResultLabel.Length) break;
                text.AppendFormat("[00ff00]{0}", GuildInfo[i].szGuildName);
                m_GuildResultLabel[i].text = text.ToString();
                m_GuildResultLabel[i].gameObject.SetActive(true);

                text.Clear();
                text.AppendFormat("[ffff00]{0}", GuildInfo[i].Score);
                m_GuildScoreLabel[i].text = text.ToString();
                m_GuildScoreLabel[i].gameObject.SetActive(true);
                        
                // Grade 2 marks a winner. The mark is moved to that guild's name at x 110, and if
                // several guilds have grade 2 it ends on the last one.
                if (GuildInfo[i].Grade == 2)
                {
                    NGUIMath.OverlayPosition(m_WinMark.transform, m_GuildResultLabel[i].transform);
                    Vector3 WinPos = m_WinMark.transform.localPosition;
                    WinPos.x = 110f;
                    m_WinMark.transform.localPosition = WinPos;
                    bWin = true;
                }

                // The hero's guild is matched by guild id: grade 0 shows Draw, grade 2 shows
                // Victory, and any other grade shows Defeat. If the hero's guild is not in the
                // list, no banner is shown.
                if (GuildInfo[i].GuildIdx == Global.HERO.ObjectIdentity.m_GuildId)
                {
                    if (GuildInfo[i].Grade == 0) m_Draw.gameObject.SetActive(true);
                    else if (GuildInfo[i].Grade == 2) m_Victory.gameObject.SetActive(true);
                    else m_Defeat.gameObject.SetActive(true);
                }
            }
        }

        // The win mark is shown only if some guild had grade 2.
        if (bWin == false)
            m_WinMark.gameObject.SetActive(false);
        else
            m_WinMark.gameObject.SetActive(true);

        if (Info != null)
        {
            SetReward(Info);
        }
    }

    /// <summary>
    /// Works like ShowResult_Guild but fills only the guild names. Here there is no draw: any grade
    /// other than 2 for the hero's guild shows Defeat.
    /// </summary>
    public void ShowResult_Siegewar(bool Result, PacketDataDef.INDUNREWARD_INFO[] Info, PacketDataDef.SIEGEWARINDUNGUILD_INFO[] GuildInfo)
    {
        ResetActiveUI_Pvp_Team3(false);
        ResetActiveUI_Pvp_Team2(false);
        ResetActiveUI_Guild(true);
        IGlobal.SoundAction.PlaySFX(9024);
        m_Result.SetActive(true);
        m_Grid.ClearItem(true);
        StringBuilder text = new StringBuilder();

        bool bWin = false;
        if (GuildInfo != null)
        {
            for (int i = 0; i < GuildInfo.Length; ++i)
            {
                text.Clear();
                if (i >= m_GuildResultLabel.Length) break;
                text.AppendFormat("[00ff00]{0}", GuildInfo[i].szGuildName);
                m_GuildResultLabel[i].text = text.ToString();
                m_GuildResultLabel[i].gameObject.SetActive(true);

                if (GuildInfo[i].Grade == 2)
                {
                    NGUIMath.OverlayPosition(m_WinMark.transform, m_GuildResultLabel[i].transform);
                    Vector3 WinPos = m_WinMark.transform.localPosition;
                    WinPos.x = 110f;
                    m_WinMark.transform.localPosition = WinPos;
                    bWin = true;
                }

                if (GuildInfo[i].GuildIdx == Global.HERO.ObjectIdentity.m_GuildId)
                {
                    if (GuildInfo[i].Grade == 2) m_Victory.gameObject.SetActive(true);
                    else m_Defeat.gameObject.SetActive(true);
                }

            }
        }

        if (bWin == false)
            m_WinMark.gameObject.SetActive(false);
        else
            m_WinMark.gameObject.SetActive(true);

        if (Info != null)
        {
            SetReward(Info);
        }
    }

    /// <summary>
    /// Names, race, class, level and gender come from the dungeon's PVP roster, and kills and
    /// deaths come from the packet. A member missing from the roster is dropped silently. Rank is
    /// assigned later by UpdateUI.
    /// </summary>
    public void AddRank_Pvp(PacketDataDef.PVPINDUNMEMBERSCORE_INFO Info)
    {
        PacketDataDef.PVPTEAMMEMBER_INFO? pi = Global.InDungeonMgr.Pvp.GetPvpMember(Info.Idx);
        if (!pi.HasValue) return;

        CSkirmishRankCellData data = new CSkirmishRankCellData();
        data.Idx = Info.Idx;
        data.szName = pi.Value.szName;
        data.Race = pi.Value.Race;
        data.Class = pi.Value.Class;
        data.Lev = pi.Value.Lev;
        data.Gender = pi.Value.Gender;
        data.Kill = Info.Kill;
        data.Death = Info.Death;

        m_Grid.AddItem(data, false);
    }

    /// <summary>
    /// Identity comes from the guild member list, so scores for players not found there are
    /// skipped.
    /// </summary>
    public void AddRank_Guild(PacketDataDef.GUILDWARINDUNMEMBERSCORE_INFO Info)
    {
        PacketDataDef.GUILDMEMBER_INFO? n = Global.GuildMgr.GetGuildMemberInfo(Info.Idx);
        if (!n.HasValue) return;

        CSkirmishRankCellData data = new CSkirmishRankCellData();
        data.Idx = Info.Idx;
        data.szName = n.Value.szName;
        data.Race = n.Value.Race;
        data.Class = n.Value.Class;
        data.Lev = n.Value.Lev;
        data.Gender = n.Value.Gender;
        data.Kill = Info.Kill;
        data.Death = Info.Death;

        m_Grid.AddItem(data, false);
    }

    public void AddRank_Siegewar(PacketDataDef.SIEGEWARINDUNMEMBERSCORE_INFO Info)
    {
        PacketDataDef.GUILDMEMBER_INFO? n = Global.GuildMgr.GetGuildMemberInfo(Info.Idx);
        if (!n.HasValue) return;

        CSkirmishRankCellData data = new CSkirmishRankCellData();
        data.Idx = Info.Idx;
        data.szName = n.Value.szName;
        data.Race = n.Value.Race;
        data.Class = n.Value.Class;
        data.Lev = n.Value.Lev;
        data.Gender = n.Value.Gender;
        data.Kill = Info.Kill;
        data.Death = Info.Death;

        m_Grid.AddItem(data, false);
    }

    public void UpdateUI()
    {
        // With zero or one row, the grid is hidden. A single row gets Rank 0, but it still fills
        // m_MyRankCell if it is the hero's.
        if (m_Grid.DataList.Count <= 1)
        {
            m_Grid.gameObject.SetActive(false);

            for (int i = 0; i < m_Grid.DataList.Count; ++i)
            {                
                CSkirmishRankCellData data = (CSkirmishRankCellData)m_Grid.DataList[i];
                data.Rank = 0;
                if (Global.HERO.ObjectIdentity.m_Idx == data.Idx)
                    m_MyRankCell.UpdateData(data);
            }
        }
        else
        {
            // Ranks follow the sorted order starting at 1. For example, kills/deaths of 5/3, 7/1
            // and 5/2 give 7/1 rank 1, 5/2 rank 2 and 5/3 rank 3.
            m_Grid.DataList.Sort(SetSort);
            for (int i = 0; i < m_Grid.DataList.Count; ++i)
            {
                CSkirmishRankCellData data = (CSkirmishRankCellData)m_Grid.DataList[i];
                data.Rank = (uint)(i + 1);
                if (Global.HERO.ObjectIdentity.m_Idx == data.Idx)
                    m_MyRankCell.UpdateData(data);
            }
            m_Grid.gameObject.SetActive(true);
            // Cells are refreshed only after every row has its new rank.
            m_Grid.UpdateAllCellData();
        }
    }

    /// <summary>
    /// Sorts by more kills first and, when kills are equal, by fewer deaths first. Equal kills and
    /// deaths return 0, which leaves their relative order to the sort.
    /// </summary>
    int SetSort(IReuseCellData D1, IReuseCellData D2)
    {
        CSkirmishRankCellData Data1 = (CSkirmishRankCellData)D1;
        CSkirmishRankCellData Data2 = (CSkirmishRankCellData)D2;

        if (Data1.Kill < Data2.Kill)
            return 1;
        else if (Data1.Kill == Data2.Kill)
        {
            if (Data1.Death > Data2.Death)
                return 1;
            else if (Data1.Death == Data2.Death)
                return 0;
            else return -1;
        }
        else
            return -1;
    }

    public void HideResult()
    {
        m_Result.SetActive(false);
    }

	/// <summary>
	/// 퇴장 확인창의 확인 버튼 콜백
	/// </summary>
    public void OnExitDungeon()
    {
        // The screen is hidden first, then the PVP state is torn down before the dungeon logout.
        HideResult();
        SetActiveWindow(false);

        // 상태 종료 처리.        
        Global.InDungeonMgr.Pvp.DestroyState();
        Global.InDungeonMgr.IndunLogout();
    }
}
