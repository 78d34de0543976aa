/*
 * Keeps the client's copy of achievement progress, keyed by achievement id, and answers whether
 * rewards are waiting to be claimed. Entries arrive through AddAchieveInfo, which checks each one
 * against the definitions from IGlobal.DataMgr. The readiness checks then walk each entry's
 * process chain to find the next target and compare it with the stored progress. ClearDailyAchieve
 * resets the daily-reset entries in place. The UpdateUI and AddNoticeAlarm methods push the
 * results to open windows and to the notice managers. A separate countdown value is stored with
 * the Time.time at which it arrived, so it can be aged locally without asking for it again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CAchieveManager
{
    /// <summary>
    /// Countdown value as last received; it is only read through GetDailyAchieveInitTime, which
    /// ages it.
    /// </summary>
    private int m_iDailyAchieveInitTime;
    /// <summary>
    /// Time.time at the moment the countdown arrived, used as the base for measuring elapsed
    /// seconds.
    /// </summary>
    private float m_fRecvDailyAchieveInitTime = 0.0f;

    /// <summary>
    /// The value type is a struct (it is used with Nullable), so reads return copies; changing an
    /// entry means writing it back into the dictionary.
    /// </summary>
    private Dictionary<ushort, PacketDataDef.SYN_ACHIEVE_INFO> m_AchieveList = new Dictionary<ushort, PacketDataDef.SYN_ACHIEVE_INFO>();

    // Constructor(s) & Destructor
    public CAchieveManager()
    {
    }

    // Method(s)
    public void Init()
    {
        m_AchieveList.Clear();
    }

    public void SetAchieveInfo(int iAchieveInitTime)
    {
        m_iDailyAchieveInitTime     = iAchieveInitTime;
        // The countdown and its timestamp must be set together, or GetDailyAchieveInitTime
        // measures elapsed time from the wrong base.
        m_fRecvDailyAchieveInitTime = UnityEngine.Time.time;
    }

    public int GetDailyAchieveInitTime()
    {
        // Subtracts the whole seconds elapsed since receipt, with the cast truncating. For
        // example, 3600 received at Time.time 10.0 and read at 75.7 gives 3600 - 65 = 3535.
        // Nothing clamps the result at zero.
        return m_iDailyAchieveInitTime - (int)(UnityEngine.Time.time - m_fRecvDailyAchieveInitTime);
    }

    public void AddAchieveInfo(PacketDataDef.SYN_ACHIEVE_INFO Data)
    {
        // Entries whose id has no definition are dropped silently. Every later scan therefore
        // finds a definition for each stored entry, as long as the definition table does not
        // change.
        if (IGlobal.DataMgr.GetAchieveDef((ushort)Data.AchieveId) == null)
            return;

        // A repeated id replaces the earlier entry, so the latest packet for an achievement wins.
        if (m_AchieveList.ContainsKey(Data.AchieveId) == true)
            m_AchieveList[Data.AchieveId] = Data;
        else
            m_AchieveList.Add(Data.AchieveId, Data);
    }

    /// <summary>
    /// Returns a copy of the stored entry, or null when the id was never added.
    /// </summary>
    public PacketDataDef.SYN_ACHIEVE_INFO? GetAchieve(ushort Id, uint iAchieveAttrib = (uint)EACHIEVE_ATTRIB.NONE)
    {
        if (m_AchieveList.ContainsKey(Id) == true)
        {
            return m_AchieveList[Id];
        }
        return null;
    }


    public void UpdateRecvStanbyProcessAlarm()
    {
        // 노티스 제거
        Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_NORMAL, true);
        // Both alarm kinds are cleared first, so each call rebuilds the alarm set from current
        // state instead of stacking duplicates on earlier alarms.
        Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_CASH, true);

        // 노티스 등록
        var Enumerator   = m_AchieveList.GetEnumerator();

        while (Enumerator.MoveNext() == true)
        {
            // Readiness rule, shared with the IsRecvStanby methods. A ProcessId of 0 means the
            // entry targets the definition's first process. Otherwise the stored process counts as
            // passed, and its NextProcessId gives the target. If there is no next step, the chain
            // is finished and the entry is skipped.
            var DefData = IGlobal.DataMgr.GetAchieveDef((ushort)Enumerator.Current.Value.AchieveId);

            if (DefData == null)
                continue;

            SAchieveProcess? ProcessData = null;

            // 초기화
            if (Enumerator.Current.Value.ProcessId == 0)
            {
                ProcessData = IGlobal.DataMgr.GetAchieveProcess(DefData.Value.ProcessId);
            }
            else
            {
                ProcessData = IGlobal.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);

                if (ProcessData == null)
                    continue;

                if (ProcessData.Value.NextProcessId == 0)
                    continue;

                // Worked example: stored ProcessId 5 with progress 30; process 5 has NextProcessId
                // 6; process 6 needs 20. Since 20 <= 30, the reward is ready.
                ProcessData = IGlobal.DataMgr.GetAchieveProcess(ProcessData.Value.NextProcessId);
            }

            if (ProcessData == null)
                continue;

            // 현재 진행상황이 진행도와 같거나 클시
            if (ProcessData.Value.Progress <= Enumerator.Current.Value.Progress)
            {
                // The game text is a format string whose {0} is filled with the target's required
                // Progress.
                string contents = string.Format(IGlobal.DataMgr.GetGameText(DefData.Value.NameId),
                                                ProcessData.Value.Progress);

                // 프리미엄
                if ((DefData.Value.Attrib & (uint)EACHIEVE_ATTRIB.PERSONAL) != 0)
                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_CASH, contents);
                else
                {
                    // 일반
                    if ((DefData.Value.Attrib & (uint)EACHIEVE_ATTRIB.SPECIAL) == 0)
                        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_NORMAL, contents, DefData.Value.Group);
                }
            }
        }                                                                                    
    }

    /// <summary>
    /// The attribute filter is an exact equality, not a bit test. Entries with combined attribute
    /// bits therefore only match a caller passing that same combination.
    /// </summary>
    public bool IsRecvStanbyProcess(uint iAchieveAttrib = (uint)EACHIEVE_ATTRIB.NONE)
    {
        var Enumerator = m_AchieveList.GetEnumerator();

        while (Enumerator.MoveNext() == true)
        {
            var DefData = IGlobal.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);

            if (DefData     == null)
                continue;

            // 업적구분
            if (iAchieveAttrib != DefData.Value.Attrib)
                continue;

            // 프리미엄업적 제외
            if (DefData.Value.Category == (uint)EACHIEVE_TYPE.PREMIUM)
                continue;

            SAchieveProcess? ProcessData = null;

            // 초기화
            if (Enumerator.Current.Value.ProcessId == 0)
            {
                // Same readiness walk as in UpdateRecvStanbyProcessAlarm; the first ready entry
                // ends the scan with true.
                ProcessData = IGlobal.DataMgr.GetAchieveProcess(DefData.Value.ProcessId);
            }
            else
            {
                ProcessData = IGlobal.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);

                if (ProcessData == null)
                    continue;

                if (ProcessData.Value.NextProcessId == 0)
                    continue;

                ProcessData = IGlobal.DataMgr.GetAchieveProcess(ProcessData.Value.NextProcessId);
            }

            if (ProcessData == null)
                continue;

            // 현재 진행상황이 진행도와 같거나 클시
            if (ProcessData.Value.Progress <= Enumerator.Current.Value.Progress)
                return true;
        }

        // 일반업적 체크시 재화 포인트도 체크
        if (iAchieveAttrib == (uint)EACHIEVE_ATTRIB.NONE)
        {
            // For the default attribute only, a LUNA balance at or above the exchange minimum also
            // counts as something to claim. This check runs only after no achievement was found
            // ready.
            var LunaPointData = IGlobal.DataMgr.GetPointDef(EPOINT_TYPE.LUNA);

            // Without a hero there is no balance to check, so only the achievement scan decides
            // the result.
            if(Global.HERO != null)
            {
                if (Global.HERO.Money.GetCurrency(EPOINT_TYPE.LUNA) >= LunaPointData.Value.ExchangeMinPoint)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same rule as IsRecvStanbyProcess, narrowed to one definition group, and without the LUNA
    /// currency check.
    /// </summary>
    public bool IsRecvStanbyProcessbyGroup(ushort Group, uint iAchieveAttrib = (uint)EACHIEVE_ATTRIB.NONE)
    {
        var Enumerator = m_AchieveList.GetEnumerator();

        while (Enumerator.MoveNext() == true)
        {
            var DefData = IGlobal.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);

            if (DefData == null)
                continue;

            // 업적구분
            if (iAchieveAttrib != DefData.Value.Attrib)
                continue;

            // 프리미엄업적 제외
            if (DefData.Value.Category == (uint)EACHIEVE_TYPE.PREMIUM)
                continue;

            // The group is tested after the attribute and premium filters, so a premium-category
            // entry is never reported even for its own group.
            if (DefData.Value.Group == Group)
            {
                SAchieveProcess? ProcessData = null;

                // 초기화
                if (Enumerator.Current.Value.ProcessId == 0)
                {
                    ProcessData = IGlobal.DataMgr.GetAchieveProcess(DefData.Value.ProcessId);
                }
                else
                {
                    ProcessData = IGlobal.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);

                    if (ProcessData == null)
                        continue;

                    if (ProcessData.Value.NextProcessId == 0)
                        continue;

                    ProcessData = IGlobal.DataMgr.GetAchieveProcess(ProcessData.Value.NextProcessId);
                }

                if (ProcessData == null)
                    continue;

                // 현재 진행상황이 진행도와 같거나 클시
                if (ProcessData.Value.Progress <= Enumerator.Current.Value.Progress)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike the group and general checks, this one does not exclude the premium category. Instead
    /// it skips every definition whose InitType is not 0, which leaves out daily-reset entries such
    /// as those handled by ClearDailyAchieve (InitType 1).
    /// </summary>
    public bool IsRecvStanbyProcessbyCategory(uint Category, uint iAchieveAttrib = (uint)EACHIEVE_ATTRIB.NONE)
    {
        var Enumerator = m_AchieveList.GetEnumerator();

        while (Enumerator.MoveNext() == true)
        {
            var DefData = IGlobal.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);

            if (DefData == null)
                continue;

            // 업적구분
            if (iAchieveAttrib != DefData.Value.Attrib)
                continue;

            // 0 일과에서 관리되는 업적 제외
            if (DefData.Value.InitType != 0)
                continue;

            if (DefData.Value.Category == Category)
            {
                SAchieveProcess? ProcessData = null;

                // 초기화
                if (Enumerator.Current.Value.ProcessId == 0)
                {
                    ProcessData = IGlobal.DataMgr.GetAchieveProcess(DefData.Value.ProcessId);
                }
                else
                {
                    ProcessData = IGlobal.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);

                    if (ProcessData == null)
                        continue;

                    if (ProcessData.Value.NextProcessId == 0)
                        continue;

                    ProcessData = IGlobal.DataMgr.GetAchieveProcess(ProcessData.Value.NextProcessId);
                }

                if (ProcessData == null)
                    continue;

                // 현재 진행상황이 진행도와 같거나 클시
                if (ProcessData.Value.Progress <= Enumerator.Current.Value.Progress)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same filters as IsRecvStanbyProcessbyCategory, but it returns the first ready entry found in
    /// dictionary enumeration order, or null if none is ready.
    /// </summary>
    public PacketDataDef.SYN_ACHIEVE_INFO? RecvStanbyProcessbyCategory(uint Category, uint iAchieveAttrib = (uint)EACHIEVE_ATTRIB.NONE)
    {
        var Enumerator = m_AchieveList.GetEnumerator();

        while (Enumerator.MoveNext() == true)
        {
            var DefData = IGlobal.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);

            if (DefData == null)
                continue;

            // 업적구분
            if (iAchieveAttrib != DefData.Value.Attrib)
                continue;

            // 0 일과에서 관리되는 업적 제외
            if (DefData.Value.InitType != 0)
                continue;

            if (DefData.Value.Category == Category)
            {
                SAchieveProcess? ProcessData = null;

                // 초기화
                if (Enumerator.Current.Value.ProcessId == 0)
                {
                    ProcessData = IGlobal.DataMgr.GetAchieveProcess(DefData.Value.ProcessId);
                }
                else
                {
                    ProcessData = IGlobal.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);

                    if (ProcessData == null)
                        continue;

                    if (ProcessData.Value.NextProcessId == 0)
                        continue;

                    ProcessData = IGlobal.DataMgr.GetAchieveProcess(ProcessData.Value.NextProcessId);
                }

                if (ProcessData == null)
                    continue;

                // 현재 진행상황이 진행도와 같거나 클시
                if (ProcessData.Value.Progress <= Enumerator.Current.Value.Progress)
                    return Enumerator.Current.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns true when the definition table has nothing for the attribute. Otherwise it is true
    /// only if every stored entry with exactly that attribute has passed a process that has no next
    /// step.
    /// </summary>
    public bool IsAllCompleteProcess(uint iAchieveAttrib)
    {
        var AllAchieve = IGlobal.DataMgr.GetAchieveDataByAttrib(iAchieveAttrib);
        if (AllAchieve == null)
            return true;

        if (AllAchieve.Count == 0)
            return true;

        // Only stored entries are checked, so a definition the server never sent does not make the
        // result false.
        var Enumerator = m_AchieveList.GetEnumerator();

        bool IsAllComplete = true;

        while (Enumerator.MoveNext())
        {
            var DefData = IGlobal.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);

            if (DefData == null)
                continue;

            // 업적구분
            if (iAchieveAttrib != DefData.Value.Attrib)
                continue;


            SAchieveProcess? ProcessData = null;

            // 초기화
            if (Enumerator.Current.Value.ProcessId == 0)
            {
                // A ProcessId of 0 means no step has been passed yet, so the entry cannot be
                // complete.
                IsAllComplete = false;
            }
            else
            {
                ProcessData = IGlobal.DataMgr.GetAchieveProcess(Enumerator.Current.Value.ProcessId);

                // A passed process that still has a successor means the chain is unfinished.
                if(ProcessData.Value.NextProcessId != 0)
                {
                    IsAllComplete = false;
                }
            }
        }

        return IsAllComplete;
    }

    public void ClearDailyAchieve()
    {
        // Changes are collected first and applied after the loop, because altering the dictionary
        // while its enumerator is live can make MoveNext throw.
        var InitListDaily = new List<PacketDataDef.SYN_ACHIEVE_INFO>();
        var DelList = new List<PacketDataDef.SYN_ACHIEVE_INFO>();

        var Enumerator = m_AchieveList.GetEnumerator();
        while (Enumerator.MoveNext() == true)
        {   
            var DefData = IGlobal.DataMgr.GetAchieveDef(Enumerator.Current.Value.AchieveId);
            if (DefData == null)
                continue;

            // Only daily-reset definitions (InitType 1) are reset; all other entries are left as
            // they are.
            if (DefData.Value.InitType != 1) // 일과초기화 업적
                continue;

            PacketDataDef.SYN_ACHIEVE_INFO Data = m_AchieveList[Enumerator.Current.Value.AchieveId];

            var TempDefData = IGlobal.DataMgr.GetAchieveDef(Data.AchieveId);
            if (TempDefData == null)
            {
                DelList.Add(Data);
            }
            else
            {
                // Zeroing both fields puts the entry back at the definition's first process with
                // no progress, as the readiness walk reads it.
                Data.Progress = 0;
                Data.ProcessId = 0;
                // The modified struct is a local copy, so it only takes effect when AddAchieveInfo
                // writes it back after the loop.
                InitListDaily.Add(Data);
            }
        }

        for (int i = 0; i < DelList.Count; ++i)
        {
            m_AchieveList.Remove(DelList[i].AchieveId);
        }

        for (int j = 0; j < InitListDaily.Count; ++j)
        {
            AddAchieveInfo(InitListDaily[j]);
        }
    }

    /// <summary>
    /// The switch matches the whole attribute value, so only an exact PERSONAL value refreshes the
    /// shop's cash list; any other value refreshes both achievement windows.
    /// </summary>
    public void UpdateUI(uint iAtrrib, ushort iAchieveIdx)
    {
        switch ((EACHIEVE_ATTRIB)iAtrrib)
        {
            case EACHIEVE_ATTRIB.PERSONAL:
                {
                    CShopWindow ShopWin = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.ShopWindow);
                    if (null != ShopWin && ShopWin.IsActive() == true)
                    {
                        ShopWin.UpdateCashAchieveList();
                    }
                }
                break;
            default:
                {
                    CAchieveWindow AchieveWin = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
                    if (null != AchieveWin && AchieveWin.IsActive() == true)
                    {
                        // The achievement index is passed so the achievement window can update for
                        // that entry. SetNewSprite follows so the window's marker matches the new
                        // state.
                        AchieveWin.UpdateWindow(iAchieveIdx);
                        AchieveWin.SetNewSprite();
                    }

                    CEventAchieveWindow EvAchieveWin = Global.WindowMgr.GetActiveWindow<CEventAchieveWindow>(EWINDOW_ID.EventAchieveWindow);
                    if (null != EvAchieveWin && EvAchieveWin.IsActive() == true)
                    {
                        EvAchieveWin.UpdateWindow();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Refreshes every achievement-related window that is currently open, whatever the attribute;
    /// windows that are closed or inactive are left alone.
    /// </summary>
    public void UpdateUI()
    {
        CAchieveWindow AchieveWin = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
        if (null != AchieveWin && AchieveWin.IsActive() == true)
        {
            AchieveWin.UpdateWindow();
            AchieveWin.SetNewSprite();
        }

        CEventAchieveWindow EvAchieveWin = Global.WindowMgr.GetActiveWindow<CEventAchieveWindow>(EWINDOW_ID.EventAchieveWindow);
        if (null != EvAchieveWin && EvAchieveWin.IsActive() == true)
        {
            EvAchieveWin.UpdateWindow();
        }

        CShopWindow ShopWin = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.ShopWindow);
        if (null != ShopWin && ShopWin.IsActive() == true)
        {
            ShopWin.UpdateCashAchieveList();
        }
    }

    public void AddNoticeAlarm(SAchieveDEF? DefData, SAchieveProcess? ProcessData, uint Progress)
    {
        // A non-zero Value is preferred for {0}, with Progress as the fallback. For example, Value
        // 0 and Progress 50 put 50 into the text.
        string contents = string.Format(IGlobal.DataMgr.GetGameText(DefData.Value.NameId),
                                        ProcessData.Value.Value == 0 ? ProcessData.Value.Progress : ProcessData.Value.Value);

        // 프리미엄
        if ((DefData.Value.Attrib & (uint)EACHIEVE_ATTRIB.PERSONAL) != 0)
        {
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_CASH, contents);
            // Premium achievements raise both a cash alarm and a chat notice carrying the same
            // text.
            Global.NoticeMgr.AddNotic((uint)EChatNoticeType.PREMIUMACHIEVE, contents);
        }
        else
        {
            if ((DefData.Value.Attrib & (uint)EACHIEVE_ATTRIB.SPECIAL) == 0)
            {
                // 일반
                if (DefData.Value.Category != (uint)EACHIEVE_TYPE.PREMIUM)
                {
                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_NORMAL, contents, DefData.Value.Group);
                    Global.NoticeMgr.AddNotic((uint)EChatNoticeType.NORMALACHIEVE, contents);
                }
            }
            else
            {
                // SPECIAL achievements get a system popup instead of an alarm. The popup shows the
                // caller's Progress as text and carries the definition id and the process id.
                Global.NoticePopupMgr.AddSystemNoticePopup(
                    string.Format("{0}", Progress),
                    ESYSTEMNOTICE_UI_TYPE.ACHIEVE,
                    DefData.Value.Id,
                    95u,
                    (uint)ProcessData.Value.ProcessId);
            }
        }
    }

    /// <summary>
    /// Same as the three-argument overload, except that SPECIAL achievements produce no notice at
    /// all.
    /// </summary>
    public void AddNoticeAlarm(SAchieveDEF? DefData, SAchieveProcess? ProcessData)
    {
        string contents = string.Format(IGlobal.DataMgr.GetGameText(DefData.Value.NameId),
                                        ProcessData.Value.Value == 0 ? ProcessData.Value.Progress : ProcessData.Value.Value);

        // 프리미엄
        if ((DefData.Value.Attrib & (uint)EACHIEVE_ATTRIB.PERSONAL) != 0)
        {
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_CASH, contents);
            Global.NoticeMgr.AddNotic((uint)EChatNoticeType.PREMIUMACHIEVE, contents);
        }
        else
        {
            if ((DefData.Value.Attrib & (uint)EACHIEVE_ATTRIB.SPECIAL) == 0)
            {
                // 일반
                if (DefData.Value.Category != (uint)EACHIEVE_TYPE.PREMIUM)
                {
                    Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.ACHIEVE, ENoticeAlarmSubType.ACHIEVE_NORMAL, contents, DefData.Value.Group);
                    Global.NoticeMgr.AddNotic((uint)EChatNoticeType.NORMALACHIEVE, contents);
                }
            } 
        }
    }
}
