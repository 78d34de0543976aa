/*
 * Holds the client-side copy of the player's guild state: guild id and name, the player's own
 * position, the guild info and recruit info, the contribution state, members split into online and
 * offline lists, and up to three equipped guild skills. Server data comes in through the Set, Add
 * and Change methods, and UI code reads it back through the properties. The guild info and member
 * records are structs, so each edit copies a value out, changes it and stores it back. Member
 * lists are re-sorted by position and then level after most changes. Offline times and skill
 * cooldowns are advanced from timestamps taken with UnityEngine.Time.time.
 */
using System;
using System.Collections.Generic;

using PacketDef;
using PacketDataDef;

public class CGuildManager
{
    public ulong            GuildId             { get { return m_iGuildId; } }
    public string           GuildName           { get { return m_GuildName; } }
    /// <summary>
    /// Compared against GUILD_POSITION values. Only SetPosition and ChangeGuildMaster change it;
    /// edits to the member lists leave it alone.
    /// </summary>
    public ushort           MyPosition          { get { return m_Position; } }

    /// <summary>
    /// Null until SetGuildInfo runs. Because this is a nullable struct, callers get a copy, so
    /// changes must go through the setter methods of this class.
    /// </summary>
    public MYGUILDINFO?           GuildInfo           { get { return m_GuildInfo; } }
    public GUILD_RECRUITINFO?     RecruitInfo         { get { return m_GuildRecruitinfo; } }
    public ANS_GUILDCONTRIBSTATE  ContribInfo         { get { return m_ContribInfo; } }

    public bool IsGuild         { get { return m_bIsGuild; } }
    public bool NewWait         { get { return m_NewGuildWait; } set { m_NewGuildWait = value; } }

    /// <summary>
    /// Hands out the live list rather than a copy. A caller that adds to it directly skips the
    /// re-sort that SortMemberList performs.
    /// </summary>
    public List<GUILDMEMBER_INFO>   OnLineMembList  { get { return m_OnlineMemberList; } }
    public List<GUILDMEMBER_INFO>   OffLineMembList { get { return m_OfflineMemberList; } }
    public List<GUILDSKILL_INFO>    GuildSkillList  { get { return m_GuildSkillList; } }

    #region MemberVariable
    private ulong                     m_iGuildId;
    private string                  m_GuildName;
    private ushort                  m_Position;
    private MYGUILDINFO?            m_GuildInfo = null;
    private GUILD_RECRUITINFO?      m_GuildRecruitinfo = null;
    private ANS_GUILDCONTRIBSTATE   m_ContribInfo;

    private List<GUILDMEMBER_INFO>  m_OnlineMemberList = new List<GUILDMEMBER_INFO>();
    private List<GUILDMEMBER_INFO>  m_OfflineMemberList = new List<GUILDMEMBER_INFO>();
    private List<GUILDSKILL_INFO>   m_GuildSkillList = new List<GUILDSKILL_INFO>();

    /// <summary>
    /// Kept equal to "m_iGuildId is nonzero" by SetGuildId and Clear.
    /// </summary>
    bool    m_bIsGuild;
    bool    m_NewGuildWait;

    /// <summary>
    /// Time.time of the last offline-time refresh. 0 means there is no baseline yet, so the next
    /// UpdateOfflineTime only records the time.
    /// </summary>
    float   m_OfflineUpdateTime;
    /// <summary>
    /// Time.time when skill cooldowns were last advanced; AddGuildSkill and
    /// UpdateGuildSkillCoolTime set it.
    /// </summary>
    float   m_UpdateSkillCoolTime;

    /// <summary>
    /// Fixed cap on equipped guild skills, used by SynGuildSKill and GetGuildSKillSlotCount. The
    /// per-level limit from the data table is checked separately in IsSkillCanEuip.
    /// </summary>
    const int m_iMaxGuildSkillCount = 3;
    #endregion
    #region PublicMethod
    public void Init()
    {
        Clear();
    }

    /// <summary>
    /// Returns to the no-guild state. The lists are emptied in place rather than replaced, so
    /// references already taken from the list properties see the empty lists.
    /// </summary>
    public void Clear()
    {
        m_iGuildId = 0;
        m_GuildName = string.Empty;
        m_GuildInfo = null;
        m_ContribInfo.ContribState = 0;
        m_ContribInfo.LeftResetTime = 0;
        m_bIsGuild = false;
        m_NewGuildWait = false;
        m_OfflineUpdateTime = 0f;
        m_UpdateSkillCoolTime = 0f;

        m_OfflineMemberList.Clear();
        m_OnlineMemberList.Clear();
        m_GuildSkillList.Clear();
    }

    public void ClearMemberLIst()
    {
        m_OfflineMemberList.Clear();
        m_OnlineMemberList.Clear();
    }

    /// <summary>
    /// An id of 0 means no guild, so IsGuild follows the id.
    /// </summary>
    public void SetGuildId(ulong Id)
    {
        m_iGuildId = Id;

        if (m_iGuildId == 0)
            m_bIsGuild = false;
        else
            m_bIsGuild = true;
    }

    public void SetGuildName(string GuildName)
    {
        m_GuildName = GuildName;
    }

    /// <summary>
    /// Works out the level reached when Exp is spent through the guild level table from Lev upward,
    /// without changing any state. For example, with Lev 5, level 5 needing 100, level 6 needing
    /// 200 and no row for level 7, Exp 350 spends 100 to reach level 6. It then spends 200 more,
    /// finds no row for level 7, steps back and returns 6. Exp 0, or no table row for Lev, returns
    /// Lev unchanged.
    /// </summary>
    public ushort CalcGuildLev(ushort Lev, uint Exp)
    {
        ushort levelgap = 0;
        if (Exp > 0)
        {
            SGuildLev? guildlevdata = IGlobal.DataMgr.GetGuildLev((ushort)(Lev + levelgap));
            if (guildlevdata.HasValue == true)
            {
                // Each pass pays for the current level and moves one level up, as long as the
                // remaining Exp covers its requirement.
                while (Exp >= guildlevdata.Value.Exp)
                {
                    Exp -= guildlevdata.Value.Exp;
                    levelgap++;
                    SGuildLev? nextlevdata = IGlobal.DataMgr.GetGuildLev((ushort)(Lev + levelgap));
                    // The top of the table was passed, so the last step is undone. Exp is clamped
                    // to that level's requirement; this matters in AddExp, which stores it, but
                    // not here.
                    if (nextlevdata.HasValue == false)
                    {
                        levelgap--;
                        Exp = guildlevdata.Value.Exp;
                        break;
                    }
                    guildlevdata = nextlevdata;
                }
            }
        }

        return (ushort)(Lev + levelgap);
    }

    /// <summary>
    /// Copies the struct out of the nullable, changes it and writes it back. When no guild info is
    /// set, the call does nothing.
    /// </summary>
    public void SetRanking(uint Ranking)
    {
        if (m_GuildInfo != null)
        {
            MYGUILDINFO Data = m_GuildInfo.Value;
            Data.Ranking = Ranking;
            m_GuildInfo = Data;
        }
    }

    /// <summary>
    /// Also refreshes the cached name so that GuildName matches the info.
    /// </summary>
    public void SetGuildInfo(MYGUILDINFO InfoData)
    {
        m_GuildInfo = InfoData;
        m_GuildName = InfoData.szGuildName;

    }

    /// <summary>
    /// Replaces the whole skill list with the given skills. Entries whose id has no skill
    /// definition are dropped, and a null array leaves the list as it was. The cooldown baseline is
    /// stamped afterwards, so elapsed time starts counting from this load.
    /// </summary>
    public void AddGuildSkill(GUILDSKILL_INFO[] GuildSkillInfo)
    {
        if (GuildSkillInfo == null)
            return;

        if (m_GuildSkillList == null)
            m_GuildSkillList = new List<GUILDSKILL_INFO>();

        m_GuildSkillList.Clear();

        for (int i = 0; i < GuildSkillInfo.Length; i++)
        {
            if (IGlobal.DataMgr.GetSkillDef(GuildSkillInfo[i].SkillId) == null)
                continue;

            m_GuildSkillList.Add(GuildSkillInfo[i]);
        }

        m_UpdateSkillCoolTime = UnityEngine.Time.time;
    }

    /// <summary>
    /// Applies one skill change. If iCurSkillId is nonzero and equipped, that slot is overwritten
    /// in place; otherwise the skill is appended while fewer than three are equipped. A skill id of
    /// 0 is ignored.
    /// </summary>
    public void SynGuildSKill(GUILDSKILL_INFO GuildSkillInfo, ushort iCurSkillId)
    {
        if (GuildSkillInfo.SkillId == 0)
        {
            return;
        }

        bool bFind = true;

        // Existing entries take on their elapsed time first, so the baseline reset inside does not
        // lose time for skills that stay.
        UpdateGuildSkillCoolTime();

        if (iCurSkillId != 0)
        {
            for (int i = 0; i < m_GuildSkillList.Count; i++)
            {
                if (m_GuildSkillList[i].SkillId == iCurSkillId)
                {
                    m_GuildSkillList[i] = GuildSkillInfo;
                    bFind = false;
                    break;
                }
            }
        }

        // Also reached when iCurSkillId was given but not found. When the list is already full,
        // the incoming skill is not stored.
        if (bFind && m_GuildSkillList.Count < m_iMaxGuildSkillCount)
        {
            m_GuildSkillList.Add(GuildSkillInfo);
        }
        // 추가되는 스킬은 기존의 스킬보다 무조건 상위 레벨의 스킬이기 때문에 같은레벨의 스킬에 대한 처리는 하지 않는다.
    }

    /// <summary>
    /// Returns the number of filled slots capped at three, or -1 when the list reference is null.
    /// </summary>
    public int GetGuildSKillSlotCount()
    {
        if (m_GuildSkillList == null)
            return -1;

        if (m_GuildSkillList.Count < m_iMaxGuildSkillCount)
            return m_GuildSkillList.Count;

        return m_iMaxGuildSkillCount;
    }

    public bool IsEquipSkill(ushort iSkillId)
    {
        for (int i = 0; i < m_GuildSkillList.Count; i++)
        {
            if (m_GuildSkillList[i].SkillId == iSkillId)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the guild level's SkillNum allows more skills than are equipped. Otherwise
    /// it returns true only if some equipped skill with a definition has finished its cooldown.
    /// </summary>
    public bool IsSkillCanEuip()
    {
        // GuildInfo must be set here, because reading Value of an empty nullable throws
        // InvalidOperationException.
        SGuildLev? data = IGlobal.DataMgr.GetGuildLev(Global.GuildMgr.GuildInfo.Value.Lev);
        if (data == null)
            return false;

        if (m_GuildSkillList.Count < data.Value.SkillNum)
            return true;

        for (int i = 0; i < m_GuildSkillList.Count; i++)
        {
            if (IGlobal.DataMgr.GetSkillDef(Global.GuildMgr.GuildSkillList[i].SkillId) != null)
            {
                SSkillDEF? skilldata = IGlobal.DataMgr.GetSkillDef(Global.GuildMgr.GuildSkillList[i].SkillId);
                // The stored CoolTime counts seconds elapsed (see UpdateGuildSkillCoolTime), while
                // the definition holds milliseconds. For example, a 30000 ms skill with CoolTime
                // 31 gives 31 - 30 = 1, which is 0 or more, so its cooldown is over.
                float CoolTime = Global.GuildMgr.GuildSkillList[i].CoolTime - skilldata.Value.CoolTime / 1000.0f;
                if (CoolTime >= 0)
                    return true;
            }
        }

        return false;
    }

    // Recrute Info
    public void SetGuildRecruitInfo(GUILD_RECRUITINFO Info)
    {
        m_GuildRecruitinfo = Info;
    }

    public void SetContribInfo(ANS_GUILDCONTRIBSTATE Info)
    {
        m_ContribInfo = Info;
    }

    /// <summary>
    /// Treats Type as a bit flag and ORs it into ContribState. Earlier flags stay set until
    /// SetContribInfo or Clear replaces the state.
    /// </summary>
    public void SetContirbInfo(ushort Type)
    {
        m_ContribInfo.ContribState |= Type;
    }

    public void SetPosition(ushort iPosition)
    {
        m_Position = iPosition;
    }

    public void SetNotice(string szNotice)
    {
        if (m_GuildInfo != null)
        {
            MYGUILDINFO Data = m_GuildInfo.Value;
            Data.szNotice = szNotice;
            m_GuildInfo = Data;
        }
    }
    #endregion

    #region MemberMethod
    /// <summary>
    /// Checks the player's own stored position, not the member lists.
    /// </summary>
    public bool IsGuildMater()
    {
        if (m_Position == (ushort)GUILD_POSITION.GUILD_POSITION_MASTER)
            return true;

        return false;
    }

    /// <summary>
    /// Name match with ordinal string equality, searching the online list before the offline list.
    /// </summary>
    public bool IsGuildMember(string szName)
    {
        for (int i = 0; i < m_OnlineMemberList.Count; i++)
        {
            if(szName == m_OnlineMemberList[i].szName)
                return true;
        }

        for (int i = 0; i < m_OfflineMemberList.Count; i++ )
        {
            if (szName == m_OfflineMemberList[i].szName)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Looks up by character index, online list first. Returns a copy of the record, or null when
    /// the character is in neither list.
    /// </summary>
    public GUILDMEMBER_INFO? GetGuildMemberInfo(ulong CharIdx)
    {
        for (int i = 0; i < m_OnlineMemberList.Count; i++)
        {
            if (CharIdx == m_OnlineMemberList[i].Idx)
                return m_OnlineMemberList[i];
        }

        for (int i = 0; i < m_OfflineMemberList.Count; i++)
        {
            if (CharIdx == m_OfflineMemberList[i].Idx)
                return m_OfflineMemberList[i];
        }

        return null;
    }

    /// <summary>
    /// Same search order as GetGuildMemberInfo; null means the character was not found.
    /// </summary>
    public string GetGuildMemberName(ulong CharIdx)
    {
        for (int i = 0; i < m_OnlineMemberList.Count; i++)
        {
            if (CharIdx == m_OnlineMemberList[i].Idx)
                return m_OnlineMemberList[i].szName; 
        }

        for (int i = 0; i < m_OfflineMemberList.Count; i++)
        {
            if (CharIdx == m_OfflineMemberList[i].Idx)
                return m_OfflineMemberList[i].szName; 
        }

        return null;
    }

    /// <summary>
    /// Counts members holding exactly this position across both lists.
    /// </summary>
    public ushort GetGuildMemberPositionCount(ushort Position)
    {
        ushort iCount = 0;
        for(int i = 0; i < m_OnlineMemberList.Count; i++)
        {
            if (Position == m_OnlineMemberList[i].Position)
                iCount++;
        }

        for (int i = 0; i < m_OfflineMemberList.Count; i++)
        {
            if (Position == m_OfflineMemberList[i].Position)
                iCount++;
        }

        return iCount;
    }

    public bool IsGuildMember_Online(string szName)
    {
        for (int i = 0; i < m_OnlineMemberList.Count; i++)
        {
            if( szName == m_OnlineMemberList[i].szName)
                return true;
        }

        return false;
    }

    public bool IsGuildMember_OffLine(string szName)
    {
        for (int i = 0; i < m_OfflineMemberList.Count; i++ )
        {
            if (szName == m_OfflineMemberList[i].szName)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Sorts both lists and then ages offline times, so every caller that re-sorts also advances
    /// LastConnect.
    /// </summary>
    private void SortMemberList()
    {
        m_OnlineMemberList.Sort(CompareGuildMember);
        m_OfflineMemberList.Sort(CompareGuildMember);

        UpdateOfflineTime();
    }

    /// <summary>
    /// Orders members by ascending Position, and within the same position by descending Lev; rhs is
    /// the first argument. For example, (Position 1, Lev 30) comes before (1, 20), which comes
    /// before (2, 50). List.Sort is not stable, so equal entries may swap places.
    /// </summary>
    private int CompareGuildMember(GUILDMEMBER_INFO rhs, GUILDMEMBER_INFO lhs)
    {
        if (rhs.Position < lhs.Position)
            return -1;
        else if (rhs.Position > lhs.Position)
            return 1;
        else
        {
            if (rhs.Lev > lhs.Lev)
                return -1;
            else if (rhs.Lev < lhs.Lev)
                return 1;
        }

        return 0;
    }

    /// <summary>
    /// A LastConnect of 0 marks a member as online; any other value means offline. Sorting waits
    /// until the combined count equals MemberNum, so a roster sent one member at a time is sorted
    /// once at the end. If the count never equals MemberNum, the lists stay unsorted.
    /// </summary>
    public void AddGUildMember(GUILDMEMBER_INFO MemberData, ushort MemberNum)
    {
        if (MemberData.LastConnect == 0)
            m_OnlineMemberList.Add(MemberData);
        else
            m_OfflineMemberList.Add(MemberData);

        if (m_OnlineMemberList.Count + m_OfflineMemberList.Count == MemberNum)
            SortMemberList();
    }

    /// <summary>
    /// Single-member add that re-sorts at once.
    /// </summary>
    public void AddGUildMember(GUILDMEMBER_INFO MemberData)
    {
        if (MemberData.LastConnect == 0)
            m_OnlineMemberList.Add(MemberData);
        else
            m_OfflineMemberList.Add(MemberData);

        SortMemberList();
    }

    /// <summary>
    /// Removes the first entry with this index from each list. A character found in neither list is
    /// ignored.
    /// </summary>
    public void RemoveGuildMember(ulong CharacterIdx)
    {        
        for (int i = 0; i < m_OnlineMemberList.Count; i++)
        {
            if(CharacterIdx == m_OnlineMemberList[i].Idx)
            {
                m_OnlineMemberList.Remove(m_OnlineMemberList[i]);
                break;
            }
        }

        for (int i = 0; i < m_OfflineMemberList.Count; i++)
        {
            if (CharacterIdx == m_OfflineMemberList[i].Idx)
            {
                m_OfflineMemberList.Remove(m_OfflineMemberList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Takes the member out of whichever list holds it, searching offline first. It rebuilds the
    /// record and puts it into the online list when bLogIn is 1, and into the offline list
    /// otherwise.
    /// </summary>
    public void ChangeMemberState(ulong CharacterIdx, ushort Lev, uint GearScore, byte bLogIn)
    {
        GUILDMEMBER_INFO Memberinfo;
        Memberinfo = new GUILDMEMBER_INFO();
        bool bFind = false;
        
        for (int i = 0; i < m_OfflineMemberList.Count; i++)
        {
            if (m_OfflineMemberList[i].Idx == CharacterIdx)
            {
                Memberinfo.UserIdx = m_OfflineMemberList[i].UserIdx;
                Memberinfo.Position = m_OfflineMemberList[i].Position;
                Memberinfo.Idx = m_OfflineMemberList[i].Idx;
                Memberinfo.szName = m_OfflineMemberList[i].szName;
                Memberinfo.Class = m_OfflineMemberList[i].Class;

                // A Lev or GearScore of 0 means no update, so the stored value is kept.
                if (Lev > 0)
                    Memberinfo.Lev = Lev;
                else
                    Memberinfo.Lev = m_OfflineMemberList[i].Lev;

                Memberinfo.Contrib = m_OfflineMemberList[i].Contrib;

                if (GearScore > 0)
                    Memberinfo.GearScore = GearScore;
                else
                    Memberinfo.GearScore = m_OfflineMemberList[i].GearScore;

                Memberinfo.Gender = m_OfflineMemberList[i].Gender;
                Memberinfo.Race = m_OfflineMemberList[i].Race;

                bFind = true;
                m_OfflineMemberList.Remove(m_OfflineMemberList[i]);
                break;
            }
        }

        if (!bFind)
        {
            for (int i = 0; i < m_OnlineMemberList.Count; i++)
            {
                if (m_OnlineMemberList[i].Idx == CharacterIdx)
                {
                    Memberinfo.UserIdx = m_OnlineMemberList[i].UserIdx;
                    Memberinfo.UserIdx = m_OnlineMemberList[i].UserIdx;
                    Memberinfo.Position = m_OnlineMemberList[i].Position;
                    Memberinfo.Idx = m_OnlineMemberList[i].Idx;
                    Memberinfo.szName = m_OnlineMemberList[i].szName;
                    Memberinfo.Class = m_OnlineMemberList[i].Class;

                    if (Lev > 0)
                        Memberinfo.Lev = Lev;
                    else
                        Memberinfo.Lev = m_OnlineMemberList[i].Lev;

                    Memberinfo.Contrib = m_OnlineMemberList[i].Contrib;

                    if (GearScore > 0)
                        Memberinfo.GearScore = GearScore;
                    else
                        Memberinfo.GearScore = m_OnlineMemberList[i].GearScore;

                    Memberinfo.Gender = m_OnlineMemberList[i].Gender;
                    Memberinfo.Race = m_OnlineMemberList[i].Race;

                    bFind = true;
                    m_OnlineMemberList.Remove(m_OnlineMemberList[i]);
                    break;
                }
            }
        }

        // LastConnect acts both as the online marker and as the offline counter in seconds. 0 puts
        // the member online; 1 starts the count, which UpdateOfflineTime then advances.
        if (bFind)
        {
            if (bLogIn == 1)
            {
                Memberinfo.LastConnect = 0;
                m_OnlineMemberList.Add(Memberinfo);
            }
            else
            {
                Memberinfo.LastConnect = 1;
                m_OfflineMemberList.Add(Memberinfo);
            }
        }
     
        // Runs even when the character was not found, which still ages the offline times.
        SortMemberList();
    }

    /// <summary>
    /// Adds Contrib to the guild total when guild info is set. For a nonzero character index, it
    /// also adds Contrib to that member's Contrib by rebuilding the record and re-sorting.
    /// </summary>
    public void AddContribPoint(ulong CharacterIdx, int Contrib)
    {
        if(m_GuildInfo != null)
        {
            MYGUILDINFO Data = m_GuildInfo.Value;
            Data.ContribPoint += Contrib;
            m_GuildInfo = Data;
        }

        if(CharacterIdx > 0)
        {
            GUILDMEMBER_INFO Memberinfo;
            Memberinfo = new GUILDMEMBER_INFO();

            for (int i = 0; i < m_OnlineMemberList.Count; i++)
            {
                if (m_OnlineMemberList[i].Idx == CharacterIdx)
                {
                    Memberinfo.UserIdx = m_OnlineMemberList[i].UserIdx;
                    Memberinfo.Position = m_OnlineMemberList[i].Position;
                    Memberinfo.Idx = m_OnlineMemberList[i].Idx;
                    Memberinfo.szName = m_OnlineMemberList[i].szName;
                    Memberinfo.Class = m_OnlineMemberList[i].Class;
                    Memberinfo.Lev = m_OnlineMemberList[i].Lev;
                    Memberinfo.Contrib = m_OnlineMemberList[i].Contrib + Contrib;
                    Memberinfo.GearScore = m_OnlineMemberList[i].GearScore;
                    Memberinfo.Gender = m_OnlineMemberList[i].Gender;
                    Memberinfo.Race = m_OnlineMemberList[i].Race;

                    m_OnlineMemberList.Remove(m_OnlineMemberList[i]);
                    m_OnlineMemberList.Add(Memberinfo);
                    SortMemberList();
                    return;
                }
            }

            for (int i = 0; i < m_OfflineMemberList.Count; i++)
            {
                if (m_OfflineMemberList[i].Idx == CharacterIdx)
                {
                    Memberinfo.UserIdx = m_OfflineMemberList[i].UserIdx;
                    Memberinfo.Position = m_OfflineMemberList[i].Position;
                    Memberinfo.Idx = m_OfflineMemberList[i].Idx;
                    Memberinfo.szName = m_OfflineMemberList[i].szName;
                    Memberinfo.Class = m_OfflineMemberList[i].Class;
                    Memberinfo.Lev = m_OfflineMemberList[i].Lev;
                    Memberinfo.Contrib = m_OfflineMemberList[i].Contrib + Contrib;
                    Memberinfo.GearScore = m_OfflineMemberList[i].GearScore;
                    Memberinfo.Gender = m_OfflineMemberList[i].Gender;
                    Memberinfo.Race = m_OfflineMemberList[i].Race;

                    m_OfflineMemberList.Remove(m_OfflineMemberList[i]);
                    m_OnlineMemberList.Add(Memberinfo);
                    SortMemberList();
                    return;
                }
            }
        }
 
    }
    
    /// <summary>
    /// Rebuilds the member with the new position and re-sorts, since position is the main sort key.
    /// The online copy leaves LastConnect at its default 0, which keeps it online; the offline copy
    /// carries LastConnect over.
    /// </summary>
    public void ChangeGuildMemberPosition(ulong iCharacterIdx, ushort iPosition)
    {
        GUILDMEMBER_INFO Memberinfo;
        Memberinfo = new GUILDMEMBER_INFO();

        for (int i = 0; i < m_OnlineMemberList.Count; i++)
        {
            if (m_OnlineMemberList[i].Idx == iCharacterIdx)
            {
                Memberinfo.UserIdx = m_OnlineMemberList[i].UserIdx;
                Memberinfo.Position = iPosition;
                Memberinfo.Idx = m_OnlineMemberList[i].Idx;
                Memberinfo.szName = m_OnlineMemberList[i].szName;
                Memberinfo.Class = m_OnlineMemberList[i].Class;
                Memberinfo.Lev = m_OnlineMemberList[i].Lev;
                Memberinfo.Contrib = m_OnlineMemberList[i].Contrib;
                Memberinfo.GearScore = m_OnlineMemberList[i].GearScore;
                Memberinfo.Gender = m_OnlineMemberList[i].Gender;
                Memberinfo.Race = m_OnlineMemberList[i].Race;

                m_OnlineMemberList.Remove(m_OnlineMemberList[i]);
                m_OnlineMemberList.Add(Memberinfo);
                SortMemberList();
                return;
            }
        }

        for (int i = 0; i < m_OfflineMemberList.Count; i++)
        {
            if (m_OfflineMemberList[i].Idx == iCharacterIdx)
            {
                Memberinfo.UserIdx = m_OfflineMemberList[i].UserIdx;
                Memberinfo.Position = iPosition;
                Memberinfo.Idx = m_OfflineMemberList[i].Idx;
                Memberinfo.szName = m_OfflineMemberList[i].szName;
                Memberinfo.Class = m_OfflineMemberList[i].Class;
                Memberinfo.Lev = m_OfflineMemberList[i].Lev;
                Memberinfo.Contrib = m_OfflineMemberList[i].Contrib;
                Memberinfo.GearScore = m_OfflineMemberList[i].GearScore;
                Memberinfo.Gender = m_OfflineMemberList[i].Gender;
                Memberinfo.Race = m_OfflineMemberList[i].Race;
                Memberinfo.LastConnect = m_OfflineMemberList[i].LastConnect;

                m_OfflineMemberList.Remove(m_OfflineMemberList[i]);
                m_OfflineMemberList.Add(Memberinfo);
                SortMemberList();
                return;
            }
        }

    }

    /// <summary>
    /// Same rebuild for a name and race change. There is no re-sort, because CompareGuildMember
    /// looks only at position and level.
    /// </summary>
    public void ChangeGuildMember(ulong iCharacterIdx, string Name, ushort Race)
    {
        GUILDMEMBER_INFO Memberinfo;
        Memberinfo = new GUILDMEMBER_INFO();

        for (int i = 0; i < m_OnlineMemberList.Count; i++)
        {
            if (m_OnlineMemberList[i].Idx == iCharacterIdx)
            {
                Memberinfo.UserIdx = m_OnlineMemberList[i].UserIdx;
                Memberinfo.Position = m_OnlineMemberList[i].Position;
                Memberinfo.Idx = m_OnlineMemberList[i].Idx;
                Memberinfo.szName = Name;
                Memberinfo.Class = m_OnlineMemberList[i].Class;
                Memberinfo.Lev = m_OnlineMemberList[i].Lev;
                Memberinfo.Contrib = m_OnlineMemberList[i].Contrib;
                Memberinfo.GearScore = m_OnlineMemberList[i].GearScore;
                Memberinfo.Gender = m_OnlineMemberList[i].Gender;
                Memberinfo.Race = Race;

                m_OnlineMemberList.Remove(m_OnlineMemberList[i]);
                m_OnlineMemberList.Add(Memberinfo);

                return;
            }
        }

        for (int i = 0; i < m_OfflineMemberList.Count; i++)
        {
            if (m_OfflineMemberList[i].Idx == iCharacterIdx)
            {
                Memberinfo.UserIdx = m_OfflineMemberList[i].UserIdx;
                Memberinfo.Position = m_OfflineMemberList[i].Position;
                Memberinfo.Idx = m_OfflineMemberList[i].Idx;
                Memberinfo.szName = Name;
                Memberinfo.Class = m_OfflineMemberList[i].Class;
                Memberinfo.Lev = m_OfflineMemberList[i].Lev;
                Memberinfo.Contrib = m_OfflineMemberList[i].Contrib;
                Memberinfo.GearScore = m_OfflineMemberList[i].GearScore;
                Memberinfo.Gender = m_OfflineMemberList[i].Gender;
                Memberinfo.Race = Race;
                Memberinfo.LastConnect = m_OfflineMemberList[i].LastConnect;

                m_OfflineMemberList.Remove(m_OfflineMemberList[i]);
                m_OfflineMemberList.Add(Memberinfo);

                return;
            }
        }
    }

    /// <summary>
    /// Updates the player's own position when either id belongs to the hero. The two members' list
    /// entries are changed only when both are found.
    /// </summary>
    public void ChangeGuildMaster(ulong iOldGuildMatserId, ulong iNewGuildMatserId)
    {
        GUILDMEMBER_INFO? OldMatesInfo = GetGuildMemberInfo(iOldGuildMatserId);
        GUILDMEMBER_INFO? NewMatesInfo = GetGuildMemberInfo(iNewGuildMatserId);

        if (iOldGuildMatserId == Global.HERO.ObjectIdentity.m_Idx)
            m_Position = (ushort)GUILD_POSITION.GUILD_POSITION_MEMBER;

        if (iNewGuildMatserId == Global.HERO.ObjectIdentity.m_Idx)
            m_Position = (ushort)GUILD_POSITION.GUILD_POSITION_MASTER;

        if (OldMatesInfo != null && NewMatesInfo != null)
        {
            ChangeGuildMemberPosition(iOldGuildMatserId, (ushort)GUILD_POSITION.GUILD_POSITION_MEMBER);
            ChangeGuildMemberPosition(iNewGuildMatserId, (ushort)GUILD_POSITION.GUILD_POSITION_MASTER);
        }
    }

    /// <summary>
    /// Adds experience to the stored guild info with the same level-up walk as CalcGuildLev, then
    /// stores the new level and leftover Exp. GuildInfo must be set, and if the current level has
    /// no table row, nothing changes.
    /// </summary>
    public void AddExp(int AddExp)
    {
        ushort levelgap = 0;
        uint Exp = m_GuildInfo.Value.Exp;

        SGuildLev? guildlevdata = IGlobal.DataMgr.GetGuildLev((ushort)(m_GuildInfo.Value.Lev + levelgap));
        if (guildlevdata.HasValue == true)
        {
            // The addition happens only after the level row is confirmed, so a missing row leaves
            // Exp untouched too.
            Exp += (uint)AddExp;
            while (Exp >= guildlevdata.Value.Exp)
            {
                Exp -= guildlevdata.Value.Exp;
                levelgap++;
                SGuildLev? nextlevdata = IGlobal.DataMgr.GetGuildLev((ushort)(m_GuildInfo.Value.Lev + levelgap));
                if (nextlevdata.HasValue == false)
                {
                    levelgap--;
                    Exp = guildlevdata.Value.Exp;
                    break;
                }
                guildlevdata = nextlevdata;
            }

            // The new struct is filled field by field; any MYGUILDINFO field not copied here comes
            // out at its default value.
            MYGUILDINFO Data = new MYGUILDINFO();

            Data.Ranking = m_GuildInfo.Value.Ranking;
            Data.Idx = m_GuildInfo.Value.Idx;
            Data.szGuildName = m_GuildInfo.Value.szGuildName;
            Data.Lev = (ushort)(m_GuildInfo.Value.Lev + levelgap);
            Data.Exp = Exp;
            Data.ContribPoint = m_GuildInfo.Value.ContribPoint;
            Data.szNotice = m_GuildInfo.Value.szNotice;
            Data.IndunId = m_GuildInfo.Value.IndunId;
            Data.MemberCnt = m_GuildInfo.Value.MemberCnt;

            m_GuildInfo = Data;
        }
    }

    /// <summary>
    /// 길드 멤버가 있는 지 여부
    /// </summary>
    public bool IsMember()
    {
        return (m_OnlineMemberList.Count + m_OfflineMemberList.Count > 0) ? true : false;
    }

    /// <summary>
    /// 오프라인 타임 최신화
    /// </summary>
    public void UpdateOfflineTime()
    {
        if (m_OfflineMemberList.Count == 0)
        {
            m_OfflineUpdateTime = 0.0f;
            return;
        }

        // With no baseline yet, elapsed time is 0, so this call only starts the clock.
        if (m_OfflineUpdateTime == 0.0f)
            m_OfflineUpdateTime = UnityEngine.Time.time;

        for (int i = 0; i < m_OfflineMemberList.Count; i++)
        {
            GUILDMEMBER_INFO Mem = m_OfflineMemberList[i];
            Mem.LastConnect = m_OfflineMemberList[i].LastConnect + (uint)(UnityEngine.Time.time - m_OfflineUpdateTime);
            m_OfflineMemberList[i] = Mem;
        }

        m_OfflineUpdateTime = UnityEngine.Time.time;
    }

    /// <summary>
    /// 길드 스킬 쿨타임 최신화. 백그라운드 체크때문에 필요.
    /// </summary>
    public void UpdateGuildSkillCoolTime()
    {
        for (int i = 0; i < m_GuildSkillList.Count; i++)
        {
            GUILDSKILL_INFO skilldata = m_GuildSkillList[i];
            skilldata.CoolTime = skilldata.CoolTime + (int)(UnityEngine.Time.time - m_UpdateSkillCoolTime);
            m_GuildSkillList[i] = skilldata;
        }

        m_UpdateSkillCoolTime = UnityEngine.Time.time;
    }
    #endregion
}
