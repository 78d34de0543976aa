/*
 * Tracks, for each content-limit type stored as a byte key, whether that game content is locked or
 * open and whether its opening is still unacknowledged (NEW), and keeps a separate map of badge
 * flags for each notice type. Init builds the lock map from the content-limit definitions and sets
 * m_LimitInit. The next CheckContentsLimit call opens contents whose level and quest conditions
 * the hero now meets, marks them OLD without notices because m_LimitInit is set, and then clears
 * the flag, so later notifying calls can mark openings NEW and post alarms. The query methods read
 * the map and treat a type with no entry as open. CheckNoticContents recomputes the badge flags
 * from other managers and refreshes the menu windows.
 */
using System.Collections.Generic;

public class CContentsManager
{

    /// <summary>
    /// Per-type entry: LimitType holds the lock sub-type, where ECONTENTS_LIMIT_SUB_OPEN means
    /// usable, and State tracks whether the opening has been shown. Being a struct, an entry is
    /// copied out of the dictionary, changed, and written back each time.
    /// </summary>
    struct SContentsLimitInfo
    {
        /// <summary>
        /// NONE means not yet opened by a check. OLD means opened and already known to the player.
        /// NEW means opened by a notifying check and not yet acknowledged through SetNew.
        /// </summary>
        public enum EState
        {
            NONE = 0,
            OLD,
            NEW,
        }
        public EState State;
        public ECONTENTS_LIMIT_SUB_TYPE LimitType;
    }

    /// <summary>
    /// Exclusive upper bound on the content type value for which SystemNoticePopupAlarm shows a
    /// popup.
    /// </summary>
    const int SYSTEM_NOTICE_CONTENTS_MAX = 21;

    /// <summary>
    /// Set by Init and cleared at the end of CheckContentsLimit, so only the first check after Init
    /// treats what it opens as already known.
    /// </summary>
    bool m_LimitInit;
    /// <summary>
    /// Keyed by the ECONTENTS_LIMIT_TYPE value cast to byte.
    /// </summary>
    Dictionary<byte, SContentsLimitInfo> m_ContentsLimit = new Dictionary<byte,SContentsLimitInfo>();
    /// <summary>
    /// Badge flag per notice type. GetNoticContents() with no argument reports whether any flag is
    /// true.
    /// </summary>
    Dictionary<ECONTENTS_NOTICE_TYPE, bool> m_ContentsNotice = new Dictionary<ECONTENTS_NOTICE_TYPE, bool>();

    public CContentsManager()
    {

    }

    public void Init()
    {
        // Only the notice flags are reset here. Existing lock entries are kept, so their State
        // survives a repeated Init and only their LimitType is re-read.
        m_ContentsNotice.Clear();

        // Visits every type from ECONTENTS_ACHIEVE up to but not including ECONTENTS_MAX, so after
        // Init each type in that range has an entry.
        for (byte i = (byte)ECONTENTS_LIMIT_TYPE.ECONTENTS_ACHIEVE; i < (byte)ECONTENTS_LIMIT_TYPE.ECONTENTS_MAX; ++i)
        {
            if (m_ContentsLimit.ContainsKey(i))
            {
                SContentsLimitInfo limitInfo = m_ContentsLimit[i];

                // Defaults to open when no definition exists for this type. Otherwise the
                // definition's SubType decides, and CheckContentsLimit may later switch it to
                // open.
                limitInfo.LimitType = ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN;
                SContentsLimitDef? info = IGlobal.DataMgr.GetContentsLimitDef(i);
                if (info.HasValue)
                {
                    limitInfo.LimitType = (ECONTENTS_LIMIT_SUB_TYPE)info.Value.SubType;
                }

                m_ContentsLimit[i] = limitInfo;
            }
            else
            {
                // A fresh entry starts at NONE, so its first opening can still be announced.
                SContentsLimitInfo limitInfo;
                limitInfo.State = SContentsLimitInfo.EState.NONE;
                limitInfo.LimitType = ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN;
                SContentsLimitDef? info = IGlobal.DataMgr.GetContentsLimitDef(i);
                if (info.HasValue)
                {
                    limitInfo.LimitType = (ECONTENTS_LIMIT_SUB_TYPE)info.Value.SubType;
                }

                m_ContentsLimit.Add(i, limitInfo);
            }
        }

        // Makes the next CheckContentsLimit record its openings as OLD and skip the on-screen
        // notices.
        m_LimitInit = true;
    }
    public void Clear()
    {
        // Only the lock map is emptied; the notice flags stay. Until Init runs again,
        // IsActiveContents and GetContentsLimtType report every type as open.
        m_ContentsLimit.Clear();
    }

    /// <summary>
    /// Re-evaluates every locked entry against its definition, opens those whose conditions pass,
    /// sets their State, and posts notices when bNotic allows. It then clears m_LimitInit and
    /// refreshes the windows that show lock state.
    /// </summary>
    public void CheckContentsLimit(bool bNotic)
    {
        // Without a hero, level and quest cannot be checked. The method returns before m_LimitInit
        // is cleared and before UpdateUI runs.
        if (Global.HERO == null)
        {
            return;
        }

        for (byte i = (byte)ECONTENTS_LIMIT_TYPE.ECONTENTS_ACHIEVE; i < (byte)ECONTENTS_LIMIT_TYPE.ECONTENTS_MAX; ++i)
        {
            if (!m_ContentsLimit.ContainsKey(i))
            {
                continue;
            }

            // Entries that are already open are skipped; this method never locks an entry again.
            if (ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN == m_ContentsLimit[i].LimitType)
            {
                continue;
            }

            SContentsLimitDef? info = IGlobal.DataMgr.GetContentsLimitDef(i);
            if (info != null)
            {
                // Starts as open and is cleared by a failed condition. A level requirement of 0
                // means none. For example, Level 20 with hero level 19 fails, while hero level 20
                // passes.
                bool bOpen = true;
                if (info.Value.Level != 0)
                {
                    if (info.Value.Level > Global.HERO.ObjectInfo.m_Lev)
                    {
                        bOpen = false;
                    }
                }

                // With a quest requirement, an inactive quest closes the content. A completed
                // quest then sets bOpen back to true, overriding the level result as well.
                if (info.Value.QuestID != 0)
                {
                    if (false == Global.QuestMgr.IsActiveQuest(info.Value.QuestID))
                    {
                        bOpen = false;
                    }

                    if (true == Global.QuestMgr.IsCompleteQuest(info.Value.QuestID))
                    {
                        bOpen = true;
                    }
                }

                if (bOpen)
                {
                    SContentsLimitInfo Limit = m_ContentsLimit[i];
                    Limit.LimitType = ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN;

                    // Notices are posted only when the caller asks for them, the entry was never
                    // opened before, and this is not the first check after Init. Opening at load
                    // time is therefore silent.
                    if (bNotic && Limit.State == SContentsLimitInfo.EState.NONE && !m_LimitInit)
                    {
                        // A TextID of 0 means no text notice and no alarm.
                        if (info.Value.TextID != 0)
                        {
                            Global.NoticeMgr.AddNotic(info.Value.AtlasId, IGlobal.DataMgr.GetInterFaceText(info.Value.TextID));

                            // The definition's Type picks the alarm category and subtype. The
                            // listed contents get their own flag subtype (guild uses the guild
                            // category), and every other type gets the generic flag subtype.
                            switch((ECONTENTS_LIMIT_TYPE)info.Value.Type)
                            {
                                case ECONTENTS_LIMIT_TYPE.ECONTENTS_TERRITORY:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ETYPE_FLAG_UI, ENoticeAlarmSubType.ESUBTYPE_FLAG_TERRITORY, IGlobal.DataMgr.GetInterFaceText(info.Value.TextID));
                                    break;
                                case ECONTENTS_LIMIT_TYPE.ECONTENTS_PVP_ONE:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ETYPE_FLAG_UI, ENoticeAlarmSubType.ESUBTYPE_FLAG_PVP, IGlobal.DataMgr.GetInterFaceText(info.Value.TextID));
                                    break;
                                case ECONTENTS_LIMIT_TYPE.ECONTENTS_FRIENEDSHIP_CHALLNEGE:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ETYPE_FLAG_UI, ENoticeAlarmSubType.ESUBTYPE_FLAG_LOVECHALLENGE, IGlobal.DataMgr.GetInterFaceText(info.Value.TextID));
                                    break;
                                case ECONTENTS_LIMIT_TYPE.ECONTENTS_GUILD:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ETYPE_GUILD, ENoticeAlarmSubType.ESUBTYPE_GUILD_NORMAL, IGlobal.DataMgr.GetInterFaceText(info.Value.TextID));
                                    break;
                                case ECONTENTS_LIMIT_TYPE.ECONTENTS_BUTLER:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ETYPE_FLAG_UI, ENoticeAlarmSubType.ESUBTYPE_FLAG_BUTLER, IGlobal.DataMgr.GetInterFaceText(info.Value.TextID));
                                    break;
                                case ECONTENTS_LIMIT_TYPE.ECONTENTS_BESET_WAR:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ETYPE_FLAG_UI, ENoticeAlarmSubType.ESUBTYPE_FLAG_BESETWAR, IGlobal.DataMgr.GetInterFaceText(info.Value.TextID));
                                    break;
                                default:
                                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ETYPE_FLAG_UI, ENoticeAlarmSubType.ESUBTYPE_FLAG_NORMAL, IGlobal.DataMgr.GetInterFaceText(info.Value.TextID));
                                    break;
                            }
                        }

                        // The system popup is independent of TextID and has its own range check in
                        // SystemNoticePopupAlarm.
                        if (0 < info.Value.SystemNoticeTextID)
                        {
                            SystemNoticePopupAlarm(info.Value.SystemNoticeTextID, info.Value.AtlasId, (ECONTENTS_LIMIT_TYPE)info.Value.Type);
                        }
                    }

                    // State only moves from NONE. The first check after Init gives OLD, a
                    // notifying check gives NEW, and a silent check gives OLD. Entries that are
                    // already OLD or NEW keep their state.
                    if (m_LimitInit)
                    {
                        if (Limit.State == SContentsLimitInfo.EState.NONE)
                        {
                            Limit.State = SContentsLimitInfo.EState.OLD;
                        }
                    }
                    else if (bNotic)
                    {
                        if (Limit.State == SContentsLimitInfo.EState.NONE)
                        {
                            Limit.State = SContentsLimitInfo.EState.NEW;
                        }
                    }
                    // 로딩 없이 바로 오픈되는 경우 화면상 공지가 없으니 뉴 처리 X
                    else if (Limit.State == SContentsLimitInfo.EState.NONE)
                    {
                        Limit.State = SContentsLimitInfo.EState.OLD;
                    }

                    m_ContentsLimit[i] = Limit;
                }
            }
            else
            {
                SContentsLimitInfo Limit = m_ContentsLimit[i];
                Limit.LimitType = ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN;

                if (m_LimitInit)
                {
                    if (Limit.State == SContentsLimitInfo.EState.NONE)
                    {
                        Limit.State = SContentsLimitInfo.EState.OLD;
                    }
                }
                else
                {
                    if (bNotic)
                    {
                        if (Limit.State == SContentsLimitInfo.EState.NONE)
                        {
                            Limit.State = SContentsLimitInfo.EState.NEW;
                        }
                    }
                    // 로딩 없이 바로 오픈되는 경우 화면상 공지가 없으니 뉴 처리 X
                    else if (Limit.State == SContentsLimitInfo.EState.NONE)
                    {
                        Limit.State = SContentsLimitInfo.EState.OLD;
                    }

                    m_ContentsLimit[i] = Limit;
                }
            }
        }

        // From here on, checks can announce and mark openings as NEW.
        m_LimitInit = false;

        // The windows re-query this manager, so the map must be updated before this call.
        UpdateUI();
    }

    /// <summary>
    /// Shows the system notice popup only for content types in the range [ECONTENTS_ACHIEVE,
    /// SYSTEM_NOTICE_CONTENTS_MAX) and only with a nonzero text ID. iTextId is unsigned, so the `0
    /// &gt;=` test only rejects zero.
    /// </summary>
    void SystemNoticePopupAlarm(uint iTextId, uint iAtlasId, ECONTENTS_LIMIT_TYPE eContentsType)
    {
        if (SYSTEM_NOTICE_CONTENTS_MAX <= (int)eContentsType)
            return;

        if (ECONTENTS_LIMIT_TYPE.ECONTENTS_ACHIEVE > eContentsType)
            return;

        if (0 >= iTextId)
            return;                

        // The popup is given the content type cast to ushort, together with the name text and the
        // atlas ID.
        Global.NoticePopupMgr.AddSystemNoticePopup(IGlobal.DataMgr.GetNameText(iTextId), ESYSTEMNOTICE_UI_TYPE.GARDE_MARK, (ushort)eContentsType, iAtlasId, 0);
    }

    /// <summary>
    /// Asks the bottom and hero-state windows, when active, to re-read the lock state through this
    /// manager.
    /// </summary>
    public void UpdateUI()
    {
        CBottomWindow Win = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
        if (Win != null)
        {
            Win.CheckContentsLimit();
        }

        CHeroStateWindow HeroWin = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
        if (HeroWin != null)
        {
            HeroWin.CheckContentsLimit();
        }
    }
    /// <summary>
    /// Returns true when the type is open or has no entry. When bNotic is set and the content is
    /// locked, it shows an OK message box under NoticParent that explains the requirement. A level
    /// requirement takes precedence over a quest requirement.
    /// </summary>
    public bool IsActiveContents(ECONTENTS_LIMIT_TYPE Type
        , bool bNotic = false
        , CWindow NoticParent = null)
    {
        bool bActive = true;
        if (m_ContentsLimit.ContainsKey((byte)Type))
        {
            bActive = (ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN == m_ContentsLimit[(byte)Type].LimitType) ? true : false;
        }

        if (bNotic && !bActive)
        {
            SContentsLimitDef? info = IGlobal.DataMgr.GetContentsLimitDef((byte)Type);
            if (info != null)
            {
                if (info.Value.Level != 0)
                {
                    // The interface text is used as a format string, with the required level as
                    // argument {0}.
                    string txt = string.Format(IGlobal.DataMgr.GetInterFaceText(7100), info.Value.Level);
                    Global.WindowMgr.CreateMsgBox(txt, EMSG_BOX_STYLE.EMB_OK, NoticParent, null);
                }
                else if (info.Value.QuestID != 0)
                {
                    // The quest message shows the quest's MinLev and its name. No message appears
                    // when the quest definition is missing.
                    SQuestDEF? questdef = IGlobal.DataMgr.GetQuestDef(info.Value.QuestID);

                    if (questdef.HasValue)
                    {
                        string txt = string.Format(IGlobal.DataMgr.GetInterFaceText(7099), questdef.Value.MinLev, IGlobal.DataMgr.GetGameText(questdef.Value.NameId));
                        Global.WindowMgr.CreateMsgBox(txt, EMSG_BOX_STYLE.EMB_OK, NoticParent, null);
                    }
                }
            }
        }

        return bActive;
    }
    /// <summary>
    /// 도전 가능한 상태의 컨텐츠이나 해당 컨텐츠 버튼을 누른 것이 아니여서 팝업 공지
    /// </summary>
    public bool IsActiveContentsByPopup(ECONTENTS_LIMIT_TYPE Type)
    {
        // Same test as IsActiveContents, but it always notifies on a locked content, using a popup
        // notice instead of a modal message box.
        bool bActive = true;
        if (m_ContentsLimit.ContainsKey((byte)Type))
        {
            bActive = (ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN == m_ContentsLimit[(byte)Type].LimitType) ? true : false;
        }

        if (!bActive)
        {
            SContentsLimitDef? info = IGlobal.DataMgr.GetContentsLimitDef((byte)Type);
            if (info != null)
            {
                if (info.Value.Level != 0)
                {
                    string txt = string.Format(IGlobal.DataMgr.GetInterFaceText(7100), info.Value.Level);
                    Global.NoticeMgr.AddPopUpNotice(txt);
                }
                else if (info.Value.QuestID != 0)
                {
                    SQuestDEF? questdef = IGlobal.DataMgr.GetQuestDef(info.Value.QuestID);

                    if (questdef.HasValue)
                    {
                        string txt = string.Format(IGlobal.DataMgr.GetInterFaceText(7099), questdef.Value.MinLev, IGlobal.DataMgr.GetGameText(questdef.Value.NameId));
                        Global.NoticeMgr.AddPopUpNotice(txt);
                    }
                }
            }
        }

        return bActive;
    }

    /// <summary>
    /// Unknown types report open, which matches IsActiveContents.
    /// </summary>
    public ECONTENTS_LIMIT_SUB_TYPE GetContentsLimtType(ECONTENTS_LIMIT_TYPE Type)
    {
        if (m_ContentsLimit.ContainsKey((byte)Type))
        {
            return m_ContentsLimit[(byte)Type].LimitType;
        }

        return ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN;
    }

    /// <summary>
    /// bNew is true only for an entry in the NEW state. It is false when the type has no entry.
    /// </summary>
    public ECONTENTS_LIMIT_SUB_TYPE GetContentsLimtType(ECONTENTS_LIMIT_TYPE Type, out bool bNew)
    {
        bNew = false;
        if (m_ContentsLimit.ContainsKey((byte)Type))
        {
            bNew = m_ContentsLimit[(byte)Type].State == SContentsLimitInfo.EState.NEW ? true : false;
            return m_ContentsLimit[(byte)Type].LimitType;
        }

        return ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN;
    }

    /// <summary>
    /// Acknowledges an opening by setting State to OLD, so GetContentsLimtType stops reporting
    /// bNew. Types with no entry are ignored.
    /// </summary>
    public void SetNew(ECONTENTS_LIMIT_TYPE Type)
    {
        if (m_ContentsLimit.ContainsKey((byte)Type))
        {
            SContentsLimitInfo Limit = m_ContentsLimit[(byte)Type];
            Limit.State = SContentsLimitInfo.EState.OLD;

            m_ContentsLimit[(byte)Type] = Limit;
        }
    }

    /// <summary>
    /// Opens every locked type as OLD, with no notices and no UI refresh. It uses the indexer
    /// directly, so every type in the range must have an entry (Init must have run), or a
    /// KeyNotFoundException is thrown.
    /// </summary>
    public void CheckContentsLimit_Cheat()
    {
        for (byte i = (byte)ECONTENTS_LIMIT_TYPE.ECONTENTS_ACHIEVE; i < (byte)ECONTENTS_LIMIT_TYPE.ECONTENTS_MAX; ++i)
        {
            if (ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN == m_ContentsLimit[i].LimitType)
            {
                continue;
            }

            SContentsLimitInfo Limit = m_ContentsLimit[i];
            Limit.LimitType = ECONTENTS_LIMIT_SUB_TYPE.ECONTENTS_LIMIT_SUB_OPEN;
            Limit.State = SContentsLimitInfo.EState.OLD;
            m_ContentsLimit[i] = Limit;
        }
    }


    public void SetNoticContents(ECONTENTS_NOTICE_TYPE Type, bool bNotice)
    {
        // Recreates the map if it is null, then inserts the flag or overwrites the existing one.
        if (m_ContentsNotice == null)
        {
            m_ContentsNotice = new Dictionary<ECONTENTS_NOTICE_TYPE, bool>();
        }

        if (m_ContentsNotice.ContainsKey(Type))
        {
            m_ContentsNotice[Type] = bNotice;
        }
        else
        {
            m_ContentsNotice.Add(Type, bNotice);
        }
    }

    /// <summary>
    /// An unknown type or a null map reads as false.
    /// </summary>
    public bool GetNoticContents(ECONTENTS_NOTICE_TYPE Type)
    {
        if (m_ContentsNotice != null && m_ContentsNotice.ContainsKey(Type))
        {
            return m_ContentsNotice[Type];
        }

        return false;
    }

    /// <summary>
    /// 하나라도 true인 컨텐츠가 있으면 true
    /// </summary>
    public bool GetNoticContents()
    {
        // Returns on the first true flag. An empty map gives false.
        Dictionary<ECONTENTS_NOTICE_TYPE, bool>.Enumerator Enu = m_ContentsNotice.GetEnumerator();

        while (Enu.MoveNext())
        {
            bool bNotic = Enu.Current.Value;

            if (bNotic)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rebuilds every badge flag from the owning managers and then refreshes the windows that draw
    /// the "new" sprites. The guild and territory flags are written only while those contents are
    /// open, so otherwise they keep their earlier value. The endless tower, realm and PvP flags are
    /// written as false while their content is locked.
    /// </summary>
    public void CheckNoticContents()
    {
        if (Global.HERO == null)
        {
            return;
        }

        SetNoticContents(ECONTENTS_NOTICE_TYPE.ECONTENTS_ACHIEVE, Global.AchieveMgr.IsRecvStanbyProcess(0));
        SetNoticContents(ECONTENTS_NOTICE_TYPE.ECONTENTS_SKILLCHECK, Global.SkillMgr.IsSkillLearnState());
        SetNoticContents(ECONTENTS_NOTICE_TYPE.ECONTENTS_POST, Global.PostMgr.NewPost);
        SetNoticContents(ECONTENTS_NOTICE_TYPE.ECONTENTS_ATTENDANCE, Global.AttendanceMgr.IsRecv());

        if (Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ECONTENTS_GUILD))
        {
            SetNoticContents(ECONTENTS_NOTICE_TYPE.ECONTENTS_GUILD, Global.GuildMgr.NewWait);
        }

        bool bNewTerritory = false;
        if(Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ECONTENTS_TERRITORY))
        {
            bNewTerritory = Global.TerritoryMgr.NewTerritory || Global.TerritoryMgr.IsRecvReward();
            SetNoticContents(ECONTENTS_NOTICE_TYPE.ECONTENTS_TERRITORY, bNewTerritory);
        }

        bool bFindEvent = Global.AchieveMgr.IsRecvStanbyProcess(1) || Global.EventMgr.IsCashShopCharacterEventRecvStandby();
        SetNoticContents(ECONTENTS_NOTICE_TYPE.ECONTENTS_EVENTLIST, bFindEvent);

        bool bNewEndlessTower = false;
        if (Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ECONTENTS_ENDLESS))
        {
            bNewEndlessTower = Global.InDungeonMgr.IsEnterChanallenge();
        }
        SetNoticContents(ECONTENTS_NOTICE_TYPE.ECONTENTS_ENDLESSTOWER, bNewEndlessTower);

        bool bNewRealm = false;
        if (Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ECONTENTS_BOSSCHALLENGE))
        {
            bNewRealm = Global.InDungeonMgr.IsEnterDungeon();
        }
        SetNoticContents(ECONTENTS_NOTICE_TYPE.ECONTENTS_REALM, bNewRealm);

        bool bNewPvp = false;
        if (Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ECONTENTS_PVP_ONE))
        {
            // The PvP badge needs an active arena and a positive arena coin balance.
            if((Global.InDungeonMgr.Arena.IsActiveArena) && Global.HERO.Money.GetCurrency(EPOINT_TYPE.ARENA_COIN) > 0)
            {
                bNewPvp = true;
            }
        }
        SetNoticContents(ECONTENTS_NOTICE_TYPE.ECONTENTS_PVP, bNewPvp);

        // Both menu windows are refreshed only if active, and they read the flags just written.
        CRightTopWIndow MenuWin = Global.WindowMgr.GetActiveWindow<CRightTopWIndow>(EWINDOW_ID.RightTopWindow);
        if (MenuWin != null)
        {
            MenuWin.UpdateNewSprite();
        }

        CHeroMenuWindow MainMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if(MainMenu != null)
        {
            MainMenu.UpdateNewSprite();
        }
    }
}
