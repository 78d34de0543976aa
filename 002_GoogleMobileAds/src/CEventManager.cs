/*
 * Keeps two timed event tables. Character events are keyed by event id and timed with Unity's
 * Time.time. Server events are keyed by Idx and timed with the local clock. Adding replaces any
 * entry with the same key, and character events also refresh the cash-shop or boost display
 * through Update_CharacterEvent. Queries report whether an event or attribute is running or
 * expired and waiting, how much VIP time is left, summed server bonuses per type, and notice texts
 * built from interface text entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class CEventManager : System.Object
{
    ///////////////////////////////////////////////////////////////////
    // Member Variable
    ///////////////////////////////////////////////////////////////////
    private Dictionary<ushort, SCharacterEventInfo> m_CharacterEventList = null;     // 캐릭터 이벤트 목록
    /// <summary>
    /// Created on first AddServerEvent and returned as-is by GetServerEvent.
    /// </summary>
    private Dictionary<uint, ServerEventInfo> m_ServerEvent = null;  // 서버 이벤트 정보

    ///////////////////////////////////////////////////////////////////
    public CEventManager()
    {

    }

    ///////////////////////////////////////////////////////////////////
    public void Init()
    {
        if (null != m_CharacterEventList) m_CharacterEventList.Clear();
        if (null != m_ServerEvent) m_ServerEvent.Clear();
    }

    ///////////////////////////////////////////////////////////////////
    // Character 이벤트
    ///////////////////////////////////////////////////////////////////
    public void AddCharacterEvent(ushort EventId, int InitTime)
    {
        // Any old entry is dropped first; if the id has no event data the event stays absent, yet
        // Update_CharacterEvent still runs.
        if (null == m_CharacterEventList) m_CharacterEventList = new Dictionary<ushort, SCharacterEventInfo>();

        if (m_CharacterEventList.ContainsKey(EventId))
            m_CharacterEventList.Remove(EventId);

        System.Nullable<SCharacterEvent> CharEvent = IGlobal.DataMgr.GetCharacterEvent(EventId);
        if (CharEvent.HasValue)
        {
            SCharacterEventInfo Info = new SCharacterEventInfo();
            Info.EventId = EventId;
            Info.InitTime = InitTime;
            Info.CharEventData = CharEvent;
            // Entries are added only here and only with CharEventData set, which the Value reads
            // elsewhere rely on. Times are Time.time seconds: added at 100 with InitTime 600 gives
            // EventEndTime 700.
            Info.EventStartTime = Time.time;
            Info.EventEndTime = Info.EventStartTime  + InitTime;
            m_CharacterEventList.Add(EventId, Info);
        }

        Update_CharacterEvent(EventId);
    }
    
    public void RemoveCharacterEvent(ushort EventId)
    {
        if (null == m_CharacterEventList) return;

        if (0 == m_CharacterEventList.Count) return;
        
        if (false == m_CharacterEventList.ContainsKey(EventId)) return;

        m_CharacterEventList.Remove(EventId);
    }

    public void Update_CharacterEvent(ushort EventId)
    {
        System.Nullable<SCharacterEvent> CharEvent = IGlobal.DataMgr.GetCharacterEvent(EventId);
        if (CharEvent.HasValue)
        {
            // Only cash and boost types trigger an update; other types and unknown ids do nothing.
            switch((ECHARACTEREVENT_TYPE)CharEvent.Value.Type)
            {
                case ECHARACTEREVENT_TYPE.CHARACTEREVENT_TYPE_CASH:
                    {
                        CShopWindow Win = Global.WindowMgr.GetActiveWindow<CShopWindow>(EWINDOW_ID.ShopWindow);
                        if (null != Win)
                        {
                            Win.UpdateCashShopCell_CharacterEvent();
                        }
                        Global.ContentsMgr.CheckNoticContents();
                    }
                break;
                case ECHARACTEREVENT_TYPE.CHARACTEREVENT_TYPE_BOOST:
                    {
                        // 광고부스트기능.
                        CBoostManager.Instance.UpdateCharacterEvent();
                    }
                    break;
            }
        }
    }

    public bool IsCharacterEventOn(ECHARACTEREVENT_ATTRIB eEventType)
    {
        // True when any running entry shares at least one attribute bit with eEventType.
        foreach(var iter in m_CharacterEventList)
        {
            SCharacterEventInfo Info = iter.Value;
            if(IsCharacterEventEffectOn((int)Info.CharEventData.Value.Attrib, eEventType))
            {
                if(Time.time - iter.Value.EventStartTime < iter.Value.InitTime)
                {
                    return true;
                }
            }
        }
        return false;
    }

    // 이벤트가 끝나서 대기중
    public bool IsCharacterEventRecvStandby(ushort EventId)
    {
        if (null == m_CharacterEventList) return false;
        // An entry counts as expired from EventEndTime on. With EventEndTime 700, this is true
        // from Time.time 700, the same instant IsCharacterEventOn for that id turns false through
        // its strict less-than.
        if(m_CharacterEventList.ContainsKey(EventId))
        {
            SCharacterEventInfo Info = m_CharacterEventList[EventId];
            if(null == Info.CharEventData)
            {
                return false;
            }

            if(m_CharacterEventList[EventId].EventEndTime <= Time.time)
            {
                return true;
            }
        }

        return false;
    }

    // 캐쉬샵 처리 대기중
    public bool IsCashShopCharacterEventRecvStandby()
    {
        if (null == m_CharacterEventList) return false;
        // Looks at every character event linked to a cash-shop category in the data table and
        // stops at the first one that is stored and expired.
        Dictionary<ushort, List<SCashShopCategoryEvent>> Category = IGlobal.DataMgr.GetCashShopCategoryEventDic();
        foreach(var iter in Category)
        {
            for(int i = 0; i < iter.Value.Count; ++i)
            {
                if(m_CharacterEventList.ContainsKey(iter.Value[i].CharacterEventId))
                {
                    if(m_CharacterEventList[iter.Value[i].CharacterEventId].EventEndTime <= Time.time)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public SCharacterEventInfo? GetCharacterEventInfo(ushort EventId)
    {
        if (null == m_CharacterEventList) return null;
        if(m_CharacterEventList.ContainsKey(EventId))
        {
            // Returns a copy of the stored struct, so changes by the caller do not reach the
            // table.
            return m_CharacterEventList[EventId];
        }
        return null;
    }

    public bool IsCharacterEventOn(ushort EventId)
    {
        if (m_CharacterEventList.ContainsKey(EventId))
        {
            SCharacterEventInfo Info = m_CharacterEventList[EventId];
            if (null == Info.CharEventData)
            {
                return false;
            }

            if (Time.time - m_CharacterEventList[EventId].EventStartTime < m_CharacterEventList[EventId].InitTime)
            {
                return true;
            }
        }

        return false;
    }

    private bool IsCharacterEventEffectOn(int iEventAttrib, ECHARACTEREVENT_ATTRIB eEventType)
    {
        // Bit test: attributes 6 with flag 2 share a bit and give true; flag 1 gives false.
        if((iEventAttrib & (int)eEventType) != 0)
        {
            return true;
        }
        return false;
    }


    // VIP 이벤트가 실행중인지 여부를 리턴
    public bool IsVipEvent()
    {
        if(null == m_CharacterEventList)
        {
            return false;
        }

        if(m_CharacterEventList.Count == 0)
        {
            return false;
        }

        foreach (var item in m_CharacterEventList)
        {
            SCharacterEventInfo Info = item.Value;
            if (null != Info.CharEventData)
            {
                SCharacterEventInfo iter = item.Value;
                // Both the VIP and the CASHGIFT bits must be set, and the event must still be
                // running.
                if((iter.CharEventData.Value.Attrib & (int)ECHARACTEREVENT_ATTRIB.CHARACTEREVENT_ATTRIB_VIP) != 0 &&
                    (iter.CharEventData.Value.Attrib & (int)ECHARACTEREVENT_ATTRIB.CHARACTEREVENT_ATTRIB_CASHGIFT) != 0)
                {
                    if (Time.time - item.Value.EventStartTime < item.Value.InitTime)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    // 아이템 지급시간까지 남은 시간을 리턴한다.
    public float IsVipRecvItemTime()
    {
        if (null == m_CharacterEventList)
        {
            return 0;
        }

        if (m_CharacterEventList.Count == 0)
        {
            return 0;
        }

        foreach (var item in m_CharacterEventList)
        {
            SCharacterEventInfo Info = item.Value;
            if (null != Info.CharEventData)
            {
                SCharacterEventInfo iter = item.Value;
                if ((iter.CharEventData.Value.Attrib & (int)ECHARACTEREVENT_ATTRIB.CHARACTEREVENT_ATTRIB_VIP) != 0 &&
                    (iter.CharEventData.Value.Attrib & (int)ECHARACTEREVENT_ATTRIB.CHARACTEREVENT_ATTRIB_CASHGIFT) != 0)
                {
                    // Returns the remaining seconds of the first such running event in dictionary
                    // order. Started at 100 with InitTime 600, at Time.time 250 it returns 450.
                    // Zero means none is running.
                    float fRecvTime = Time.time - item.Value.EventStartTime;
                    if (fRecvTime < item.Value.InitTime)
                    {
                        return (item.Value.InitTime - fRecvTime);
                    }
                }
            }
        }

        return 0;
    }


    ///////////////////////////////////////////////////////////////////
    // Server 이벤트
    ///////////////////////////////////////////////////////////////////
    public void AddServerEvent(PacketDataDef.SERVEREVENT_INFO EventInfo, bool bNotic)
    {
        if (null == m_ServerEvent) m_ServerEvent = new Dictionary<uint, ServerEventInfo>();

        // Replacing by Idx restarts the countdown from now.
        if (m_ServerEvent.ContainsKey(EventInfo.Idx))
            m_ServerEvent.Remove(EventInfo.Idx);

        ServerEventInfo Info = new ServerEventInfo();
        Info.Idx = EventInfo.Idx;
        Info.ServerEvent = EventInfo;
        // LeftTime is taken as minutes, so LeftTime 90 ends 90 minutes after the local time of
        // this call.
        Info.StartDateTime = System.DateTime.Now;
        Info.EndDateTime = Info.StartDateTime.AddMinutes(EventInfo.LeftTime);
        m_ServerEvent.Add(EventInfo.Idx, Info);

        // 공지
        if (bNotic)
        {
            string DrawNoticMsg = GetServerEventNotice(Info, false);
            if (false == string.IsNullOrEmpty(DrawNoticMsg))
            {
                Global.NoticeMgr.AddPopUpNotice(DrawNoticMsg);
            }
        }
    }

    public void RemoveServerEvent(uint Idx, bool bNotic)
    {
        if (null == m_ServerEvent) return;

        if (false == m_ServerEvent.ContainsKey(Idx)) return;

        // 공지
        if (bNotic)
        {
            // The ending notice is built before Remove because it reads the stored entry and its
            // end time.
            string DrawNoticMsg = GetServerEventNotice(m_ServerEvent[Idx], true);
            if (false == string.IsNullOrEmpty(DrawNoticMsg))
            {
                Global.NoticeMgr.AddPopUpNotice(DrawNoticMsg);
            }
        }

        m_ServerEvent.Remove(Idx);
    }

    public bool IsServerEvent()
    {
        if (null == m_ServerEvent) return false;

        if (0 >= m_ServerEvent.Count) return false;

        return true;
    }

    public Dictionary<uint, ServerEventInfo> GetServerEvent()
    {
        // Returns the internal dictionary itself, or null before the first AddServerEvent, so
        // callers see and can alter the live table.
        return m_ServerEvent;
    }

    public float GetServerEventBonus(ESERVEREVENT_TYPE Type)
    {
        if (null == m_ServerEvent) return 0f;

        if (0 >= m_ServerEvent.Count) return 0f;

        // Bonuses of every event with the type add up: two EXP events with bonus 50 and 20 give
        // 70.
        float Bonus = 0f;
        foreach (var Iter in m_ServerEvent.Values)
        {
            if (Iter.ServerEvent.Type == (byte)Type)
                Bonus += Iter.ServerEvent.Bonus;
        }

        return Bonus;
    }

    public void Update_ServerEvent()
    {
        CHeroStateWindow Win = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
        // Does nothing while the hero state window is not active; otherwise it tells the window
        // whether any server event is stored.
        if (null == Win) return;

        bool IsEvent = true;
        if (null == m_ServerEvent) IsEvent = false;
        else if (0 >= m_ServerEvent.Count) IsEvent = false;

        Win.UpdateServerEvent(IsEvent);
    }

    public string GetServerEventNoticeAll()
    {
        System.Text.StringBuilder szReturnString = new System.Text.StringBuilder();

        if (null == m_ServerEvent) return szReturnString.ToString();

        // Joins non-empty notices with a line break between them; the result is empty when none
        // applies.
        foreach (var Iter in m_ServerEvent.Values)
        {
            string szMsgText = GetServerEventNotice(Iter, false);
            if (false == string.IsNullOrEmpty(szMsgText))
            {
                if (0 < szReturnString.Length)
                    szReturnString.AppendLine();
                szReturnString.Append(szMsgText);
            }
        }

        return szReturnString.ToString();
    }

    public string GetServerEventNotice(ServerEventInfo Info, bool bRemove)
    {
        // The escaped slash puts a literal slash between month and day instead of the culture's
        // date separator; the time uses 24-hour form.
        string szDate = Info.EndDateTime.ToString("MM\\/dd HH:mm");
        string szMsgText = null;
        // The text entry depends on type and on start or end; {0} receives the bonus and {1} the
        // end time. Types other than EXP, DROP and GOLD yield null, which the shown callers skip
        // through IsNullOrEmpty.
        switch ((ESERVEREVENT_TYPE)Info.ServerEvent.Type)
        {
            // exp
            case ESERVEREVENT_TYPE.EVENT_TYPE_EXP:
                {
                    // Exp Event Complete!!
                    if (bRemove == true)
                    {
                        szMsgText = string.Format(IGlobal.DataMgr.GetInterFaceText(1600), Info.ServerEvent.Bonus, szDate);
                    }
                    // Exp Event Apply!!
                    else
                    {
                        szMsgText = string.Format(IGlobal.DataMgr.GetInterFaceText(1500), Info.ServerEvent.Bonus, szDate);
                    }
                }
                break;

            // drop
            case ESERVEREVENT_TYPE.EVENT_TYPE_DROP:
                {
                    if (bRemove == true)
                    {
                        szMsgText = string.Format(IGlobal.DataMgr.GetInterFaceText(1601), Info.ServerEvent.Bonus, szDate);
                    }
                    else
                    {
                        szMsgText = string.Format(IGlobal.DataMgr.GetInterFaceText(1501), Info.ServerEvent.Bonus, szDate);
                    }
                }
                break;

            // gold
            case ESERVEREVENT_TYPE.EVENT_TYPE_GOLD:
                {
                    if (bRemove == true)
                    {
                        szMsgText = string.Format(IGlobal.DataMgr.GetInterFaceText(1602), Info.ServerEvent.Bonus, szDate);
                    }
                    else
                    {
                        szMsgText = string.Format(IGlobal.DataMgr.GetInterFaceText(1502), Info.ServerEvent.Bonus, szDate);
                    }
                }
                break;
        }

        return szMsgText;
    }

}
