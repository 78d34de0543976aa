/*
 * Keeps attendance state per attendance type and answers which days are received and whether a
 * reward is pending. Server entries (day count plus a reward flag) sit in one dictionary, replaced
 * whole on each update. A second dictionary holds per-type flags set directly by callers. Both
 * feed the IsRecv checks and OpenAttendUI. Cyclic types (InitType 0) use the day count modulo the
 * reward maximum; the other types use it as is.
 */
using System.Collections.Generic;

public class CAttenanceManager
{   
    /// <summary>
    /// One entry per attendance type id; SetAttendInfo and SynAttendInfoAfterReward both replace
    /// entries whole.
    /// </summary>
    Dictionary<ushort, PacketDataDef.ATTEND_INFO> m_AttnedInfo = new Dictionary<ushort, PacketDataDef.ATTEND_INFO>();
    /// <summary>
    /// Flags set per type through SetNewAttendRecvforDirect, independent of the server entries.
    /// </summary>
    Dictionary<ushort, bool> m_AttendNewRecv = new Dictionary<ushort, bool>();
   

    public int AttandCnt
    {
        get
        {
            if (null == m_AttnedInfo) return 0;

            return m_AttnedInfo.Count;
        }
    }
    // Constructor(s) & Destructor
    public CAttenanceManager()
    {
    }

    // Method(s)
    public void Init()
    {
        m_AttnedInfo.Clear();
        m_AttendNewRecv.Clear();
    }
    
    /// <summary>
    /// Removing before Add replaces an existing entry; Add alone would throw on a duplicate key.
    /// </summary>
    public void SetAttendInfo(PacketDataDef.ATTEND_INFO AttendData)
    {
        if (m_AttnedInfo.ContainsKey(AttendData.Id) == true)
            m_AttnedInfo.Remove(AttendData.Id);

        m_AttnedInfo.Add(AttendData.Id, AttendData);
    }

    public bool IsAttendInfo(ushort iType)
    {
        // 위에서는 마을에서 출첵정보를 받아오면 기존 가지고 있던 정보는 모두 지웠지만, 
        // 이제는 서버에서 마을에 입장하기 전에 데이터를 보내주기 때문에 위에서는 지우지 않는다
        // 하지만 혹시 모를 경우를 대비하여 마을에서는 출첵 배너를 보지 못하도록 한다.
        if ((m_AttnedInfo.Count == 0) && (2000 < Global.SceneMgr.CurrentFieldID)) return true;

        if (m_AttnedInfo.ContainsKey(iType) == false) 
            return false;

        return true;
    }

    public void SetNewAttendRecvforDirect(ushort iType, bool bRecv)
    {
        if (m_AttendNewRecv.ContainsKey(iType) == false)
            m_AttendNewRecv.Add(iType, bRecv);
        else
            m_AttendNewRecv[iType] = bRecv;
    }


    public bool IsNewAttendRecvforDirect(ushort iType)
    {
        // 위에서는 마을에서 출첵정보를 받아오면 기존 가지고 있던 정보는 모두 지웠지만, 
        // 이제는 서버에서 마을에 입장하기 전에 데이터를 보내주기 때문에 위에서는 지우지 않는다
        // 하지만 혹시 모를 경우를 대비하여 마을에서는 출첵 배너를 보지 못하도록 한다.
        if ((m_AttnedInfo.Count == 0) && (2000 < Global.SceneMgr.CurrentFieldID)) return false;
        if (m_AttendNewRecv.ContainsKey(iType) == false) return false;
        return m_AttendNewRecv[iType];
    }

    public bool IsNewAttendRecvforDirect()
    {
        if (null == m_AttendNewRecv) return false;
        if (0 == m_AttendNewRecv.Count) return false;

        var Enumerator = m_AttendNewRecv.GetEnumerator();

        while (Enumerator.MoveNext())
        {
            if ( Enumerator.Current.Value )
            return true;
        }

        return false;
    }

    /// <summary>
    /// For a cyclic type with maximum 7: a count of 7 or 14 marks every day received, and a count
    /// of 10 gives 10 % 7 = 3, so days 0 to 2 are received.
    /// </summary>
    public bool IsRecved(ushort iType, ushort iAttend)
    {
        var Info = IGlobal.DataMgr.GetAttendDef(iType);
        if (Info == null) return false;

        if (false == m_AttnedInfo.ContainsKey(iType)) return false;


        if (0 == Info.Value.InitType)
        {
            if (IGlobal.DataMgr.GetAttendRewardMax(iType) <= m_AttnedInfo[iType].Attend)
            {
                if ((m_AttnedInfo[iType].Attend % IGlobal.DataMgr.GetAttendRewardMax(iType)) == 0)
                    return true;
            }

            if ((m_AttnedInfo[iType].Attend % IGlobal.DataMgr.GetAttendRewardMax(iType)) > iAttend)
                return true;
        }
        else
        {
            if ((m_AttnedInfo[iType].Attend) > iAttend)
                return true;
        }
        return false;
    }

    public bool IsLastRecved(ushort iType, ushort iAttend)
    {
        var Info = IGlobal.DataMgr.GetAttendDef(iType);
        if (Info == null) return false;

        if (false == m_AttnedInfo.ContainsKey(iType)) return false;

        if (0 == Info.Value.InitType)
        {
            // For cyclic types, a count below the maximum shifts the day by one. With maximum 7,
            // count 3 and day 2, the check is 3 % 7 == 3, which is true. A count of 10 is not
            // shifted, so it matches day 3.
            uint iMaxAttend = (uint)IGlobal.DataMgr.GetAttendRewardMax(iType);
            if (m_AttnedInfo[iType].Attend < iMaxAttend)
                iAttend += 1;

            if (m_AttnedInfo[iType].Attend % iMaxAttend == iAttend)
                return true;
        }
        else
        {
            if ((m_AttnedInfo[iType].Attend) > iAttend)
            {
                // Once the count reaches the maximum, only day max-1 is the last received day;
                // below it, day count-1 is. For example, maximum 7 and count 4 select day 3.
                if (IGlobal.DataMgr.GetAttendRewardMax(iType) <= m_AttnedInfo[iType].Attend)
                {
                    if (iAttend + 1 == IGlobal.DataMgr.GetAttendRewardMax(iType))
                        return true;
                }
                else
                {
                    if (iAttend == m_AttnedInfo[iType].Attend - 1)
                        return true;
                }

            }
        }


        return false;
    }

    public bool IsRecv(ushort iType, ushort iAttend)
    {
        var Info = IGlobal.DataMgr.GetAttendDef(iType);
        if (Info == null) return false;

        if (false == m_AttnedInfo.ContainsKey(iType)) return false;

        if (0 == Info.Value.InitType)
        {
            // The reward flag is only reported for the day the count currently points at; any
            // other day returns false.
            if ((m_AttnedInfo[iType].Attend % IGlobal.DataMgr.GetAttendRewardMax(iType)) == iAttend)
                return m_AttnedInfo[iType].bReward == 0 ? false : true;
        }
        else
        {
            if ((m_AttnedInfo[iType].Attend) == iAttend)
                return m_AttnedInfo[iType].bReward == 0 ? false : true;
        }

        return false;
    }

    public bool IsRecv(ushort iType)
    {
        // 위에서는 마을에서 출첵정보를 받아오면 기존 가지고 있던 정보는 모두 지웠지만, 
        // 이제는 서버에서 마을에 입장하기 전에 데이터를 보내주기 때문에 위에서는 지우지 않는다
        // 하지만 혹시 모를 경우를 대비하여 마을에서는 출첵 배너를 보지 못하도록 한다.
        if ((m_AttnedInfo.Count == 0) && (2000 < Global.SceneMgr.CurrentFieldID)) return false;
        if (m_AttnedInfo.ContainsKey(iType) == false) return false;

        if (m_AttnedInfo[iType].bReward == 1)
            return true;

        return false;
    }

    public bool IsRecv()
    {
        // 위에서는 마을에서 출첵정보를 받아오면 기존 가지고 있던 정보는 모두 지웠지만, 
        // 이제는 서버에서 마을에 입장하기 전에 데이터를 보내주기 때문에 위에서는 지우지 않는다
        // 하지만 혹시 모를 경우를 대비하여 마을에서는 출첵 배너를 보지 못하도록 한다.
        if ((m_AttnedInfo.Count == 0) && (2000 < Global.SceneMgr.CurrentFieldID)) return false;

        // Fewer than two stored types always counts as pending, before any reward flag is
        // examined.
        if (2 > m_AttnedInfo.Count) return true;

        var Enumerator = m_AttnedInfo.GetEnumerator();

        while (Enumerator.MoveNext())
        {
            if (Enumerator.Current.Value.bReward == 1)
                return true;
        }

        // When no server entry has its flag set, the directly set flags decide the result.
        return IsNewAttendRecvforDirect();
    }

    public void SynAttendInfoAfterReward(ushort iType, uint Attend)
    {
        var Temp = IGlobal.DataMgr.GetAttendDef(iType);

        if (Temp != null)
        {
            // A fresh entry with its reward flag cleared replaces the old one, so later IsRecv
            // checks stop reporting this type; unknown type ids are ignored.
            PacketDataDef.ATTEND_INFO data = new PacketDataDef.ATTEND_INFO();

            data.Id = iType;
            data.Attend = Attend;
            data.bReward = 0;

            if (m_AttnedInfo.ContainsKey(iType) == true)
                m_AttnedInfo.Remove(iType);

            m_AttnedInfo.Add(data.Id, data);
        }
    }

    public void UpdateUI(ushort iType)
    {
        CEventWindow EventWindow = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if (null != EventWindow && EventWindow.IsActive() == true)
        {
            switch (iType)
            {
                case (int)EATTEND_TYPE.TYPE_1:
                    {
                        if(EventWindow.m_AttendanceWin.IsActive() == true)
                        {
                            EventWindow.m_AttendanceWin.SetAttendInfo();
                        }
                    }
                    break;
                case (int)EATTEND_TYPE.TYPE_2:
                    // Unlike TYPE_1, this branch refreshes the weekly panel without checking
                    // whether that panel is active.
                    EventWindow.m_WeekAttendWin.SetAttendInfo();
                    break;
                default:
                    break;
            }
        }
    }

    public void UpdateUI()
    {
        CEventWindow EventWindow = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);
        if (null != EventWindow && EventWindow.IsActive() == true)
        {
            if (EventWindow.m_AttendanceWin.IsActive() == true)
            {
                EventWindow.m_AttendanceWin.SetAttendInfo();
            }

            if (EventWindow.m_WeekAttendWin.IsActive() == true)
            {
                EventWindow.m_WeekAttendWin.SetAttendInfo();
            }
        }

        // The bottom window's button state is refreshed whenever that window exists, even when the
        // event window is closed.
        CBottomWindow MainWin = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
        if (null != MainWin)
        {
            MainWin.UpdateAttendBtnState();
        }
    }

    public void OpenAttendUI()
    {
        // Nothing opens unless IsRecv() reports something pending, including the
        // fewer-than-two-types case.
        if (!IsRecv()) return;

        EEVENT_WIN_TYPE eventType = EEVENT_WIN_TYPE.EVENT_WIN_TYPE_ATTEND;

        var attendInfo = new Dictionary<ushort, SAttendDef>();
        IGlobal.DataMgr.GetAttendDef(ref attendInfo);

        var enumerator = attendInfo.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // A definition is skipped only when it is stored, has no reward flag set and has no
            // direct flag. A definition with no stored entry is therefore picked.
            if ((IsRecv(enumerator.Current.Value.Id) == false) && (m_AttnedInfo.ContainsKey(enumerator.Current.Value.Id) == true) && (IsNewAttendRecvforDirect(enumerator.Current.Value.Id) == false)) continue;

            // The first picked definition chooses the tab, using id minus one as the enum value;
            // for example, id 1 gives value 0.
            eventType = (EEVENT_WIN_TYPE)(enumerator.Current.Value.Id - 1);
            break;
        }

        CHeroMenuWindow MenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null == MenuWindow)
        {
            // Falls back to creating the menu window when no active instance exists; if that also
            // yields nothing, the method stops.
            MenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        }

        if (null == MenuWindow) return;

        if (false == MenuWindow.IsActive())
            MenuWindow.SetActiveWindow(true);

        MenuWindow.OnShowEventByEventType(eventType);

    }
}
