/*
 * Keeps the player's pending notice alarms, grouped by alarm type, and keeps the notice list
 * window's counts and visibility in step with them. AddNoticeAlarm stores an alarm and can open
 * the list and jump to a tab. UpdateAlarmDelete is meant to be polled so that timed alarms expire.
 * SetFunction runs when an alarm is chosen: it sends it to a per-type handler that opens a menu,
 * dialog or chat tab, and then removes it. Every removal path ends in CloseNoticeListWindow, which
 * hides the list once all groups are empty. The remaining methods push one-off item, booty, quest,
 * point, headline and pop-up messages straight to other windows without storing anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class CNoticeManager
{
    /// <summary>
    /// Source of alarm ids. It starts at 0 and increases by one for each added alarm. In the
    /// default unchecked context it wraps back to 0 after uint.MaxValue.
    /// </summary>
    private uint m_IdGenerator;
    /// <summary>
    /// Alarms grouped by type, in the order they were added. A key can stay in the dictionary with
    /// an empty list after deletions, so code that asks whether any alarms are left checks the list
    /// counts, not the keys.
    /// </summary>
    private Dictionary<ENoticeAlarmType, List<SNoticeAlarm>> m_NoticeAlarms = new Dictionary<ENoticeAlarmType, List<SNoticeAlarm>>();

    public CNoticeManager()
    {
    }

    /// <summary>
    /// DeleteTime is a lifetime in seconds, and 0 means the alarm never expires. bUIUpdate controls
    /// whether the list window is refreshed. bUIOpen controls whether the list also switches to
    /// this type's tab.
    /// </summary>
    public void AddNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType, string NoticeStr, object Data = null, float DeleteTime = 0.0f, bool bUIUpdate=true, bool bUIOpen=true)
    {
        // SNoticeAlarm is a value type: it is declared here without new and later used as a
        // nullable. Every field must therefore be assigned before the struct is stored.
        SNoticeAlarm AlarmData;

        AlarmData.m_Id = m_IdGenerator++;
        AlarmData.m_NoticeMsg = NoticeStr;
        AlarmData.m_Type = Type;
        AlarmData.m_SubType = SubType;
        AlarmData.m_Data = Data;
        // The lifetime is turned into an absolute game time. For example, with Time.time at 100
        // and DeleteTime 30, m_DeleteTime becomes 130, and UpdateAlarmDelete removes the alarm on
        // its first call at or after 130. A negative DeleteTime gives a time already in the past,
        // so the next sweep removes the alarm.
        if (DeleteTime != 0.0f)
        {
            AlarmData.m_DeleteTime = Time.time + DeleteTime;
        }
        else
        {
            AlarmData.m_DeleteTime = 0.0f;
        }
        // The list for a type is created lazily the first time an alarm of that type arrives.
        if (!m_NoticeAlarms.ContainsKey(Type))
        {
            m_NoticeAlarms.Add(Type, new List<SNoticeAlarm>());
        }

        m_NoticeAlarms[Type].Add(AlarmData);
        // While the hero is changing maps, the alarm is still stored but no window is touched.
        // UpdateNoticeAlarm can later rebuild the counts from the stored data.
        if (Global.HERO!=null&&Global.HERO.ObjectState.IsMapchange)
            return;

        // UI 
        if(bUIUpdate)
        {
            CNoticeListWindow NoticeListWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
            if (NoticeListWindow != null)
            {
                // The list is only made visible when IsShowNoticeAlarms allows it. If the window
                // is already active, it is refreshed either way.
                if (!NoticeListWindow.IsActive() && IsShowNoticeAlarms())
                    NoticeListWindow.SetActiveWindow(true);

                NoticeListWindow.UIReset();
                // The badge count for this type is the full length of its list, which includes the
                // alarm just added.
                NoticeListWindow.SetAlarm((int)Type, m_NoticeAlarms[Type].Count);

                if (bUIOpen)
                {
                    CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow <CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                    // A tab is only selected automatically when the hero menu window is missing or
                    // inactive. Types other than the four listed here, such as Mail, System and
                    // Whisper, never switch the tab.
                    if(HeroMenuWindow==null||(HeroMenuWindow!=null && !HeroMenuWindow.IsActive()))
	                {
                    	switch(Type)
	                    {
    	                case ENoticeAlarmType.Party:
        	            {
            	            NoticeListWindow.OnParty();
                	    }
	                    break;
    	                case ENoticeAlarmType.Guild:
        	            {
            	            NoticeListWindow.OnGuild();
                	    }
          	            break;
						case ENoticeAlarmType.Community:
						{
							NoticeListWindow.OnCommunity();
						}
	                    break;
						case ENoticeAlarmType.DungeonInvite:
						{
							NoticeListWindow.OnInvite();
						}
						break;
    	                }
					}
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds every badge from the stored alarms. Unlike AddNoticeAlarm, it activates the list
    /// without asking IsShowNoticeAlarms. Types whose lists are empty still get a count of 0.
    /// </summary>
    public void UpdateNoticeAlarm()
    {
        // UI 
        CNoticeListWindow NoticeListWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeListWindow != null)
        {
            if(!NoticeListWindow.IsActive())
                NoticeListWindow.SetActiveWindow(true);

            NoticeListWindow.UIReset();

            Dictionary<ENoticeAlarmType,List<SNoticeAlarm>>.Enumerator i=m_NoticeAlarms.GetEnumerator();
            while(i.MoveNext())
            {
                NoticeListWindow.SetAlarm((int)i.Current.Key,i.Current.Value.Count);
            }
        }
    }

    /// <summary>
    /// Hides the notice list only when every type's list is empty. A single remaining alarm of any
    /// type keeps the list open. An empty dictionary counts as empty, so the list is hidden.
    /// </summary>
    void CloseNoticeListWindow()
    {
        bool bClose = true;
        Dictionary<ENoticeAlarmType, List<SNoticeAlarm>>.Enumerator i = m_NoticeAlarms.GetEnumerator();
        while (i.MoveNext())
        {
            if (i.Current.Value.Count != 0)
            {
                bClose = false;
                break;
            }
        }

        if (bClose)
        {
            CNoticeListWindow NoticeListWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
            if (NoticeListWindow != null)
            {
                NoticeListWindow.SetActiveWindow(false);
            }
        }
    }
    /// <summary>
    /// Drops every alarm of every type. Each type's badge is first set to 0 while its key is still
    /// in the dictionary. Only the lists, not the dictionary, change during the loop, which keeps
    /// the enumerator valid until the dictionary is cleared after it.
    /// </summary>
    public void AlarmDelete()
    {
        CNoticeListWindow NoticeListWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);

        // Alarm 
        Dictionary<ENoticeAlarmType, List<SNoticeAlarm>>.Enumerator i = m_NoticeAlarms.GetEnumerator();
        while (i.MoveNext())
        {
            List<SNoticeAlarm> NoticeAlarms = i.Current.Value;
            NoticeAlarms.Clear();

            if (NoticeListWindow != null)
            {
                NoticeListWindow.SetAlarm((int)i.Current.Key, NoticeAlarms.Count);
            }
        }
        m_NoticeAlarms.Clear();

        // UI 
        if (NoticeListWindow != null)
        {
            NoticeListWindow.UIReset();
        }
    }
    /// <summary>
    /// Removes expired alarms, that is, those with a non-zero m_DeleteTime at or before Time.time,
    /// and then re-checks whether the list should close. Nothing expires while the list window does
    /// not exist, because of the early return below.
    /// </summary>
    public void UpdateAlarmDelete()
    {
        // UI 정보가 없으면 리턴
        CNoticeListWindow NoticeListWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeListWindow == null)
        {
            return;
        }

        bool bUIUpdate = false;

        // 정보가 있으며 시간이 지난거 삭제
        Dictionary<ENoticeAlarmType, List<SNoticeAlarm>>.Enumerator i = m_NoticeAlarms.GetEnumerator();
        while (i.MoveNext())
        {
            List<SNoticeAlarm> NoticeAlarms = i.Current.Value;

            // After RemoveAt the next element shifts into slot j, so j is stepped back to check
            // that slot again. For example, with two expired alarms at indices 0 and 1, removing
            // index 0 makes j -1. The loop then raises it to 0 and tests the second alarm.
            for (int j = 0; j < NoticeAlarms.Count; j++)
            {
                if (NoticeAlarms[j].m_DeleteTime != 0.0f)
                {
                    if (NoticeAlarms[j].m_DeleteTime <= Time.time)
                    {
                        bUIUpdate = true;

                        NoticeAlarms.RemoveAt(j);
                        --j;
                    }
                }
            }

            // bUIUpdate is not reset between types. Once any alarm has expired, this and every
            // later type visited in the loop get their counts re-sent.
            if (bUIUpdate)
            {
                NoticeListWindow.SetAlarm((int)i.Current.Key, NoticeAlarms.Count);
            }
        }

        // UI 업데이트
        if (bUIUpdate)
        {
            NoticeListWindow.UIReset();
        }

        CloseNoticeListWindow();
    }

    /// <summary>
    /// AlarmData must hold a value; reading .Value on an empty nullable throws
    /// InvalidOperationException. List.Remove takes out only the first stored element equal to the
    /// given alarm under the struct's Equals, and does nothing if none matches.
    /// </summary>
    public void DeleteNoticeAlarm(SNoticeAlarm? AlarmData, bool bUIUpdate = true)
    {
        if (!m_NoticeAlarms.ContainsKey(AlarmData.Value.m_Type))
        {
            return;
        }

        // The group stays in the dictionary even when this empties it, so the SetAlarm below can
        // still index it and report 0.
        m_NoticeAlarms[AlarmData.Value.m_Type].Remove((SNoticeAlarm)AlarmData);

        // UI 
        if(bUIUpdate)
        {
            CNoticeListWindow NoticeListWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
            if (NoticeListWindow != null)
            {
                NoticeListWindow.UIReset();
                NoticeListWindow.SetAlarm((int)AlarmData.Value.m_Type, m_NoticeAlarms[AlarmData.Value.m_Type].Count);
            }
        }

        CloseNoticeListWindow();
    }

    /// <summary>
    /// Removes every alarm of the type with the given sub type, whatever its data. The index is
    /// stepped back after each RemoveAt so that neighbouring matches are not skipped.
    /// </summary>
    public void DeleteNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType, bool bUIUpdate = true)
    {
        if (!m_NoticeAlarms.ContainsKey(Type))
        {
            return;
        }

        for(int i=0;i<m_NoticeAlarms[Type].Count;++i)
        {
            if (m_NoticeAlarms[Type][i].m_SubType == SubType)
            {
                m_NoticeAlarms[Type].RemoveAt(i);
                --i;
            }
        }

        // UI 수동
        if(bUIUpdate)
        {
            CNoticeListWindow NoticeListWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
            if (NoticeListWindow != null)
            {
                NoticeListWindow.UIReset();
                NoticeListWindow.SetAlarm((int)Type, m_NoticeAlarms[Type].Count);
            }
        }
        CloseNoticeListWindow();
    }

    /// <summary>
    /// Like the overload above, but an alarm must also have data equal to Data. object.Equals
    /// treats two nulls as equal and compares boxed values by value. For example, a boxed ushort 5
    /// matches another boxed ushort 5 but not a boxed int 5.
    /// </summary>
    public void DeleteNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType, object Data, bool bUIUpdate = true)
    {
        if (!m_NoticeAlarms.ContainsKey(Type))
        {
            return;
        }

        for (int i = 0; i < m_NoticeAlarms[Type].Count; ++i)
        {
            if (m_NoticeAlarms[Type][i].m_SubType == SubType)
            {
                if (object.Equals(m_NoticeAlarms[Type][i].m_Data, Data))
                {
                    m_NoticeAlarms[Type].RemoveAt(i);
                    --i;
                }
            }
        }

        // UI 수동
        if(bUIUpdate)
        {
            CNoticeListWindow NoticeListWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
            if (NoticeListWindow != null)
            {
                NoticeListWindow.UIReset();
                NoticeListWindow.SetAlarm((int)Type, m_NoticeAlarms[Type].Count);
            }
        }
        CloseNoticeListWindow();
    }

    /// <summary>
    /// Returns true if at least one stored alarm of this type has the sub type. An unknown type
    /// gives false.
    /// </summary>
    public bool IsNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType)
    {
        if (!m_NoticeAlarms.ContainsKey(Type))
        {
            return false;
        }

        for (int i = 0; i < m_NoticeAlarms[Type].Count; ++i)
        {
            if (m_NoticeAlarms[Type][i].m_SubType == SubType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same search as above, but the alarm's data must also match under object.Equals. A null Data
    /// matches only alarms stored without data.
    /// </summary>
    public bool IsNoticeAlarm(ENoticeAlarmType Type, ENoticeAlarmSubType SubType, object Data)
    {
        if (!m_NoticeAlarms.ContainsKey(Type))
        {
            return false;
        }

        for (int i = 0; i < m_NoticeAlarms[Type].Count; ++i)
        {
            if (m_NoticeAlarms[Type][i].m_SubType == SubType)
            {
                if (object.Equals(m_NoticeAlarms[Type][i].m_Data, Data))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the stored list itself, so a caller that changes it changes the manager's state.
    /// Returns null when no alarm of this type has ever been added since the last Clear or
    /// AlarmDelete.
    /// </summary>
    public List<SNoticeAlarm> GetNoticeAlarm(ENoticeAlarmType Type)
    {
        if (!m_NoticeAlarms.ContainsKey(Type))
        {
            return null;
        }

        return m_NoticeAlarms[Type];
    }

    /// <summary>
    /// Entry point when the player picks an alarm. The handler for its type runs first, and then
    /// the picked alarm is removed. DungeonInvite alarms are not removed here; they go only when
    /// the invitation is accepted and the join request is sent. The Mail and System handlers
    /// already remove every alarm with the same sub type, so the delete that follows finds nothing
    /// left to remove, but it still refreshes the counts and the close check.
    /// </summary>
    public void SetFunction(SNoticeAlarm? AlarmData)
    {
        switch (AlarmData.Value.m_Type)
        {
            case ENoticeAlarmType.Mail:
            {
                SetMailSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData);
            }
            break;
            case ENoticeAlarmType.Party:
            {
                SetPartSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData);
            }
            break;
            case ENoticeAlarmType.Guild:
            {
                SetGuildSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData);
            }
            break;
            case ENoticeAlarmType.Community:
            {
                SetCommunitySubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData);
            }
            break;
			case ENoticeAlarmType.DungeonInvite:
			{
				SetInviteSubFunction(AlarmData);
			}
			break;
            case ENoticeAlarmType.System:
            {
                SetSystemSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData);
            }
            break;
            case ENoticeAlarmType.Whisper:
            {
                SetWhisperSubFunction(AlarmData);
                DeleteNoticeAlarm(AlarmData);
            }
            break;

            default:
            {
                DeleteNoticeAlarm(AlarmData);
            }
            break;
        }
    }

    /// <summary>
    /// Only PartyInviteMember does anything; any other party sub type is removed by SetFunction
    /// without an action.
    /// </summary>
    void SetPartSubFunction(SNoticeAlarm? AlarmData)
    {
        switch (AlarmData.Value.m_SubType)
        {
            case ENoticeAlarmSubType.PartyInviteMember:
            {
                ActionPartyInvite(AlarmData);
            }
            break;
        }
    }

    /// <summary>
    /// m_Data must be a boxed PacketDataDef.PARTYMEMBER_INFO, or the unboxing cast throws. The
    /// alarm itself is already gone when a button is pressed, because SetFunction deletes it right
    /// after this call returns.
    /// </summary>
    void ActionPartyInvite(SNoticeAlarm? AlarmData)
    {
        PacketDataDef.PARTYMEMBER_INFO MemberInfo = (PacketDataDef.PARTYMEMBER_INFO)AlarmData.Value.m_Data;

        CMsgBox3Btn MsgBox = Global.WindowMgr.CreateMsgBox3Btn(AlarmData.Value.m_NoticeMsg,
            IGlobal.DataMgr.GetInterFaceText(106), IGlobal.DataMgr.GetInterFaceText(3020), IGlobal.DataMgr.GetInterFaceText(105), null, delegate(EMsgBox3Btn_Result Result)
            {
                // OK and Etc both answer the join request, with different STPARTY_JOIN_ANS values.
                // Cancel does not answer; it requests the inviter's character info, and only when
                // the VIEW network lock is not held.
                switch (Result)
                {
                    case EMsgBox3Btn_Result.OK:
                    {
                        Global.NetworkMgr.AnsJoinParty(MemberInfo, (byte)STPARTY_JOIN_ANS.STPARTY_JOIN_WITHPARTY);
                    }
                    break;
                    case EMsgBox3Btn_Result.Cancel:
                    {
                        if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
                            Global.NetworkMgr.ReqViewCharacterInfo(MemberInfo.Idx);
                    }
                    break;
                    case EMsgBox3Btn_Result.Etc:
                    {
                        Global.NetworkMgr.AnsJoinParty(MemberInfo, (byte)STPARTY_JOIN_ANS.STPARTY_JOIN_NEWPARTY);
                    }
                    break;
                }
            }
            );
        MsgBox.SetClose(true, false, true);
    }

    /// <summary>
    /// Both invite sub types bring up the hero menu on its guild page. The rank-war one also
    /// switches the guild window to its rank-war tab, but only if that window is active after
    /// OnShowGuild.
    /// </summary>
    void SetGuildSubFunction(SNoticeAlarm? AlarmData)
    {
        switch (AlarmData.Value.m_SubType)
        {
            case ENoticeAlarmSubType.GuildInviteMember:
            {
                CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != HeroMenuWindow)
                {
                    if (!HeroMenuWindow.IsActive())
                        HeroMenuWindow.SetActiveWindow(true);

                    HeroMenuWindow.OnShowGuild();
                }
            }
            break;

            case ENoticeAlarmSubType.GuildRankwarInvite:
            {
                CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != HeroMenuWindow)
                {
                    if (!HeroMenuWindow.IsActive())
                        HeroMenuWindow.SetActiveWindow(true);

                    HeroMenuWindow.OnShowGuild();

                    CGuildWindow GuildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
                    if (null != GuildWindow)
                    {
                        if (GuildWindow.IsActive())
                        {
                            GuildWindow.SetToggle((int)EGUILD_WINDOW_TYPE.GUILDRANKWAR);
                        }
                    }
                }
            }
            break;

            case ENoticeAlarmSubType.GuildApprovalMemeber:
            {
                ActionGuildInvite(AlarmData);
            }
            break;
        }
    }

    /// <summary>
    /// m_Data must be a boxed PacketDef.REQ_INVITEGUILD. Both answers are sent to the network with
    /// the character and guild index from that packet. Accepting also clears every remaining
    /// GuildApprovalMemeber alarm, not just the one that was picked.
    /// </summary>
    void ActionGuildInvite(SNoticeAlarm? AlarmData)
    {
        PacketDef.REQ_INVITEGUILD Data = (PacketDef.REQ_INVITEGUILD)AlarmData.Value.m_Data;

        Global.WindowMgr.CreateMsgBox(AlarmData.Value.m_NoticeMsg, EMSG_BOX_STYLE.OKCancel,
            null,
            delegate(bool bResult)
            {
                Global.NetworkMgr.AnsInviteGuild(Data.CharacterIdx, bResult == true ? (byte)STGUILD_ANS_INVITE.STGUILD_ANS_REQ_ACCEPT : (byte)STGUILD_ANS_INVITE.STGUILD_ANS_REQ_DECLINE, Data.GuildIdx);
                if (bResult)
                {
                    DeleteNoticeAlarm(ENoticeAlarmType.Guild, ENoticeAlarmSubType.GuildApprovalMemeber);
                }
            }
            );
    }

    void SetCommunitySubFunction(SNoticeAlarm? AlarmData)
    {
        switch (AlarmData.Value.m_SubType)
        {
            case ENoticeAlarmSubType.FriendRecommends:
            {
                ActionFriendInvite(AlarmData);
            }
            break;

            case ENoticeAlarmSubType.CommunityInviteDungeon:
            {
                ActionCommunityDungeon(AlarmData);
            }
            break;
        }
    }

    /// <summary>
    /// m_Data must be a boxed PacketDef.REQ_INSERTFRIEND. When the sender is blocked or already a
    /// friend, only a pop-up text is shown and no dialog opens; SetFunction still removes the alarm
    /// afterwards.
    /// </summary>
    void ActionFriendInvite(SNoticeAlarm? AlarmData)
    {
        PacketDef.REQ_INSERTFRIEND Data = (PacketDef.REQ_INSERTFRIEND)AlarmData.Value.m_Data;

        if (Global.FriendMgr.IsBlockUser(Data.FriendInfo.Idx))
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(684));
            return;
        }

        if (Global.FriendMgr.IsFriend(Data.FriendInfo.Idx))
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(685));
            return;
        }

        CMsgBox3Btn MsgBox = Global.WindowMgr.CreateMsgBox3Btn(AlarmData.Value.m_NoticeMsg,
            IGlobal.DataMgr.GetInterFaceText(106), IGlobal.DataMgr.GetInterFaceText(3020), IGlobal.DataMgr.GetInterFaceText(105), null, delegate(EMsgBox3Btn_Result Result)
            {
                // OK and Etc both answer the friend request, differing only in the flag passed (0
                // or 1). Cancel only views the sender's character info, and only while the VIEW
                // network lock is free.
                switch (Result)
                {
                    case EMsgBox3Btn_Result.OK:
                    {
                        Global.NetworkMgr.AnsInsertFriend(Data.FriendInfo, 0);
                    }
                    break;
                    case EMsgBox3Btn_Result.Cancel:
                    {
                        if(!Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
                            Global.NetworkMgr.ReqViewCharacterInfo(Data.FriendInfo.Idx);
                    }
                    break;
                    case EMsgBox3Btn_Result.Etc:
                    {
                        Global.NetworkMgr.AnsInsertFriend(Data.FriendInfo, 1);
                    }
                    break;
                }
            }
            );
        MsgBox.SetClose(true, false, true);
    }

    /// <summary>
    /// m_Data must be a boxed ushort dungeon id; any other boxed type makes the cast throw. The
    /// hero menu is opened before the dungeon definition is checked, so an unknown id still leaves
    /// the menu open with no page chosen.
    /// </summary>
    void ActionCommunityDungeon(SNoticeAlarm? AlarmData)
    {
        ushort IndunId = (ushort)AlarmData.Value.m_Data;

        SIndunDEF? IndunDef = IGlobal.DataMgr.GetIndunDef(IndunId);


        CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null == HeroMenuWindow)
            return;

        if (!HeroMenuWindow.IsActive())
            HeroMenuWindow.SetActiveWindow(true);

        // The dungeon type decides which menu page and enter-window tab are used. The enter window
        // is fetched after the page call, and the dungeon is only preselected if that window is
        // active by then. Types not listed here leave the menu as it was opened.
        if (IndunDef.HasValue)
        {
            switch ((EINDUN_TYPE)IndunDef.Value.Type)
            {
                case EINDUN_TYPE.INDUN_HARD:
                {
                    HeroMenuWindow.OnShowDungeon();

                    CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                    if (null != DungeonEnterWindow)
                    {
                        if (DungeonEnterWindow.IsActive())
                        {
                            DungeonEnterWindow.SetHardTab();
                            DungeonEnterWindow.SelectDungeon(IndunDef);
                        }
                    }

                }
                break;
                case EINDUN_TYPE.INDUN_QUICK:
                {
                    HeroMenuWindow.OnShowDungeon();

                    CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                    if (null != DungeonEnterWindow)
                    {
                        if (DungeonEnterWindow.IsActive())
                        {
                            DungeonEnterWindow.SetChaosTab();
                            DungeonEnterWindow.SelectDungeon(IndunDef);
                        }
                    }
                }
                break;

				case EINDUN_TYPE.EINDUN_TYPE_BOSS:
				{
					HeroMenuWindow.OnShowChallenge();
					CDungeonEnterWindow DungeonEnterWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
					if (null != DungeonEnterWindow)
					{
						if (DungeonEnterWindow.IsActive())
						{
							DungeonEnterWindow.SetChallenge_NormalTab();
							DungeonEnterWindow.SelectDungeon(IndunDef);
						}
					}
				}
				break;
            }
        }
    }

	/// <summary>
	/// Only InviteRecommends has an action. This is the only handler that SetFunction does not
	/// follow with a delete.
	/// </summary>
	void SetInviteSubFunction(SNoticeAlarm? AlarmData)
	{
		switch (AlarmData.Value.m_SubType)
		{
			case ENoticeAlarmSubType.InviteRecommends:
			{
				ActionInviteDungeon(AlarmData);
			}
			break;
		}
	}

	/// <summary>
	/// m_Data must be a boxed PacketDef.ANS_INVITEMATCHINGINDUN. While matchmaking is already
	/// running, only an information box is shown and the alarm stays stored.
	/// </summary>
	void ActionInviteDungeon(SNoticeAlarm? AlarmData)
	{
		PacketDef.ANS_INVITEMATCHINGINDUN Data = (PacketDef.ANS_INVITEMATCHINGINDUN)AlarmData.Value.m_Data;

		if (Global.InDungeonMgr.IsMatching)
		{
			Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.OnlyIdx0);
			return;
		}

		Global.WindowMgr.CreateMsgBox(AlarmData.Value.m_NoticeMsg, EMSG_BOX_STYLE.OKCancel,
			null,
			delegate(bool bResult)
			{
				if (bResult)
				{
					// The block check runs after the player accepts, so a blocked inviter only
					// produces a pop-up, and the alarm is not removed on this path.
					if (Global.FriendMgr.IsBlockUser(Data.UserIdx))
					{
						Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(683));
						return;
					}

					SIndunDEF? IndunDef = IGlobal.DataMgr.GetIndunDef(Data.FieldId);

					if (IndunDef.HasValue)
					{
						// The flag is cleared when LevLimit and EnterLimit are both positive, the
						// hero's level is at least LevLimit, and the enter count is still below
						// EnterLimit. A cleared flag skips the price prompt, and the join is sent
						// straight away by the else branch.
						bool bDoYouWantJoinDungeon = true;
						if (IndunDef.Value.LevLimit > 0 && IndunDef.Value.LevLimit <= Global.HERO.ObjectInfo.m_Lev
							&& IndunDef.Value.EnterLimit > 0 && IndunDef.Value.EnterLimit > Global.InDungeonMgr.GetEnterCount(IndunDef.Value.Id))
						{
							bDoYouWantJoinDungeon = false;
						}

						if (IndunDef.Value.Price != 0 && bDoYouWantJoinDungeon)
						{
							// The prompt text is chosen by the NOFREEREENTRY attribute bit. It is
							// formatted with the point name as {0} and the price as {1}. The join
							// and alarm removal happen only if the player confirms the point box.
							uint StringId = 177;

							if ((IndunDef.Value.Attrib & (uint)EINDUN_ATTRIB.NOFREEREENTRY) > 0)
							{
								StringId = 1380;
							}

							string prompt = string.Format(IGlobal.DataMgr.GetInterFaceText(StringId), CCurrencyManager.GetPointName((EPOINT_TYPE)IndunDef.Value.PriceType), IndunDef.Value.Price);
							Global.WindowMgr.CreateMsgBoxPoint(string.Empty, prompt, (EPOINT_TYPE)IndunDef.Value.PriceType, IndunDef.Value.Price, null, delegate(bool b)
							{
								if (b)
								{
									DeleteNoticeAlarm(ENoticeAlarmType.DungeonInvite, ENoticeAlarmSubType.InviteRecommends);
									Global.NetworkMgr.ReqJoinMatchingIndun(Data.UserIdx, Data.FieldId);
								}
							});
						}
						else
						{
							// All InviteRecommends alarms are removed before the join request is
							// sent, not just the picked one.
							DeleteNoticeAlarm(ENoticeAlarmType.DungeonInvite, ENoticeAlarmSubType.InviteRecommends);
							Global.NetworkMgr.ReqJoinMatchingIndun(Data.UserIdx, Data.FieldId);
						}
					}

					// Runs after any accepted invitation that passes the block check, even when
					// the dungeon definition is missing or the point prompt is still waiting for
					// an answer. It copies the alarm's absolute expiry time, which is 0 for an
					// alarm without a lifetime.
					Global.InDungeonMgr.InviteTime = AlarmData.Value.m_DeleteTime;
				}
			}
			);
	}

    /// <summary>
    /// Opens the hero menu page for the mail sub type. Afterwards it removes every alarm with the
    /// same type and sub type and closes the list through OnListClose. Unknown mail sub types skip
    /// straight to that cleanup.
    /// </summary>
    void SetMailSubFunction(SNoticeAlarm? AlarmData)
    {
        switch (AlarmData.Value.m_SubType)
        {
            case ENoticeAlarmSubType.MailArrived:
            {
                CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != HeroMenuWindow)
                {
                    if (!HeroMenuWindow.IsActive())
                        HeroMenuWindow.SetActiveWindow(true);

                    HeroMenuWindow.OnShowPost();
                }
            }
            break;
            case ENoticeAlarmSubType.AchieveRewardArrived:
            {
                CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != HeroMenuWindow)
                {
                    if (!HeroMenuWindow.IsActive())
                        HeroMenuWindow.SetActiveWindow(true);

                    HeroMenuWindow.OnShowAchieve();
                    CAchieveWindow AchieveWindow = Global.WindowMgr.GetActiveWindow<CAchieveWindow>(EWINDOW_ID.AchieveWindow);
                    if(AchieveWindow!=null)
                    {
                        // m_Data must be a boxed ushort. The value 1 selects achievement toggle 0,
                        // and any other value selects toggle 1.
                        if((ushort)AlarmData.Value.m_Data==1)
                        {
                            AchieveWindow.SetToggle(0);
                        }
                        else
                        {
                            AchieveWindow.SetToggle(1);
                        }
                    }
                }
            }
            break;
	        case ENoticeAlarmSubType.CashShopAlarm:
	        {
				CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (null != HeroMenuWindow)
				{
					if (!HeroMenuWindow.IsActive())
						HeroMenuWindow.SetActiveWindow(true);

					HeroMenuWindow.OnShowCashShopbyCategory(ECASHSHOP_TYPE.TODAY, ECASHSHOP_CATEGORY_TYPE.FREE);
				}
	        }
		    break;
        }

        DeleteNoticeAlarm(AlarmData.Value.m_Type, AlarmData.Value.m_SubType);

        CNoticeListWindow NoticeListWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeListWindow != null)
        {
            NoticeListWindow.OnListClose();
        }
    }

    /// <summary>
    /// Opens the hero menu page for the system sub type and then clears all alarms of that sub
    /// type. SkillRemainAll returns before that cleanup, so neither that cleanup nor the list close
    /// runs for it; SetFunction still removes the picked alarm afterwards. AstraAdventureNoMore and
    /// unlisted sub types open nothing but are still cleared.
    /// </summary>
    void SetSystemSubFunction(SNoticeAlarm? AlarmData)
    {
        switch (AlarmData.Value.m_SubType)
        {
            case ENoticeAlarmSubType.SkillRemainAll:
            {
                return;
            }

			case ENoticeAlarmSubType.SkillRemainLearn:
            {
                CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != HeroMenuWindow)
                {
                    if (!HeroMenuWindow.IsActive())
                        HeroMenuWindow.SetActiveWindow(true);

                    HeroMenuWindow.OnShowSkillLearn();
                }
            }
			break;

			case ENoticeAlarmSubType.MetamorphoseRemainAll:
			case ENoticeAlarmSubType.MetamorphoseRemainUpgrade:
			{
                CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != HeroMenuWindow)
                {
                    if (!HeroMenuWindow.IsActive())
                        HeroMenuWindow.SetActiveWindow(true);

                    HeroMenuWindow.OnShowTransform();
                }
			}
			break;

			case ENoticeAlarmSubType.GuildRemainTerritory:
        	{
	            CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
	            if (null != HeroMenuWindow)
	            {
    	            if (!HeroMenuWindow.IsActive())
						HeroMenuWindow.SetActiveWindow(true);

        	        HeroMenuWindow.OnShowTerritory();
	            }
			}
            break;
			case ENoticeAlarmSubType.ArenaRematch:
			{
				CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (null != HeroMenuWindow)
				{
					if (!HeroMenuWindow.IsActive())
						HeroMenuWindow.SetActiveWindow(true);

					HeroMenuWindow.OnShowArena();
				}
			}
			break;

            case ENoticeAlarmSubType.AstraAdventureNoMore:
            {
            }
		    break;

			case ENoticeAlarmSubType.AstraSessionLock:
			case ENoticeAlarmSubType.AstraQuestGet:
			{
				CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (null != HeroMenuWindow)
				{
					if (!HeroMenuWindow.IsActive())
						HeroMenuWindow.SetActiveWindow(true);

					HeroMenuWindow.OnShowAstra();
				}
			}
			break;

			case ENoticeAlarmSubType.WingSessionLock:
			case ENoticeAlarmSubType.WingQuestGet:
			{
				CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
				if (null != HeroMenuWindow)
				{
					if (!HeroMenuWindow.IsActive())
						HeroMenuWindow.SetActiveWindow(true);

					HeroMenuWindow.OnShowWing();
				}
			}
			break;
        }

        DeleteNoticeAlarm(AlarmData.Value.m_Type, AlarmData.Value.m_SubType);

        CNoticeListWindow NoticeListWindow = Global.WindowMgr.GetActiveWindow<CNoticeListWindow>(EWINDOW_ID.NoticeListWindow);
        if (NoticeListWindow != null)
        {
            NoticeListWindow.OnListClose();
        }
    }

    /// <summary>
    /// For WhisperIn, the chat window is opened at normal size on the whisper tab. Because of the
    /// as cast, m_Data becomes the whisper target only if it is a string; any other object passes
    /// null. Other whisper sub types do nothing here.
    /// </summary>
    void SetWhisperSubFunction(SNoticeAlarm? AlarmData)
    {
        switch (AlarmData.Value.m_SubType)
        {
            case ENoticeAlarmSubType.WhisperIn:
            {
                CChatWindow ChatWindow = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
                if (null != ChatWindow)
                {
                    ChatWindow.SetChatWin(ECAHTWIN_SIZE_TYPE.NORMAL);
                    ChatWindow.SetBigMode( EChatTab.WHISPER, true);
                    string charname = AlarmData.Value.m_Data as string;
                    ChatWindow.SetWhisperInput(charname);
                }
            }
            break;
        }
    }

    /// <summary>
    /// Empties all alarm storage without updating any window, unlike AlarmDelete. The list window
    /// keeps showing its old counts until the next refresh.
    /// </summary>
    public void Clear()
    {
        Dictionary<ENoticeAlarmType, List<SNoticeAlarm>>.Enumerator i = m_NoticeAlarms.GetEnumerator();
        while (i.MoveNext())
        {
            i.Current.Value.Clear();
        }

        m_NoticeAlarms.Clear();
    }

    /// <summary>
    /// True when any type still has at least one alarm. Keys left with empty lists do not count.
    /// </summary>
    public bool IsNoticeAlarms()
    {
        Dictionary<ENoticeAlarmType, List<SNoticeAlarm>>.Enumerator i = m_NoticeAlarms.GetEnumerator();
        while (i.MoveNext())
        {
            if (i.Current.Value.Count != 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false during loading, during an arena, when there are no alarms, while the
    /// durability pop-up is active, while a dungeon or battle result is showing, or while the hero
    /// menu is active with a sub page open. The checks stop at the first reason that applies.
    /// </summary>
    public bool IsShowNoticeAlarms()
    {
        if (Global.IsLoading)
        {
            return false;
        }

		//if argena start,no show.
		if (Global.InDungeonMgr.Arena.IsArena)
			return false;

        if (!IsNoticeAlarms())
        {
            return false;
        }

        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.DurabilityPopup))
        {
            return false;
        }

        CDungeonWindow DungeonWindow = Global.WindowMgr.GetActiveWindow<CDungeonWindow>(EWINDOW_ID.DungeonWindow);
        if (DungeonWindow != null && DungeonWindow.IsActive() && DungeonWindow.bShowResult)
        {
            return false;
        }

        CHeroMenuWindow HeroMenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null != HeroMenuWindow && HeroMenuWindow.IsActive() && HeroMenuWindow.WinType != EHEROMENUWIN_TYPE.NONE)
        {
            return false;
        }

        CBattleWindow BattleWindow = Global.WindowMgr.GetActiveWindow<CBattleWindow>(EWINDOW_ID.BattleWindow);
        if (BattleWindow != null && BattleWindow.IsActive() && BattleWindow.bShowResult)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Null or empty text is ignored. Otherwise the system message window is activated if needed
    /// and shows the text as a headline.
    /// </summary>
    public void AddMsgHeadLine(string str)
    {
        if (!string.IsNullOrEmpty(str))
        {
            CSystemMsgWindow SystemMsgWindow = Global.WindowMgr.GetDynamicWindow<CSystemMsgWindow>(EWINDOW_ID.SystemMsgWindow);
            if (SystemMsgWindow != null)
            {
                if (!SystemMsgWindow.IsActive())
                    SystemMsgWindow.SetActiveWindow(true);

                SystemMsgWindow.AddMsgHeadLine(str);
            }
        }
    }

    /// <summary>
    /// Messages are only pushed when the item definition has a value. bPop makes the window pop the
    /// item right after pushing it.
    /// </summary>
    public void AddMsgNotice_Item(SItemDEF? Def, ushort Count, ushort SlotPos, bool bPop)
    {
        if (Def.HasValue)
        {
            CNoticeWindow NoticeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
            if (NoticeWindow != null)
            {
                if (!NoticeWindow.IsActive())
                    NoticeWindow.SetActiveWindow(true);

                NoticeWindow.PushItem(Def, Count, SlotPos);
                if (bPop)
                    NoticeWindow.PopItem();
            }
        }
    }

    /// <summary>
    /// The booty id is looked up in the data manager; an unknown id shows nothing. bPop works as in
    /// AddMsgNotice_Item.
    /// </summary>
    public void AddMsgNotice_BootyCollect(ushort DefId, ushort Count, bool bPop)
    {
        SBootyDEF? BootyDef = IGlobal.DataMgr.GetBootyDef(DefId);
        if (BootyDef.HasValue)
        {
            CNoticeWindow NoticeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
            if (NoticeWindow != null)
            {
                if (!NoticeWindow.IsActive())
                    NoticeWindow.SetActiveWindow(true);

                NoticeWindow.PushBooty(BootyDef, Count);
                if (bPop)
                    NoticeWindow.PopBooty();
            }
        }
    }

    public void AddNotic_Quest(uint SpriteId, ushort Id, string Notic)
    {
        CNoticeWindow NoticeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
        if (NoticeWindow != null)
        {
            if (!NoticeWindow.IsActive())
                NoticeWindow.SetActiveWindow(true);

            NoticeWindow.AddRightNotic_Quest(SpriteId, Id, Notic);
        }
    }

    public void AddNotic(ushort Id, uint SpriteId, string Notic)
    {
        CNoticeWindow NoticeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
        if (NoticeWindow != null)
        {
            if (!NoticeWindow.IsActive())
                NoticeWindow.SetActiveWindow(true);

            NoticeWindow.AddRightNotic(Id, SpriteId, Notic);
        }
    }

    /// <summary>
    /// Short overload: passes Id 0 to the full AddNotic.
    /// </summary>
    public void AddNotic(uint SpriteId, string Notic)
    {
        AddNotic(0, SpriteId, Notic);
    }

    /// <summary>
    /// Short overload: passes Id 0 and SpriteId 0 to the full AddNotic.
    /// </summary>
    public void AddNotic(string Notic)
    {
        AddNotic(0, 0, Notic);
    }

    /// <summary>
    /// Experience notices are dropped while the durability pop-up is active, and also when Exp is 0
    /// or negative. Shown amounts go to the window as EPointNoticType.MainExp.
    /// </summary>
    public void AddMsgNotice_Exp(long Exp)
    {
        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.DurabilityPopup))
        {
            return;
        }

        if (Exp > 0)
        {
            CNoticeWindow NoticeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
            if (NoticeWindow != null)
            {
                if (!NoticeWindow.IsActive())
                    NoticeWindow.SetActiveWindow(true);

                NoticeWindow.AddPointNotice(EPointNoticType.MainExp, Exp);
            }
        }
    }

    public void AddMsgNotice_Point(EPOINT_TYPE Type, long Point)
    {
        if (Global.WindowMgr.IsActiveWindow(EWINDOW_ID.DurabilityPopup))
        {
            return;
        }

        // EPOINT_TYPE.Exp is filtered out here, so experience reaches the notice window only
        // through AddMsgNotice_Exp. Other point types are passed on with any value, including 0
        // and negative ones.
        if (Type == EPOINT_TYPE.Exp)
            return;

        CNoticeWindow NoticeWindow = Global.WindowMgr.GetActiveWindow<CNoticeWindow>(EWINDOW_ID.NoticeWindow);
        if (NoticeWindow != null)
        {
            if (!NoticeWindow.IsActive())
                NoticeWindow.SetActiveWindow(true);

            NoticeWindow.AddPointNotice(Type, Point);
        }
    }

    /// <summary>
    /// Null or empty text is ignored. Otherwise the pop-up window is activated if needed and
    /// receives the text.
    /// </summary>
    public void AddPopUpNotice(string Text)
    {
        if (!string.IsNullOrEmpty(Text))
        {
            CPopUpNoticeWindow PopUpNoticeWindow = Global.WindowMgr.GetDynamicWindow<CPopUpNoticeWindow>(EWINDOW_ID.PopUpNoticeWindow);
            if (PopUpNoticeWindow != null)
            {
                if (!PopUpNoticeWindow.IsActive())
                    PopUpNoticeWindow.SetActiveWindow(true);

                PopUpNoticeWindow.AddPopUpNotice(Text);
            }
        }
    }
}
